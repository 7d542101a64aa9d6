/*
 * An Editor subclass with no members of its own; it behaves exactly as Editor.
 */
using Xamarin.Forms;

namespace Rendara.ControlsNuGet.Controls
{
    public class BorderedEditor : Editor
    {
        public BorderedEditor()
        {
        }
    }
}

/*
 * A Label subclass with no members of its own; it behaves exactly as Label.
 */
using Xamarin.Forms;

namespace Rendara.ControlsNuGet.Controls
{
    public class HtmlLabel : Label
    {
        public HtmlLabel()
        {
        }
    }
}

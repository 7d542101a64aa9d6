/*
 * An Entry subclass with no members of its own; it behaves exactly as Entry.
 */
using Xamarin.Forms;

namespace Rendara.ControlsNuGet.Controls
{
    public class DoneEntry : Entry
    {
        public DoneEntry()
        {
        }
    }
}

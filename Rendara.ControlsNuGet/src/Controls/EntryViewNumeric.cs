/*
 * A DoneEntrySelectable subclass with no members of its own; it inherits LineColor and otherwise
 * behaves as that entry.
 */
using Xamarin.Forms;

namespace Rendara.ControlsNuGet.Controls
{
    public class EntryViewNumeric : DoneEntrySelectable
    {
        public EntryViewNumeric()
        {
        }
    }
}

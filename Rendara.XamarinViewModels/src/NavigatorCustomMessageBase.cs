/*
 * Holds the message keys that the list and edit view models pass to MessagingCenter.Send for
 * selected, saved and removed items.
 */
namespace Rendara.XamarinViewModels
{
    public class NavigatorCustomMessageBase
    {
        public NavigatorCustomMessageBase()
        {
        }

        public static string SELECTED_ITEM = "SELECTED_ITEM";
        public static string SAVED_ITEM = "SAVED_ITEM";
        public static string REMOVED_ITEM = "REMOVED_ITEM";
    }
}

// Stand-in for Rg.Plugins.Popup (not served here): PopupPage, a page shown over the current one
// through PopupNavigation.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

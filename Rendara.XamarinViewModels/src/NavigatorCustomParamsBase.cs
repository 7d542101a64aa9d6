/*
 * Holds the parameter name that a list view model accepts to switch into selection mode.
 */
namespace Rendara.XamarinViewModels
{
    public class NavigatorCustomParamsBase
    {
        public NavigatorCustomParamsBase()
        {
        }

        public static string SELECTION_MODE = "SELECTION_MODE";
    }
}

// Stand-in for Xamarin.CommunityToolkit (not served here): XCT.Init, which apps call so the toolkit's
// assembly is loaded before its XAML types are looked up; loading it is all there is to do.
namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        public static void Init()
        {
        }
    }
}

/*
 * Declares a Xamarin.Forms BoxView subclass that adds no members or behavior.
 */
namespace Rendara.ControlsNuGet.Controls
{
    public class BoxViewRenderer : Xamarin.Forms.BoxView
    {
        public BoxViewRenderer()
        {
        }
    }
}

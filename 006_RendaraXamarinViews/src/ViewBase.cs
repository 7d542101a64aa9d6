using Xamarin.Forms;

namespace Rendara.XamarinViews
{
    /// <summary>
    /// Derived screens get ContentPage behavior through this base.
    /// </summary>
    public class ViewBase : ContentPage
    {
        /// <summary>
        /// Not virtual, so subclasses can call but not override it.
        /// </summary>
        protected void CreateBaseControls(View content)
        {
            
        }
    }
}

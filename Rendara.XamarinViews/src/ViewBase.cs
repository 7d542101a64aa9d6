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
            // Pone sobre el contenido un indicador de actividad que se ve mientras el view model
            // está ocupado (Busy).
            var indicador = new ActivityIndicator { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            indicador.SetBinding(ActivityIndicator.IsRunningProperty, "Busy");
            indicador.SetBinding(IsVisibleProperty, "Busy");
            Content = null;
            Content = new Grid { Children = { content, indicador } };
        }
    }
}

namespace Rendara.XamarinViewModels.Headers
{
    /// <summary>
    /// Base de los ViewModels de página.
    /// </summary>
    public abstract class PageViewModelBase : ViewModelBase
    {
    }
}

/*
 * Abstract page view model base that adds nothing of its own; its parameterless constructor only
 * chains to PageViewModelBase.
 */
using Rendara.XamarinViewModels;
using Rendara.XamarinViewModels.Headers;
using RegistroSesion.Views.Base;
using Xamarin.Forms;

namespace RegistroSesion.ViewModels.Base
{
    public abstract class ViewModelHeader : PageViewModelBase
    {
        #region Constructor
        public ViewModelHeader() : base()
        {
        }
        #endregion
    }
}

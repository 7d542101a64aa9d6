/*
 * Acts as the landing view after login and immediately redirects. It holds the menu view model
 * resolved from the Locator for the surrounding layout, then on initialisation fetches the user's
 * last open session. PermisoRegistroAplicacion, set during login, decides whether that session is
 * opened or the session list is shown.
 */
using Rendara.XamarinViewModels;
using RegistroSesion.Helpers;
using RegistroSesion.Models;
using RegistroSesion.Resources;
using RegistroSesion.Services.WebService;
using RegistroSesion.ViewModels.ControlPresencia;
using System;
using System.Threading.Tasks;

namespace RegistroSesion.ViewModels.Main
{
    using Rendara.XamarinViewModelsBase;
    public class MainViewModel : ViewModelBase
    {
        private MainMenuViewModel _menuViewModel;
        private readonly IWebService _webService;
        public MainViewModel()
        {
            _menuViewModel = Locator.Instance.Resolve<MainMenuViewModel>();
            _webService = Locator.Instance.Resolve<IWebService>();
        }
        public MainMenuViewModel MenuViewModel
        {
            get => _menuViewModel;
            set
            {
                _menuViewModel = value;
                OnPropertyChanged();
            }
        }

        #region LifeCycle
        public override async Task InitAsync(object navigationData)
        {
            try
            {
                InitOcupado(AppResource.Cargando);
                await base.InitAsync(navigationData);

                await NavigateToSesionUsuario();
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// The last session is fetched before the permission check, so the request runs even
        /// without permission. With permission: session Id 42 opens that session, Id 0 opens a new
        /// presence-control screen and a null result shows an error and then the list. Without
        /// permission, an alert is shown, then the list.
        /// </summary>
        private async Task NavigateToSesionUsuario()
        {
            UsuariosSesiones sesionAbierta = await _webService.GetUltimaSesionAbierta();
            if (GlobalValues.PermisoRegistroAplicacion)
            {
                if (sesionAbierta != null && sesionAbierta.Id != 0)
                    await _navigationService.NavigateToItemAsync<ControlPresenciaViewModel>(sesionAbierta.Id);
                else if (sesionAbierta != null && sesionAbierta.Id == 0)
                    await _navigationService.NavigateToAsync<ControlPresenciaViewModel>();
                else
                {
                    await _dialogService.ShowAlertAsync(AppResource.ErrorCargarSesion, AppResource.Error, AppResource.Aceptar);
                    await _navigationService.NavigateToAsync<ListaControlPresenciaViewModel>();
                }
            }
            else
            {
                await _dialogService.ShowAlertAsync(AppResource.AlertaPermisosRegistroAplicacion,AppResource.Alerta,AppResource.Aceptar);
                await _navigationService.NavigateToAsync<ListaControlPresenciaViewModel>();
            }
        }
        #endregion        
    }
}

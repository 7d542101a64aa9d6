/*
 * Backs the side menu. Its services come from the Locator, its items from the menu service, and
 * the user and subscription shown are read live from the globals. The Logout and Configuracion
 * commands handle signing out and opening the options screen. A selection is never stored through
 * the SelectedMenu setter: SelectMenu acts on it and then resets the backing field to null and
 * raises the change, so the same item can be chosen again.
 */
using Rendara.ControlsNuGet.Model;
using Rendara.XamarinViewModels;
using Rendara.XamarinViewModelsBase;
using Rendara.XamarinSqliteBase;
using RegistroSesion.Helpers;
using RegistroSesion.Models;
using RegistroSesion.Resources;
using RegistroSesion.Services.Menu;
using RegistroSesion.Services.Navigator;
using RegistroSesion.Services.WebService;
using RegistroSesion.ViewModels.ControlPresencia;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RegistroSesion.ViewModels.Main
{
    public class MainMenuViewModel : ViewModelBase
    {
        #region Servicios
        private readonly IMenuService _menuService;
        private readonly IWebService _webService;
        private readonly ISqliteService _sqliteService;
        #endregion

        #region Propiedades
        ObservableCollection<CustomMenuItem> _menu;
        CustomMenuItem _selectedMenu;
        #endregion

        #region Comandos
        public ICommand Logout { get; set; }
        public ICommand Configuracion { get; set; }
        #endregion


        #region PropiedadesBindings

        public ObservableCollection<CustomMenuItem> Menu
        {
            get { return _menu; }
            set { _menu = value; OnPropertyChanged(); }
        }


        public CustomMenuItem SelectedMenu
        {
            get => _selectedMenu;
            set
            {
                // Null is ignored, so clearing the list selection triggers no navigation.
                if (value == null)
                    return;
                SelectMenu(value);
            }
        }

        public string Usuario
        {
            get { return GlobalValues.Usuario; }
        }

        public string Suscripcion
        {
            get { return GlobalValues.Suscripcion; }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// If loading the menu throws, Menu stays null and the view shows no items.
        /// </summary>
        public MainMenuViewModel()
        {
            _menuService = Locator.Instance.Resolve<IMenuService>();
            _webService = Locator.Instance.Resolve<IWebService>();
            _sqliteService = Locator.Instance.Resolve<ISqliteService>();

            try
            {
                Menu = _menuService.LoadMenu();
            }
            catch (Exception)
            { }
        }

        protected override void CreateCommands()
        {
            Logout = new Command(LogoutExecute);
            Configuracion = new Command(ConfiguracionExecute);            
        }

        private async void ConfiguracionExecute(object obj)
        {
            await _navigationService.NavigateToAsync<Opciones.OpcionesViewModel>(false, false);
        }


        /// <summary>
        /// Connectivity is checked first; when offline, an alert is shown and nothing else happens.
        /// The user must then confirm. Stored credentials are deleted and the app returns to the
        /// start only when the server logout succeeds; otherwise the credentials stay in place and
        /// an error is shown.
        /// </summary>
        async void LogoutExecute(object obj)
        {
            try
            {
                if (!await _webService.ComprobarConexion())
                {
                    await _dialogService.ShowAlertAsync(AppResource.OfflineLogoutMsg, AppResource.OfflineLoginTitle, AppResource.Aceptar);
                    return;
                }
                if (!await _dialogService.ConfirmationAction(AppResource.AskLogout, AppResource.CerrarSesion))
                    return;

                InitOcupado(AppResource.CerrandoSesion);
                bool correctLogout = await _webService.LogOut();

                if (correctLogout)
                    await _sqliteService.DeleteAllAsync<Credenciales>();

                if (correctLogout)
                    await _navigationService.NavigateToStart();
                else
                    _dialogService.ShowError(AppResource.LogoutErrMsg, true);
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Items with a page type navigate to it. The presence-control page passes true and keeps
        /// the navigation stack, while any other page clears the stack after navigating. Among
        /// items without a page type, only the help entry acts, opening a video link in the system
        /// browser.
        /// </summary>
        async void SelectMenu(CustomMenuItem selectedMenu)
        {
            if (selectedMenu.PageType != null)
            {
                bool tieneCntrlPresenciaEnCurso = selectedMenu.PageType == typeof(ControlPresenciaViewModel);
                await _navigationService.NavigateToAsync(selectedMenu.PageType, tieneCntrlPresenciaEnCurso);
                if (!tieneCntrlPresenciaEnCurso)
                {
                    NavigatorManager.ClearNavigationStack();
                }
            }
            else
            {
                if (selectedMenu.Name == AppResource.Ayuda)
                    await Browser.OpenAsync("https://vimeo.com/423683520/c6ed77ce64 ", BrowserLaunchMode.SystemPreferred);
            }

            // The reset happens on every path, including items that do nothing, so the list never
            // keeps a highlighted selection.
            _selectedMenu = null;
            OnPropertyChanged(nameof(SelectedMenu));
        }
        #endregion
    }
}

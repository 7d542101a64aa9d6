/*
 * Code-behind for a XAML page that builds its layout, hides the navigation bar, passes its content
 * to the base view's control setup, and opens a fixed address from GlobalValues when tapped.
 */
using Rendara.Utils;
using Rendara.XamarinDialogService;
using Rendara.XamarinViews;
using Rendara.XamarinViewModels;
using Rendara.StandardLoginService;
using Rendara.StandardLoginServiceBase;
using Plugin.Multilingual;
using RegistroSesion.Extensions.Translate;
using RegistroSesion.Helpers;
using RegistroSesion.ViewModels.Login;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rendara.XamarinSqliteBase;
using Rendara.StandardEntities;
using Rendara.UtilsBase;
using Rendara.XamarinViewModelsBase;

namespace RegistroSesion.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : ViewBase
    {
        public LoginView()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // Runs after InitializeComponent, so Content already holds the XAML-built tree.
            CreateBaseControls(Content);
        }
        private void OnTapPoliticaPrivacidad(object sender, EventArgs e)
        {
            // Launcher hands the URI to the device's registered app, and the task isn't awaited.
            Launcher.OpenAsync(new System.Uri(GlobalValues.URL_POLITICA_PRIVACIDAD));
        }

        protected override void OnAppearing()
        {
            
            // No extra work beyond the base behaviour.
            base.OnAppearing();
 
        }
    }
}

/*
 * Shows the main menu page and keeps its corporate logo matched to the app's light or dark theme.
 * The constructor and each appearance pick the image from the current theme. A handler attached on
 * appearing and detached on disappearing swaps the logo whenever the theme changes while the page
 * is shown.
 */
using RegistroSesion.ViewModels.Main;
using RegistroSesion.Views.Main.Templates;
using Rendara.XamarinViews;
using Rendara.XamarinResources.ImageResource;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace RegistroSesion.Views.Main
{
    public partial class MainMenu : ViewBase
    {
        /// <summary>
        /// Application resource keys whose entries must be FileImageSource values for the casts in
        /// LoadThemeImages to succeed.
        /// </summary>
        private const string IMG_CORPORATIVA_DARK = "RendaraImageDarkMode";
        private const string IMG_CORPORATIVA = "RendaraImage";

        public MainMenu()
        {
            InitializeComponent();
            CreateBaseControls(Content);
            // The logo is set from the current theme here, and again each time the page appears,
            // since theme changes while hidden are not followed.
            LoadThemeImages(Application.Current.RequestedTheme);
        }

        private void OnThemeChange(object sender, AppThemeChangedEventArgs e)
        {
            LoadThemeImages(e.RequestedTheme);
        }

        private void LoadThemeImages(OSAppTheme requestedTheme)
        {

            // Only Dark selects the dark logo; Light and Unspecified both use the regular one.
            if (requestedTheme == OSAppTheme.Dark)
            {
                imgCorporativa.Source = BaseImageResourceExtension.GetImage((FileImageSource)Application.Current.Resources[IMG_CORPORATIVA_DARK]);
            } 
            else
            {
                imgCorporativa.Source = BaseImageResourceExtension.GetImage((FileImageSource)Application.Current.Resources[IMG_CORPORATIVA]);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Detaching here pairs with the attach in OnAppearing, so the application-wide event
            // stops calling into a hidden page and repeated appearances don't stack handlers.
            Application.Current.RequestedThemeChanged -= OnThemeChange;
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadThemeImages(Application.Current.RequestedTheme);
            Application.Current.RequestedThemeChanged += OnThemeChange;
        }
    }
}

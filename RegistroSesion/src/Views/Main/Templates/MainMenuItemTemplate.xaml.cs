/*
 * Code-behind for a reusable menu item view; its constructor only builds the layout declared in
 * XAML.
 */
using Xamarin.Forms;

namespace RegistroSesion.Views.Main.Templates
{
    public partial class MainMenuItemTemplate : ContentView
    {
        public MainMenuItemTemplate()
        {
            InitializeComponent();
        }
    }
}

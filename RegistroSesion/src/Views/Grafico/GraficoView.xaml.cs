/*
 * Code-behind for a XAML content page; the constructor only loads the page's markup.
 */
namespace RegistroSesion.Views.Grafico
{
	using RegistroSesion.Controls;
	using Rendara.ControlsNuGet.Controls;
	using Rendara.ControlsNuGet.Extensions;
	using Microcharts;
	using SkiaSharp;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GraficoView : ContentPage
	{
		public GraficoView()
		{
			// Loads the markup compiled at build time.
			InitializeComponent();
		}
	}
}

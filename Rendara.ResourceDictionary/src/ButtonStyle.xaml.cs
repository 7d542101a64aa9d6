/*
 * Resource dictionary whose button resources come from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.ResourceDictionary
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ButtonStyle : Xamarin.Forms.ResourceDictionary
	{
		public ButtonStyle()
		{
			// Loads the XAML-declared resources into this dictionary.
			InitializeComponent();
		}
	}
}

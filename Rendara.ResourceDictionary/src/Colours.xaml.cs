/*
 * Code-behind for a Xamarin.Forms resource dictionary whose entries come from XAML.
 */
namespace Rendara.ResourceDictionary
{
	public partial class Colours : Xamarin.Forms.ResourceDictionary
	{
		public Colours ()
		{
			// Loads the XAML-declared resources into this dictionary.
			InitializeComponent();
		}
	}
}

/*
 * Code-behind for a Xamarin.Forms resource dictionary whose entries are declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.ResourceDictionary
{
	public partial class ImageButtonStyle : Xamarin.Forms.ResourceDictionary
  {
    public ImageButtonStyle()
    {
      // Loads the XAML-declared resources into this dictionary.
      InitializeComponent();
    }
  }
}

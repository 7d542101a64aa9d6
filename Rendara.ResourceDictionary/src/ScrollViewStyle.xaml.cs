/*
 * Resource dictionary whose entries come from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.ResourceDictionary
{
  public partial class ScrollViewStyle : Xamarin.Forms.ResourceDictionary
  {
    public ScrollViewStyle()
    {
      // Loads the XAML-declared resources into this dictionary.
      InitializeComponent();
    }
  }
}

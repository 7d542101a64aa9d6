/*
 * Resource dictionary whose entries come from its paired XAML, compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace Rendara.ResourceDictionary
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StackLayoutStyle : Xamarin.Forms.ResourceDictionary
	{
		public StackLayoutStyle ()
		{
			// Populates this dictionary with the resources declared in the paired XAML markup.
			InitializeComponent ();
		}
	}
}

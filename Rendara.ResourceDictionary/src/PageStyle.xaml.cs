/*
 * Code-behind for a Xamarin.Forms resource dictionary declared in XAML.
 */
using Xamarin.Forms.Xaml;

namespace Rendara.ResourceDictionary
{
	public partial class PageStyle : global::Xamarin.Forms.ResourceDictionary 
	{
		public PageStyle ()
		{
			// Loads the dictionary's entries from its paired XAML markup.
			InitializeComponent ();
		}
	}
}

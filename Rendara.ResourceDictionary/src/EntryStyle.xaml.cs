/*
 * Resource dictionary whose entries come from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.ResourceDictionary {

	public partial class EntryStyle : Xamarin.Forms.ResourceDictionary
	{
		public EntryStyle()
		{
			// Loads the XAML-declared resources; without this call none are added.
			InitializeComponent();
		}
	}
}

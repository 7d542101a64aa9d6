/*
 * Resource dictionary whose resources come from the paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Rendara.ResourceDictionary
{
	public partial class TimePickerStyle : global::Xamarin.Forms.ResourceDictionary
	{
		public TimePickerStyle()
		{
			// Loads the XAML-defined resources into this dictionary during construction.
			InitializeComponent();
		}
	}
}

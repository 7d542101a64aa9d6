/*
 * Resource dictionary whose entries are loaded from its paired XAML markup.
 */
using Xamarin.Forms;

namespace Rendara.ResourceDictionary
{
    public partial class EditorStyle : Xamarin.Forms.ResourceDictionary
    {
        public EditorStyle()
        {
            // Loads the XAML entries; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}

/*
 * Backs a Xamarin.Forms resource dictionary whose entries come from its paired XAML, compiled
 * assembly-wide at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace Rendara.ResourceDictionary
{
    public partial class RendaraStyle : global::Xamarin.Forms.ResourceDictionary
    {
        public RendaraStyle()
        {
            // Loads the XAML-declared resources into this dictionary; without it the dictionary
            // stays empty.
            InitializeComponent();
        }
    }
}

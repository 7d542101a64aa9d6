/*
 * Code-behind for another XAML resource dictionary, whose entries are filled in when its
 * constructor calls InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rendara.ResourceDictionary
{
    public partial class FrameStyle : Xamarin.Forms.ResourceDictionary
    {
        public FrameStyle()
        {
            InitializeComponent();
        }
    }
}

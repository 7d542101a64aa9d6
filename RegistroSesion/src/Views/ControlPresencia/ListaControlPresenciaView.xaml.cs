/*
 * Gives the grouped-list base view its item and group-header templates from this view's XAML
 * resources.
 */
using RegistroSesion.Views.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RegistroSesion.Views.ControlPresencia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaControlPresenciaView : ViewGroupedList
    {
        public ListaControlPresenciaView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because Content is only set once the XAML has
            // loaded.
            CreateBaseControls(Content);
        }

        protected override DataTemplate GetItemTemplate()
        {
            // The as cast yields null if this resource is not a DataTemplate.
            return Resources["controlPresenciaTemplate"] as DataTemplate;
        }

        protected override DataTemplate GetGroupHeaderTemplate()
        {
            return Resources["controlPresenciaGroupHeaderTemplate"] as DataTemplate;
        }
    }
}

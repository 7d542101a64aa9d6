/*
 * Base for grouped-list pages whose item and group-header templates come from subclasses each time
 * the page appears. The setters raise property-change notifications so bindings pick up the new
 * templates. The animation is started on appearing and stopped on disappearing.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RegistroSesion.Views.Base
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public abstract partial class ViewGroupedList : Rendara.XamarinViews.ViewBase
    {
        private Xamarin.Forms.DataTemplate _itemTemplate;
        private Xamarin.Forms.DataTemplate _groupHeaderTemplate;
        public ViewGroupedList()
        {
            InitializeComponent();
        }

        #region Templates
        public Xamarin.Forms.DataTemplate ItemTemplate
        {
            get
            {
                return _itemTemplate;
            }

            set
            {
                _itemTemplate = value;
                // Raising the change by name lets bindings on ItemTemplate refresh when
                // OnAppearing assigns it.
                this.OnPropertyChanged("ItemTemplate");
            }
        }

        public Xamarin.Forms.DataTemplate GroupHeaderTemplate
        {
            get
            {
                return _groupHeaderTemplate;
            }

            set
            {
                _groupHeaderTemplate = value;
                this.OnPropertyChanged("GroupHeaderTemplate");
            }
        }
        #endregion

        protected abstract Xamarin.Forms.DataTemplate GetItemTemplate();
        protected abstract Xamarin.Forms.DataTemplate GetGroupHeaderTemplate();
        protected override void OnAppearing()
        {
            base.OnAppearing();


            // Until the page first appears, both templates stay null.
            ItemTemplate = GetItemTemplate();
            GroupHeaderTemplate = GetGroupHeaderTemplate();
            animation.StartAnimation();
        }


        protected override void OnDisappearing()
        {
            // Stopped before the base call, mirroring the start in OnAppearing.
            animation.StopAnimation();

            base.OnDisappearing();
        }
    }
}

/*
 * List base for small data sets that are loaded once and filtered in memory. Each InitAsync
 * overload runs the base setup and then LoadItemsOcupado, where the subclass's LoadItems fills
 * Items and a copy is kept in _originalItems. Every change to SearchText runs Search at once;
 * Search passes that copy to the subclass's SearchItems and replaces Items with the result.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Rendara.StandardEntitiesBase;
using Rendara.XamarinViewModelsBase;
using Xamarin.Forms;

namespace Rendara.XamarinViewModels
{
    public abstract class ViewModelLightList<T, VM> : ViewModelListBase<T, VM>
        where T : class, IEntidadDominioBaseConId, ISearcherEntidad
        where VM : IViewModelCrud
    {
        /// <summary>
        /// Snapshot of Items taken after LoadItems. Searches filter this list rather than the
        /// current Items, so shortening the text, e.g. from "ab" to "a", brings back items that the
        /// longer text had hidden.
        /// </summary>
        System.Collections.Generic.List<T> _originalItems;

        public override string SearchText
        {
            get { return base.SearchText; }
            set
            {
                if (base.SearchText == value)
                {
                    return;
                }

                base.SearchText = value;
                // Filtering runs on every keystroke, before the text change itself is raised.
                Search(null);
                OnPropertyChanged();
            }
        }

        protected override void Search(object obj)
        {
            try
            {
                InitOcupado(CargandoMessage);

                var itemEncontrados = SearchItems(_originalItems);

                Items = new ObservableCollection<T>(itemEncontrados);
            }
            catch (Exception)
            {
                // A failing SearchItems leaves Items as it was; finally still hides the splash.
                return;
            }
            finally
            {
                FinishOcupado();
            }
        }

        protected abstract System.Collections.Generic.List<T> SearchItems(System.Collections.Generic.List<T> itemsToSearch);

        /// <summary>
        /// This overload also runs ViewModelListBase's selection-mode handling, in its own busy
        /// block, before the items load.
        /// </summary>
        public override async Task InitAsync(object navigationData)
        {
            await base.InitAsync(navigationData);

            await LoadItemsOcupado();
        }

        public override async Task InitAsync(object navigationData, object parameter)
        {
            await base.InitAsync(navigationData, parameter);

            await LoadItemsOcupado();
        }

        public override async Task InitAsync(object navigationData, object parameter, string mensaje)
        {
            await base.InitAsync(navigationData, parameter, mensaje);

            await LoadItemsOcupado();
        }

        public override async Task InitAsync(object navigationData, string mensaje)
        {
            await base.InitAsync(navigationData, mensaje);

            await LoadItemsOcupado();
        }

        /// <summary>
        /// The snapshot is taken only after LoadItems completes, so it holds exactly what the
        /// subclass loaded.
        /// </summary>
        async Task LoadItemsOcupado()
        {
            try
            {
                InitOcupado(CargandoMessage);

                await LoadItems();

                LoadOriginalItems();
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Copies the items into a new list, so later replacements of Items do not change the
        /// snapshot.
        /// </summary>
        void LoadOriginalItems()
        {
            _originalItems = new System.Collections.Generic.List<T>();

            _originalItems.AddRange(Items);
        }

        protected abstract Task LoadItems();
    }
}

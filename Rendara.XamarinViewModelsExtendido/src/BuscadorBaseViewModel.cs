/*
 * Lists entities of type T read from SQLite and lets the user narrow them by text or pick one. The
 * caller passes a message key to InitAsync, which stores it and starts loading; picking an item
 * navigates back and sends that item under the key. AddLinea opens the VM entry form with a new T
 * and a fresh key, then listens on that key and reloads the list when the form replies. Loading
 * fills the private list and gives the UI a separate copy; filtering replaces only that copy.
 * Subclasses supply the text match, the optional load filter and order, and the alert texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rendara.StandardEntitiesBase;
using Rendara.XamarinSqliteBase.Model;
using Rendara.XamarinViewModels;
using System.Windows.Input;
using System.Linq.Expressions;
using Xamarin.Forms;
using System.Threading.Tasks;
using Rendara.XamarinViewModelsBase;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinLogBase;

namespace Rendara.XamarinViewModelsExtendido
{
    /// <summary>
    /// T is the entity listed and created; VM is the view model that AddLinea navigates to.
    /// </summary>
    public abstract class BuscadorBaseViewModel<T,VM> : ViewModelBase where T : BaseItemQuatera, new() where VM: ViewModelBase
    {
        protected ISqliteService SqliteService;
        /// <summary>
        /// Key received in InitAsync; the selected item is sent back under it.
        /// </summary>
        private string _mensaje;
        // The key of the entry form opened last, whose reply is still awaited.
        private string _mensajeCapturado;
        private List<T> _items;
        private List<T> _itemsFiltrados;
        private T _itemSeleccionado;
        private string _textoBuscado;

        /// <summary>
        /// Title and button labels for the no-results alert; all are empty unless a subclass
        /// overrides them.
        /// </summary>
        protected virtual string Alert => string.Empty;
        protected virtual string ResultsNotFound => string.Empty;
        protected virtual string OkLabel => string.Empty;
        protected virtual string CancelLabel => string.Empty;
        /// <summary>
        /// Called only with non-blank text; its Count is read right away, so it must return a list
        /// rather than null.
        /// </summary>
        protected abstract List<T> FindAllItems(string textoBuscado);

        protected ILogManager LogService;

        private Expression<Func<T, bool>> _filterLoadItems;

        /// <summary>
        /// InitLineasAsync reads this when it loads; setting it raises a change notice but does not
        /// reload by itself.
        /// </summary>
        protected virtual Expression<Func<T, bool>> FilterLoadItems
        {
            get
            {
                return _filterLoadItems;
            }
            set
            {
                _filterLoadItems = value;
                OnPropertyChanged("FilterLoadItems");
            }
        }

        /// <summary>
        /// When non-null, InitLineasAsync sorts the loaded rows in memory by this key.
        /// </summary>
        protected virtual Expression<Func<T, string>> OrderLoadItems
        {
            get
            {
                return null;
            }

        }

        /// <summary>
        /// Chooses between GetItemsWithChildrenAsync and GetItemsAsync in InitLineasAsync.
        /// </summary>
        protected virtual bool LoadItemsWithChildren
        {
            get
            {
                return false;
            }
        }
        public virtual bool VisibleAddLinea
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// InitLineasAsync writes the backing field directly, so that load does not raise this
        /// notice. A blank search hands this same list instance to ItemsFiltrados.
        /// </summary>
        protected List<T> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
                OnPropertyChanged("Items");
            }
        }

        public List<T> ItemsFiltrados
        {
            get
            {
                return _itemsFiltrados;
            }
            set
            {
                _itemsFiltrados = value;
                OnPropertyChanged("ItemsFiltrados");
            }
        }

        public T ItemSeleccionado
        {
            get
            {
                return _itemSeleccionado;
            }
            set
            {
                _itemSeleccionado = value;
                OnPropertyChanged("ItemSeleccionado");
                // Started without being awaited; with null it returns at once.
                SelectedItemAsync();
            }
        }

        public string TextoBuscado
        {
            get
            {
                return _textoBuscado;
            }
            set
            {
                _textoBuscado = value;
                OnPropertyChanged("TextoBuscado");
            }
        }

        protected override void CreateCommands()
        {
            SearchItem = new Command(SearchArticuloExecute);
            AddLinea = new Command(AddLineaExecute);
        }

        public ICommand SearchItem { get; set; }

        public ICommand AddLinea { get; set; }

        private async void SearchArticuloExecute()
        {
            await FilterItemsByTextoSeleccionado();
        }

        /// <summary>
        /// On any exception, the error is logged and the busy state is still cleared in finally.
        /// </summary>
        protected virtual async void AddLineaExecute()
        {
            try
            {
                InitOcupado();
                var lineaBase = CreateNewItem();
                var mensaje = CrearMensaje();
                await _navigationService.NavigateToAsync<VM>(lineaBase, null, mensaje, true, false);
                // Clears any earlier pick; the null value makes SelectedItemAsync return without
                // navigating.
                ItemSeleccionado = default(T);
                // Subscribes only after navigation has completed, using the same key that the form
                // received.
                CapturarMensaje(mensaje);
            }
            catch (Exception ex)
            {
                LogService.WriteLogErr(typeof(BuscadorBaseViewModel<T, VM>).ToString(), "AddLineaExecute", ex);
            }
            finally
            {
                FinishOcupado();
            }
        }

        public BuscadorBaseViewModel() : base()
        {
            SqliteService = Locator.Instance.Resolve<ISqliteService>();
            LogService = Locator.Instance.Resolve<ILogManager>();
        }

        protected virtual T CreateNewItem()
        {
            return new T();
        }

        protected virtual void CapturarMensaje(string mensaje)
        {
            // Unsubscribing the previous key first keeps a single handler, for the entry form
            // opened last, so neither a repeated subscribe nor earlier keys make the list reload
            // twice.
            MessagingCenter.Unsubscribe<IViewModelBase, IEntidadDominioBaseConId>(this, _mensajeCapturado ?? mensaje);
            _mensajeCapturado = mensaje;
            MessagingCenter.Subscribe<IViewModelBase, IEntidadDominioBaseConId>(this, mensaje, async (cvm, itemDevuelto) =>
            {
                // Leaves the entry form first, then starts a reload without awaiting it.
                await _navigationService.NavigateBackAsync();
                InitLineasAsync();
                OnPropertyChanged("Items");
            });
        }

        protected virtual string CrearMensaje()
        {
            // A new key on each call keeps replies from forms opened at different times apart.
            return Guid.NewGuid().ToString();
        }

        public override async Task InitAsync(object navigationData, object parameter, string mensaje)
        {
            _mensaje = mensaje;
            await base.InitAsync(navigationData, parameter, mensaje);

            // Returns before loading finishes, because LoadData is async void.
            RefreshList();
        }

        /// <summary>
        /// async void, so callers cannot await it; the busy state covers the whole load.
        /// </summary>
        protected async void LoadData()
        {
            try
            {
                InitOcupado();
                await InitLineasAsync();
            }
            finally
            {
                FinishOcupado();
            }

        }

        protected virtual async Task InitLineasAsync()
        {
            try
            {
                if (this.LoadItemsWithChildren)
                {
                    _items = await SqliteService.GetItemsWithChildrenAsync<T>(FilterLoadItems, false);
                }
                else
                {
                    _items = await SqliteService.GetItemsAsync<T>(FilterLoadItems);
                }

                // A sort failure is logged and leaves the unsorted rows in place instead of
                // dropping the load.
                try
                {
                    if (_items != null && OrderLoadItems != null)
                    {
                        _items = _items.AsQueryable().OrderBy(OrderLoadItems).ToList();
                    }
                }
                catch (Exception ex)
                {
                    LogService.WriteLogErr(typeof(BuscadorBaseViewModel<T, VM>).ToString(), "InitLineasAsyncError al aplicar el filtro", ex);

                }
                // A copy, so later filtering never changes _items. If _items is null, this
                // constructor throws ArgumentNullException; the outer catch logs it and
                // ItemsFiltrados keeps its old value.
                ItemsFiltrados = new List<T>(_items);
            }
            catch (Exception ex)
            {
                LogService.WriteLogErr(typeof(BuscadorBaseViewModel<T, VM>).ToString(), "InitLineasAsync", ex);
            }
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
        }


        public virtual void RefreshList()
        {
            LoadData();
            // Raises the notice without changing the selection.
            OnPropertyChanged("ItemSeleccionado");
        }

        private async Task SelectedItemAsync()
        {
            if (_itemSeleccionado == null)
            {
                return;
            }
            await _navigationService.NavigateBackAsync();
            SendMensajeItemSeleccionado();
        }

        protected virtual void SendMensajeItemSeleccionado()
        {
            // Sent with this view model as the sender, under the key given by the caller.
            MessagingCenter.Send(this, _mensaje, ItemSeleccionado);
        }

        /// <summary>
        /// Whitespace-only text such as "  " counts as blank and restores the full list. Any other
        /// text uses FindAllItems, and an empty result shows the alert.
        /// </summary>
        public virtual async Task FilterItemsByTextoSeleccionado()
        {
            if (string.IsNullOrWhiteSpace(TextoBuscado))
            {
                ItemsFiltrados = Items;
            }
            else
            {
                ItemsFiltrados = FindAllItems(TextoBuscado);
                if (ItemsFiltrados.Count == 0)
                {

                    await _dialogService.ShowAlertAsync(ResultsNotFound, Alert, OkLabel);

                }
            }
        }
    }
}

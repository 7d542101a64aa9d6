/*
 * Shared base for list pages of T that open the edit view model VM. Selecting an item either
 * returns it to the previous page, when selection mode is on, or navigates to VM with the item's
 * Id; AddItemCommand opens VM for a new item. Selection mode is read from a CustomParam in the
 * navigation data of the single-argument InitAsync. Subclasses decide how Search fills Items and
 * supply the loading text shown during navigation. OnAppearing clears SelectedItem when the page
 * shows again.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Rendara.StandardEntitiesBase;
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinViewModelsBase;
using Xamarin.Forms;

namespace Rendara.XamarinViewModels
{
    public abstract class ViewModelListBase<T, VM> : ViewModelBase
        where T : class, IEntidadDominioBaseConId, ISearcherEntidad
        where VM : IViewModelCrud
    {
        ObservableCollection<T> _items;
        T _selectedItem;
        string _searchText;
        bool _isSelectionMode;
        object _parameter;

        /// <summary>
        /// Text shown on the splash during navigation and initialization here, and during searches
        /// in the subclasses.
        /// </summary>
        protected abstract string CargandoMessage { get; }

        public ObservableCollection<T> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                OnPropertyChanged();
            }
        }

        public T SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // With T a reference type this compares references, so choosing the instance
                // already selected neither notifies nor navigates; the reset in OnAppearing lets
                // the same row fire again.
                if (_selectedItem == value)
                {
                    return;
                }

                _selectedItem = value;
                OnPropertyChanged();

                // Clearing the selection to null only notifies; a real item is acted on through
                // PostSelectedItem.
                if (_selectedItem != null)
                {
                    PostSelectedItem();
                }
            }
        }

        public virtual string SearchText
        {
            get { return _searchText; }
            set
            {
                if (_searchText == value)
                {
                    return;
                }

                _searchText = value;
                OnPropertyChanged();
            }
        }

        public virtual bool IsSelectionMode
        {
            get { return _isSelectionMode; }
            // The setter is protected, so code outside the class hierarchy sets selection mode
            // only through the navigation data handled in ManageNavigationData.
            protected set
            {
                if (_isSelectionMode == value)
                {
                    return;
                }

                _isSelectionMode = value;
                OnPropertyChanged();
            }
        }

        public object Parameter
        {
            get { return _parameter; }
            set
            {
                _parameter = value;
                OnPropertyChanged();
            }
        }

        public ICommand SearchCommand { get; set; }
        public ICommand AddItemCommand { get; set; }

        protected override void CreateCommands()
        {
            base.CreateCommands();

            SearchCommand = new Command(Search);
            AddItemCommand = new Command(AddItem);
        }

        /// <summary>
        /// Opens VM with no item id, inside the busy indicator; nothing awaits this command
        /// handler, so errors are handled within it.
        /// </summary>
        protected virtual async void AddItem(object obj)
        {
            try
            {
                InitOcupado(CargandoMessage);

                await _navigationService.NavigateToAsync<VM>(true, false);
            }
            catch(Exception ex)
            {
                // Navigation errors are shown to the user; finally still hides the indicator.
                _dialogService.ShowError(ex.Message);
            }
            finally
            {
                FinishOcupado();
            }

        }

        protected virtual async void NavigateToSelectedItem()
        {
            try
            {
                InitOcupado(CargandoMessage);
                // Only Id is passed, so the edit view model receives the id rather than this
                // instance.
                await _navigationService.NavigateToItemAsync<VM>(SelectedItem.Id, null, null, true, false);
            }
            catch (Exception ex)
            {
                // Nothing awaits this method, so a navigation error is shown here.
                _dialogService.ShowError(ex.Message);
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Called by the SelectedItem setter for every non-null new selection.
        /// </summary>
        public void PostSelectedItem()
        {
            if (IsSelectionMode)
            {
                ProcessSelectedItem();
                return;
            }

            NavigateToSelectedItem();
        }

        /// <summary>
        /// Sends the selected item under SELECTED_ITEM, with this view model as sender, then
        /// navigates back to the page that asked for it.
        /// </summary>
        protected virtual void ProcessSelectedItem()
        {
            MessagingCenter.Send<IViewModelBase, ISearcherEntidad>(this, NavigatorCustomMessageBase.SELECTED_ITEM, SelectedItem);
            _navigationService.NavigateBackAsync();
        }

        /// <summary>
        /// Only this overload reads selection mode; the other InitAsync overloads inherited from
        /// ViewModelBase leave IsSelectionMode unchanged.
        /// </summary>
        public override async Task InitAsync(object navigationData)
        {
            await base.InitAsync(navigationData);

            try
            {
                InitOcupado(CargandoMessage);

                // An ArgumentException from ManageNavigationData still hides the splash through
                // finally, then reaches the caller.
                ManageNavigationData(navigationData);
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Null navigation data keeps the current mode. Anything other than a CustomParam named
        /// SELECTION_MODE is rejected, and its Params must be a boxed bool or the cast throws.
        /// </summary>
        protected virtual void ManageNavigationData(object navigationData)
        {
            if (navigationData == null)
            {
                return;
            }

            var customParam = navigationData as CustomParam;
            if (customParam == null)
            {
                throw new ArgumentException("El parámetro debe ser un navigationData");
            }

            if (customParam.ParamName != NavigatorCustomParamsBase.SELECTION_MODE)
            {
                throw new ArgumentException("El parámetro debe ser un navigationData");
            }

            // E.g. a CustomParam with ParamName SELECTION_MODE and Params true turns selection
            // mode on, so a later tap sends the item back instead of opening it.
            IsSelectionMode = (bool)customParam.Params;
        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            // Runs when the page shows again after the edit or chosen page; setting null notifies
            // bindings but does not call PostSelectedItem.
            SelectedItem = default(T);
        }

        protected abstract void Search(object obj);
    }
}

/*
 * List base for data sets too large to load whole: each search asks the subclass for matching
 * items and shows at most NumberOfRegisters of them. Search counts the results, shows a not-found
 * or limit-exceeded message through abstract hooks, trims one extra item and replaces Items.
 * Changing SearchText or the selection mode empties the list, so old results are not shown beside
 * a new query.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Rendara.StandardEntitiesBase;
using Rendara.XamarinViewModelsBase;
using Xamarin.Forms;

namespace Rendara.XamarinViewModels
{
    public abstract class ViewModelHeavyList<T, VM> : ViewModelListBase<T, VM>
        where T : class, IEntidadDominioBaseConId, ISearcherEntidad
        where VM : IViewModelCrud
    {
        protected abstract int NumberOfRegisters { get; }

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
                // The list is cleared rather than refreshed; results come back only when
                // SearchCommand runs Search.
                ClearItems(null);
                OnPropertyChanged();
            }
        }

        public override bool IsSelectionMode
        {
            get { return base.IsSelectionMode; }
            protected set
            {
                if (base.IsSelectionMode == value)
                {
                    return;
                }

                base.IsSelectionMode = value;
                // Switching selection mode also empties the list; the base setter has already
                // raised the property change.
                ClearItems(null);
            }
        }

        public ICommand ClearItemsCommand { get; set; }

        protected override void CreateCommands()
        {
            base.CreateCommands();

            ClearItemsCommand = new Command(ClearItems);
        }

        protected override async void Search(object obj)
        {
            try
            {
                InitOcupado(CargandoMessage);

                List<T> foundedItems;
                try
                {
                    // A null result or any exception from SearchItems becomes an empty list, so
                    // the user sees the not-found message instead of an error.
                    foundedItems = await SearchItems() ?? new List<T>();
                }
                catch
                {
                    foundedItems = new List<T>();
                }

                ValidateNumberOfRegistersFound(foundedItems.Count);
                ProcessFoundedItems(foundedItems);
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Clears the existing collection in place; a null or already empty list is left as it is,
        /// with no notification.
        /// </summary>
        protected void ClearItems(object obj)
        {
            if (Items == null)
            {
                return;
            }

            if (!(Items.Count > 0))
            {
                return;
            }

            Items.Clear();
            OnPropertyChanged("Items");
        }

        /// <summary>
        /// With NumberOfRegisters = 50: 0 results shows the not-found message, 1 to 50 shows
        /// nothing, and 51 or more shows the limit message.
        /// </summary>
        protected void ValidateNumberOfRegistersFound(int numberOfRegistersFound)
        {
            if (numberOfRegistersFound == 0)
            {
                ShowNoSeHanEncontradoItemsMessage();

                return;
            }

            if (numberOfRegistersFound < NumberOfRegisters + 1)
            {
                return;
            }

            ShowNumeroItemsSuperadoMessage();
        }

        protected void ProcessFoundedItems(List<T> foundedItems)
        {
            // Exactly NumberOfRegisters + 1 results drops the last one, so 51 results with a limit
            // of 50 show 50; other counts are kept as they are.
            if (foundedItems.Count == NumberOfRegisters + 1)
            {
                foundedItems.RemoveAt(NumberOfRegisters);
            }

            Items = new System.Collections.ObjectModel.ObservableCollection<T>(foundedItems);
        }

        protected abstract Task<List<T>> SearchItems();

        protected abstract void ShowNoSeHanEncontradoItemsMessage();

        protected abstract void ShowNumeroItemsSuperadoMessage();
    }
}

/*
 * Base for edit pages that work on one entity of type T. InitCrud runs the load sequence inside
 * the busy indicator: it stores Parameter and Mensaje, runs ProcessData, fills Entity from an
 * object, an id or defaults, then runs PostLoadEntity. SaveCommand and RemoveCommand call the
 * overridable SaveEntity and RemoveEntity; on success they broadcast the entity through
 * MessagingCenter and navigate back. An entity passed in as an object is copied through JSON, so
 * editing Entity leaves the caller's instance untouched.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Rendara.StandardEntitiesBase;
using Rendara.XamarinViewModelsBase;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Rendara.XamarinViewModels
{
    public abstract class ViewModelCrud<T> : ViewModelBase, IViewModelCrud where T : IEntidadDominioBaseConId, new()
    {
        T _entity;
        object _parameter;

        /// <summary>
        /// Empty by default; it is the text on the splash shown while InitCrud runs.
        /// </summary>
        protected virtual string LoadMessage => string.Empty;

        /// <summary>
        /// Built anew on each access. Dates use the Microsoft JSON date format, and reference loops
        /// are skipped rather than throwing during the copy in LoadEntity.
        /// </summary>
        JsonSerializerSettings MicrosoftDateFormatSettings =>
           new JsonSerializerSettings
           {
               DateFormatHandling = DateFormatHandling.MicrosoftDateFormat,
               ReferenceLoopHandling = ReferenceLoopHandling.Ignore
           };

        public T Entity
        {
            get { return _entity; }
            set
            {
                _entity = value;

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

        public ICommand SaveCommand { get; set; }
        public ICommand RemoveCommand { get; set; }

        protected override void CreateCommands()
        {
            base.CreateCommands();

            SaveCommand = new Command(Save);
            RemoveCommand = new Command(Remove);
        }

        /// <summary>
        /// As a command handler it is async void, so nothing awaits it; if RemoveEntity returns
        /// false, no message is sent and the page stays open.
        /// </summary>
        protected virtual async void Remove(object obj)
        {
            if (!await RemoveEntity())
            {
                return;
            }

            // The message goes out under REMOVED_ITEM before the page is left, with this view
            // model as sender and the current Entity as payload.
            MessagingCenter.Send<IViewModelBase, IEntidadDominioBaseConId>(this, NavigatorCustomMessageBase.REMOVED_ITEM, Entity);

            await _navigationService.NavigateBackAsync();
        }

        /// <summary>
        /// Returns true by default, so without an override Remove broadcasts and navigates back
        /// without touching any data.
        /// </summary>
        protected virtual Task<bool> RemoveEntity()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Same flow as Remove but with SAVED_ITEM: a false from SaveEntity keeps the user on the
        /// page and sends nothing.
        /// </summary>
        protected virtual async void Save(object obj)
        {
            if (!await SaveEntity())
            {
                return;
            }

            MessagingCenter.Send<IViewModelBase, IEntidadDominioBaseConId>(this, NavigatorCustomMessageBase.SAVED_ITEM, Entity);

            await _navigationService.NavigateBackAsync();
        }

        protected virtual Task<bool> SaveEntity()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Does nothing by default, so InitCrud with an id leaves Entity unchanged unless a
        /// subclass overrides this.
        /// </summary>
        public virtual Task LoadEntity(int id)
        {
            return Task.CompletedTask;
        }

        public virtual async Task LoadEntity(object parameter)
        {
            try
            {
                if (parameter is T)
                {
                    // The copy is made off the UI thread; Entity is set back on the caller's thread,
                    // so its change notification reaches the bindings there.
                    Entity = await Task.Run(() =>
                    {
                        // Serializing and then deserializing yields a new T, so changes to Entity
                        // do not reach the object that was passed in, e.g. an item still shown in
                        // a list.
                        return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(parameter, MicrosoftDateFormatSettings));
                    });

                }
                else
                {
                    // A parameter that is not a T, or any failure during the copy, gives a fresh
                    // new T() instead of an error.
                    await SetDefaultValues();
                }
            }
            catch (Exception ex)
            {
                await SetDefaultValues();
            }
        }

        /// <summary>
        /// Only assigns a new T(), which the new() constraint allows; overrides can fill in other
        /// defaults.
        /// </summary>
        public virtual async Task SetDefaultValues()
        {
            Entity = new T();
        }

        public virtual async Task InitCrud(object parameter, object parameter2 = null, object mensaje = null)
        {
            try
            {
                // The try/finally hides the splash even when ProcessData or PostLoadEntity throws;
                // the exception still reaches the caller.
                InitOcupado(LoadMessage);

                Parameter = parameter2;
                Mensaje = mensaje;

                // ProcessData runs after Parameter and Mensaje are set and before Entity is
                // filled, so it can read both; PostLoadEntity below runs once Entity holds its
                // value.
                await ProcessData();

                if (parameter != null)
                {
                    await LoadEntity(parameter);
                }
                else
                {
                    await SetDefaultValues();
                }

                await PostLoadEntity();
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Same sequence as the overload above, but a non-null id goes to LoadEntity(int); e.g. id
        /// 7 calls LoadEntity(7), while null gives defaults.
        /// </summary>
        public virtual async Task InitCrud(int? id, object parameter2 = null, object mensaje = null)
        {
            try
            {
                InitOcupado(LoadMessage);

                Parameter = parameter2;
                Mensaje = mensaje;

                await ProcessData();

                if (id != null)
                {
                    await LoadEntity((int)id);
                }
                else
                {
                    await SetDefaultValues();
                }

                await PostLoadEntity();
            }
            finally
            {
                FinishOcupado();
            }
        }

        public virtual async Task PostLoadEntity()
        {

        }

        public virtual async Task ProcessData()
        {

        }
    }
}

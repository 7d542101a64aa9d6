/*
 * Base view model for every view model in these files. At construction it resolves the navigation
 * and dialog services from Locator, and it raises PropertyChanged for all bindable state. Six
 * permission flags and a derived save flag let views enable or hide actions, and Mensaje carries
 * an optional message passed in through navigation. InitOcupado and FinishOcupado pair the Busy
 * flag with the dialog service's splash, so callers wrap their work between them in try/finally.
 * Subclasses add commands by overriding CreateCommands, which the constructor calls once the
 * services are set.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Rendara.XamarinDialogServiceBase;
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinViewModelsBase;
using Xamarin.Forms;

namespace Rendara.XamarinViewModels
{
    public abstract class ViewModelBase : IViewModelBase, INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected readonly INavigationService _navigationService;
        protected readonly IDialogService _dialogService;

        bool _permisoAcceso;
        bool _permisoInsertar;
        bool _permisoActualizar;
        bool _permisoEliminar;
        bool _permisoImprimir;
        bool _permisoExportar;
        object _mensaje;
        bool _busy;
  
        public bool PermisoAcceso
        {
            get { return _permisoAcceso; }
            set
            {
                _permisoAcceso = value;

                OnPropertyChanged();
            }
        }

        public bool PermisoInsertar
        {
            get { return _permisoInsertar; }
            set
            {
                _permisoInsertar = value;

                OnPropertyChanged();
                // PermisoGuardar is derived from this flag, so its change is raised too; e.g. with
                // PermisoActualizar false, setting this to true turns PermisoGuardar from false to
                // true.
                OnPropertyChanged("PermisoGuardar");
            }
        }

        public bool PermisoActualizar
        {
            get { return _permisoActualizar; }
            set
            {
                _permisoActualizar = value;

                OnPropertyChanged();
                // Raised for the same reason as in PermisoInsertar: an update right alone is
                // enough to make PermisoGuardar true.
                OnPropertyChanged("PermisoGuardar");
            }
        }

        public bool PermisoEliminar
        {
            get { return _permisoEliminar; }
            set
            {
                _permisoEliminar = value;

                OnPropertyChanged();
            }
        }

        public bool PermisoImprimir
        {
            get { return _permisoImprimir; }
            set
            {
                _permisoImprimir = value;

                OnPropertyChanged();
            }
        }

        public bool PermisoExportar
        {
            get { return _permisoExportar; }
            set
            {
                _permisoExportar = value;
                OnPropertyChanged();
            }
        }

        public object Mensaje
        {
            get { return _mensaje; }
            set
            {
                _mensaje = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True mientras el view model trabaja (entre InitOcupado y FinishOcupado); las vistas lo
        /// enlazan para mostrar el indicador de actividad.
        /// </summary>
        public bool Busy
        {
            get { return _busy; }
            set
            {
                _busy = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Has no field and is recomputed on each read, which is why the insert and update setters
        /// raise its name.
        /// </summary>
        public bool PermisoGuardar => PermisoInsertar || PermisoActualizar;

        public ViewModelBase()
        {
            _navigationService = Locator.Instance.Resolve<INavigationService>();
            _dialogService = Locator.Instance.Resolve<IDialogService>();

            // CreateCommands is virtual and called from this constructor, so overrides run before
            // a derived constructor's body; they can use the services resolved above but not state
            // set in that body.
            CreateCommands();
        }

        protected virtual void CreateCommands()
        {
        }

        public virtual Task InitAsync(object navigationData)
        {
            return Task.FromResult(true);
        }

        public virtual Task InitAsync(object navigationData, object parameter)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Like the other overloads it completes at once; only the overloads taking mensaje also
        /// store it in Mensaje.
        /// </summary>
        public virtual Task InitAsync(object navigationData, object parameter, string mensaje)
        {
            Mensaje = mensaje;

            return Task.FromResult(true);
        }

        public virtual Task InitAsync(object navigationData, string mensaje)
        {
            Mensaje = mensaje;
            return Task.FromResult(true);
        }

        /// <summary>
        /// The navigation data is ignored; this only forwards to the parameterless hook that
        /// subclasses override.
        /// </summary>
        public void OnAppearing(object navigationData)
        {
            OnAppearing();
        }

        public virtual void OnAppearing()
        {

        }

        public virtual void OnDisappearing()
        {

        }

        /// <summary>
        /// With CallerMemberName, a call from a setter with no argument passes that property's
        /// name; other names such as "PermisoGuardar" or "Items" are passed explicitly.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Sets Busy before showing the splash; every caller in these files pairs it with
        /// FinishOcupado in a finally block, so the splash is hidden even when the work fails.
        /// </summary>
        protected void InitOcupado()
        {
            Busy = true;
            _dialogService.ShowSplash();
        }

        /// <summary>
        /// Same as above but gives the splash a text; LoadMessage and CargandoMessage reach the
        /// dialog service this way.
        /// </summary>
        protected void InitOcupado(string message)
        {
            Busy = true;
            _dialogService.ShowSplash(message);
        }

        /// <summary>
        /// Undoes both steps of InitOcupado, clearing Busy and hiding the splash.
        /// </summary>
        protected void FinishOcupado()
        {
            Busy = false;
            _dialogService.HideSplash();
        }

        public virtual void Dispose()
        {

        }
    }
}

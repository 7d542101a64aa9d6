using Rendara.StandardEntitiesBase;
using Rendara.XamarinViewModels;
using Rendara.XamarinViewModelsBase;
using RegistroSesion.Helpers;
using RegistroSesion.Models;
using RegistroSesion.Models.ViewEntities;
using RegistroSesion.Resources;
using RegistroSesion.Services.WebService;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace RegistroSesion.ViewModels.ControlPresencia
{
    /// <summary>
    /// Lista de las sesiones del usuario agrupadas por día, con la duración total de cada día. Una
    /// fila abre su sesión; añadir abre una nueva.
    /// </summary>
    public class ListaControlPresenciaViewModel : ViewModelLightList<UsuariosSesionesViewEntity, ControlPresenciaViewModel>
    {
        #region Servicios
        private readonly IWebService _webService;
        #endregion

        #region Propiedades
        /// <summary>
        /// Sesiones tal como llegan del servidor, para agrupar las filas por el día de su inicio.
        /// </summary>
        private List<UsuariosSesiones> _sesiones = new List<UsuariosSesiones>();
        private ObservableCollection<GroupViewEntity<UsuariosSesionesViewEntity>> _groupItems;
        private bool _isRefreshing;

        protected override string CargandoMessage => AppResource.Cargando;

        public ObservableCollection<GroupViewEntity<UsuariosSesionesViewEntity>> GroupItems
        {
            get { return _groupItems; }
            set
            {
                _groupItems = value;
                OnPropertyChanged();
            }
        }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged();
            }
        }

        public bool RefreshEnabled => true;

        public bool IsAddButtonVisible => true;

        public ICommand Refresh { get; set; }
        #endregion

        #region Constructor
        public ListaControlPresenciaViewModel() : base()
        {
            _webService = Locator.Instance.Resolve<IWebService>();

            // Cada vez que cambian las filas (carga o búsqueda) se rehacen los grupos por día.
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Items))
                    GroupItems = Agrupar(Items);
            };

            // La sesión abierta desde la lista avisa con SAVED_ITEM (su Mensaje) al guardarse o
            // borrarse, y la lista se recarga.
            MessagingCenter.Subscribe<IViewModelBase, IEntidadDominioBaseConId>(this, MessageNames.SAVED_ITEM, async (s, e) => await Recargar());
        }

        protected override void CreateCommands()
        {
            base.CreateCommands();

            Refresh = new Command(async () =>
            {
                try
                {
                    IsRefreshing = true;
                    await Recargar();
                }
                finally
                {
                    IsRefreshing = false;
                }
            });
        }
        #endregion

        #region Métodos
        /// <summary>
        /// InitAsync vuelve a cargar las filas y su copia para la búsqueda.
        /// </summary>
        private Task Recargar()
        {
            return InitAsync(null);
        }

        protected override async Task LoadItems()
        {
            _sesiones = await _webService.GetUsuariosSesiones(GlobalValues.CODIGOAPLICACION) ?? new List<UsuariosSesiones>();

            Items = new ObservableCollection<UsuariosSesionesViewEntity>(_sesiones
                .OrderByDescending(o => o.Inicio)
                .Select(o => new UsuariosSesionesViewEntity
                {
                    Id = o.Id,
                    Inicio = o.Inicio.ToString(),
                    // Una sesión abierta muestra el fin vacío, que el conversor de color marca.
                    Fin = o.Fin?.ToString() ?? string.Empty,
                    Duracion = o.Fin.HasValue ? (long)(o.Fin.Value - o.Inicio).TotalMinutes : (long?)null
                }));
        }

        protected override List<UsuariosSesionesViewEntity> SearchItems(List<UsuariosSesionesViewEntity> itemsToSearch)
        {
            if (string.IsNullOrEmpty(SearchText))
                return itemsToSearch;

            return itemsToSearch.Where(o => o.DisplayValue.ToLower().Contains(SearchText.ToLower())).ToList();
        }

        /// <summary>
        /// Un grupo por día de inicio, el más reciente primero; Duracion es el total del día en
        /// horas y minutos.
        /// </summary>
        private ObservableCollection<GroupViewEntity<UsuariosSesionesViewEntity>> Agrupar(IEnumerable<UsuariosSesionesViewEntity> items)
        {
            var grupos = items
                .GroupBy(o => _sesiones.First(s => s.Id == o.Id).Inicio.Date)
                .Select(g =>
                {
                    var total = TimeSpan.FromMinutes(g.Sum(o => o.Duracion ?? 0));
                    return new GroupViewEntity<UsuariosSesionesViewEntity>(g.Key.ToShortDateString(),
                        $"{(int)total.TotalHours}:{total.Minutes.ToString().PadLeft(2, '0')}", g);
                });

            return new ObservableCollection<GroupViewEntity<UsuariosSesionesViewEntity>>(grupos);
        }

        protected override async void NavigateToSelectedItem()
        {
            try
            {
                InitOcupado(CargandoMessage);
                await _navigationService.NavigateToItemAsync<ControlPresenciaViewModel>(SelectedItem.Id, null, MessageNames.SAVED_ITEM, true, false);
            }
            catch (Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(typeof(ListaControlPresenciaViewModel).ToString(), nameof(NavigateToSelectedItem), ex);
            }
            finally
            {
                FinishOcupado();
            }
        }

        /// <summary>
        /// Sin permiso de registro en la aplicación no se abre una sesión nueva.
        /// </summary>
        protected override async void AddItem(object obj)
        {
            if (!GlobalValues.PermisoRegistroAplicacion)
            {
                await _dialogService.ShowAlertAsync(AppResource.AlertaNuevoRegistroSinPermiso, AppResource.Alerta, AppResource.Aceptar);
                return;
            }

            try
            {
                InitOcupado(CargandoMessage);
                await _navigationService.NavigateToAsync<ControlPresenciaViewModel>(null, null, MessageNames.SAVED_ITEM);
            }
            catch (Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(typeof(ListaControlPresenciaViewModel).ToString(), nameof(AddItem), ex);
            }
            finally
            {
                FinishOcupado();
            }
        }
        #endregion
    }
}

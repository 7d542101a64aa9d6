/*
 * Base view model for a list of SQLite-backed entities. It loads rows through ISqliteService,
 * optionally filtered by an expression and then sorted in memory, and after each load it refreshes
 * six permission flags from IPermissionSqliteService. Opening a row or creating a new one
 * navigates to the detail view model VM with a fresh GUID key. It then subscribes on
 * MessagingCenter under that key, so the detail's reply triggers another LoadItems. Only the key
 * of the screen opened last is kept in _mensajeCapturado, which Dispose uses to drop the remaining
 * subscription, while ProcessSelectedItem sends the selected row back under this list's own
 * Mensaje key and navigates back.
 */
using Rendara.StandardEntitiesBase;
using Rendara.XamarinLogBase;
using Rendara.XamarinPermissionServiceBase;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinSqliteBase.Model;
using Rendara.XamarinViewModels;
using Rendara.XamarinViewModelsBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Rendara.XamarinViewModelsExtendido
{
    /// <summary>
    /// Subclasses supply NombreDialogoPermisos and IdGrupoPermisoQuatera. T needs a parameterless
    /// constructor so CreateNewItem can build blank rows, and VM is the view model opened for a
    /// single row.
    /// </summary>
    public abstract class ViewModelLightListSqlite<T, VM> : ViewModelLightList<T, VM>
                    where T : SqliteBaseItem, ISearcherEntidad, new()
                    where VM : class, IViewModelCrud
    {
        public ViewModelLightListSqlite() : base()
        {
            // Services are resolved once per instance and set to null by Dispose, so they must not
            // be used after disposal.
            SqliteService = Locator.Instance.Resolve<ISqliteService>();
            LogService = Locator.Instance.Resolve<ILogManager>();
            PermissionService = Locator.Instance.Resolve<IPermissionSqliteService>();
        }

        #region Variables de Clase

        Expression<Func<T, bool>> _filterLoadItems;

        /// <summary>
        /// Key selector applied in memory after the query; when null, rows keep the order the
        /// service returned.
        /// </summary>
        Func<T, object> _orderLoadItems;

        bool _orderAsc = true;

        // The key of the detail screen opened last, whose reply is still awaited.
        string _mensajeCapturado;

        #endregion

        #region Servicios

        protected ISqliteService SqliteService;

        protected ILogManager LogService;

        protected IPermissionSqliteService PermissionService;

        #endregion

        #region Propiedades

        protected virtual string LoadMessage { get => string.Empty; }

        protected virtual Expression<Func<T, bool>> FilterLoadItems
        {
            get => _filterLoadItems;
            set
            {
                _filterLoadItems = value;
                OnPropertyChanged(nameof(FilterLoadItems));
            }
        }

        protected virtual Func<T, object> OrderLoadItems
        {
            get => _orderLoadItems;
            set
            {
                _orderLoadItems = value;
                OnPropertyChanged(nameof(OrderLoadItems));
            }
        }

        /// <summary>
        /// Chooses between OrderBy and OrderByDescending in LoadItems; a change only shows on the
        /// next load.
        /// </summary>
        public virtual bool OrderAsc { get => _orderAsc; set { _orderAsc = value; OnPropertyChanged(nameof(OrderAsc)); } }

        protected abstract string NombreDialogoPermisos { get; }

        protected abstract int? IdGrupoPermisoQuatera { get; }

        /// <summary>
        /// In LoadItems this value is also forwarded as the second argument of
        /// GetItemsWithChildrenAsync, which is therefore only ever called with true.
        /// </summary>
        protected virtual bool LoadItemsWithChildren { get => true; }

        #endregion

        # region Commands

        public ICommand AddLinea { get; set; }

        protected override void CreateCommands()
        {
            base.CreateCommands();

            AddLinea = new Command(AddLineaExecute);
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Same flow as AddItem, but it shows no loading message and clears SelectedItem once
        /// navigation returns. It does nothing when PermisoInsertar is false, and because it is
        /// async void, exceptions are caught and logged here instead of propagating.
        /// </summary>
        protected virtual async void AddLineaExecute()
        {
            if (PermisoInsertar)
            {
                InitOcupado();

                try
                {
                    T item = this.CreateNewItem();

                    string mensaje = CrearMensaje();
                    await NavigateToViewModel(item, mensaje);
                    SelectedItem = default;

                    CapturarMensaje(mensaje);
                }
                catch (Exception ex)
                {
                    LogService.WriteLogErr(typeof(ViewModelLightListSqlite<T, VM>).ToString(), "AddLineaExecute", ex);
                }
                finally
                {
                    FinishOcupado();
                }
            }
        }

        /// <summary>
        /// Opens the detail by Id rather than by entity, so VM receives only the key; it does
        /// nothing without PermisoAcceso.
        /// </summary>
        protected override async void NavigateToSelectedItem()
        {
            if (PermisoAcceso)
            {
                InitOcupado(CargandoMessage);

                try
                {
                    string mensaje = CrearMensaje();
                    await NavigateToViewModel(SelectedItem.Id, mensaje);

                    CapturarMensaje(mensaje);
                }
                catch (Exception ex)
                {
                    LogService.WriteLogErr(typeof(ViewModelLightListSqlite<T, VM>).ToString(), "NavigateToSelectedItem", ex);
                }
                finally
                {
                    FinishOcupado();
                }
            }
        }

        /// <summary>
        /// Overridable hook; the new, unsaved entity itself is handed to VM along with the reply
        /// key.
        /// </summary>
        protected virtual async Task NavigateToViewModel(T item, string mensaje)
        {
            await _navigationService.NavigateToAsync<VM>(item, null, mensaje, true, false);
        }

        protected virtual async Task NavigateToViewModel(int id, string mensaje)
        {
            await _navigationService.NavigateToItemAsync<VM>(id, null, mensaje, true, false);
        }

        protected void CapturarMensaje(string mensaje)
        {
            // Unsubscribing the previous key first keeps a single handler, for the screen opened
            // last, even when an earlier screen went back without replying.
            MessagingCenter.Unsubscribe<IViewModelBase, IEntidadDominioBaseConId>(this, _mensajeCapturado ?? mensaje);
            _mensajeCapturado = mensaje;
            // The handler unsubscribes itself before reloading, so one reply reloads the list
            // once. For example, if row A is opened and then row B, A's key is unsubscribed when
            // B's is subscribed, so a late reply under A's key no longer reloads.
            MessagingCenter.Subscribe<IViewModelBase, IEntidadDominioBaseConId>(this, mensaje,
                async (cvm, itemDevuelto) =>
                {
                    MessagingCenter.Unsubscribe<IViewModelBase, IEntidadDominioBaseConId>(this, mensaje);
                    await LoadItems();
                });
        }

        protected virtual string CrearMensaje()
        {
            // A new GUID per navigation gives each detail screen its own reply key.
            return Guid.NewGuid().ToString();
        }

        protected override async Task LoadItems()
        {
            try
            {
                List<T> itemsSqlite;

                //Hacemos la carga donde viene todo
                if (LoadItemsWithChildren)
                {
                    // FilterLoadItems is passed to the service as is, in both branches.
                    itemsSqlite = await SqliteService.GetItemsWithChildrenAsync(FilterLoadItems, LoadItemsWithChildren);
                }
                else
                {
                    itemsSqlite = await SqliteService.GetItemsAsync(FilterLoadItems);
                }

                // A null result yields an empty collection, so Items is never left null after a
                // successful load.
                if (itemsSqlite != null)
                {
                    if (OrderLoadItems != null)
                    {
                        if (OrderAsc)
                        {
                            Items = new System.Collections.ObjectModel.ObservableCollection<T>(itemsSqlite.OrderBy(OrderLoadItems));
                        }
                        else
                        {
                            Items = new System.Collections.ObjectModel.ObservableCollection<T>(itemsSqlite.OrderByDescending(OrderLoadItems));
                        }
                    }
                    else
                    {
                        Items = new System.Collections.ObjectModel.ObservableCollection<T>(itemsSqlite);
                    }
                }
                else
                {
                    Items = new System.Collections.ObjectModel.ObservableCollection<T>();
                }

                // Permissions are refreshed after every load, including reloads triggered by a
                // detail's reply.
                await ObtenerPermisos();
            }
            catch (Exception ex)
            {
                // On failure Items keeps its previous value, and ObtenerPermisos is skipped if the
                // exception came before it.
                LogService.WriteLogErr(typeof(ViewModelLightListSqlite<T, VM>).ToString(), "LoadItems", ex);
            }
        }

        protected override List<T> SearchItems(List<T> itemsToSearch)
        {
            // Case-insensitive substring match, done by lowering both DisplayValue and SearchText;
            // for example, the search "ana" matches "Banana".
            return itemsToSearch.Where(o => o.DisplayValue.ToLower().Contains(SearchText.ToLower())).ToList();
        }

        /// <summary>
        /// Command-bound entry point; unlike AddLineaExecute it shows CargandoMessage and leaves
        /// SelectedItem untouched.
        /// </summary>
        protected override async void AddItem(object obj)
        {
            if (PermisoInsertar)
            {
                InitOcupado(CargandoMessage);

                try
                {
                    string mensaje = CrearMensaje();
                    await NavigateToViewModel(CreateNewItem(), mensaje);

                    CapturarMensaje(mensaje);
                }
                catch (Exception ex)
                {
                    LogService.WriteLogErr(typeof(ViewModelLightListSqlite<T, VM>).ToString(), "AddItem", ex);
                }
                finally
                {
                    FinishOcupado();
                }
            }
        }

        /// <summary>
        /// Overridable so subclasses can prefill new rows before they reach VM.
        /// </summary>
        protected virtual T CreateNewItem()
        {
            return new T();
        }

        /// <summary>
        /// With no dialog name, all six permissions are granted. Otherwise they come from the group
        /// returned for IdGrupoPermisoQuatera.
        /// </summary>
        public async Task ObtenerPermisos()
        {
            //Obtenemos los permisos de la lista
            if (!string.IsNullOrEmpty(NombreDialogoPermisos))
            {
                // A null IdGrupoPermisoQuatera is passed as 0.
                Grupo grupoObtenido = await PermissionService.GetGrupoFromIdQuatera(IdGrupoPermisoQuatera.GetValueOrDefault());

                // The group is set on the shared service before the six Permisos calls that
                // follow, which are all asked about NombreDialogoPermisos.
                PermissionService.SetGrupo(grupoObtenido);

                PermisoAcceso = PermissionService.PermisosAcceso(NombreDialogoPermisos);
                PermisoInsertar = PermissionService.PermisosInsertar(NombreDialogoPermisos);
                PermisoActualizar = PermissionService.PermisosActualizar(NombreDialogoPermisos);
                PermisoEliminar = PermissionService.PermisosEliminar(NombreDialogoPermisos);
                PermisoImprimir = PermissionService.PermisosImprimir(NombreDialogoPermisos);
                PermisoExportar = PermissionService.PermisosExportar(NombreDialogoPermisos);
            }
            else
            {
                PermisoAcceso = true;
                PermisoInsertar = true;
                PermisoActualizar = true;
                PermisoEliminar = true;
                PermisoImprimir = true;
                PermisoExportar = true;
            }
        }

        /// <summary>
        /// Drops the last reply subscription, if one was ever made, and then clears the service
        /// references.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (_mensajeCapturado != null)
            {
                MessagingCenter.Unsubscribe<IViewModelBase, IEntidadDominioBaseConId>(this, _mensajeCapturado);
            }

            SqliteService = null;
            LogService = null;
            PermissionService = null;
        }

        #endregion

        protected override void ProcessSelectedItem()
        {
            // Reply path for when this list was itself opened with a key in Mensaje: the selected
            // row is sent under that key, matching the subscription pattern in CapturarMensaje.
            // The back navigation that follows is started without being awaited.
            MessagingCenter.Send<IViewModelBase, IEntidadDominioBaseConId>(this, this.Mensaje as string, SelectedItem);

            _navigationService.NavigateBackAsync();
        }
    }
}

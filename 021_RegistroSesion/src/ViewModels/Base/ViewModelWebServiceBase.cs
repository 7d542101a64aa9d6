using Rendara.StandardEntitiesBase;
using Rendara.XamarinLogBase;
using Rendara.XamarinPermissionServiceBase;
using Rendara.XamarinSqliteBase.Model;
using Rendara.XamarinViewModels;
using Rendara.XamarinViewModelsBase;
using RegistroSesion.Helpers;
using RegistroSesion.Helpers.Permission;
using RegistroSesion.Services.WebService;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RegistroSesion.ViewModels.Base
{
    /// <summary>
    /// Formulario de edición contra el servicio web, gemelo de ViewModelCrudSqlite: guardar y
    /// borrar quedan sujetos a los permisos del diálogo NombreDialogoPermisos y se avisa al
    /// llamante con el mensaje recibido en Mensaje.
    /// </summary>
    public abstract class ViewModelWebServiceBase<T> : ViewModelCrud<T> where T : SqliteBaseItem, ISearcherEntidad, new()
    {
        protected IWebService WebService;

        protected ILogManager LogService;

        protected abstract string NombreDialogoPermisos { get; }
        protected abstract int? IdGrupoPermisoQuatera { get; }

        public ViewModelWebServiceBase() : base()
        {
            WebService = Locator.Instance.Resolve<IWebService>();
            LogService = Locator.Instance.Resolve<ILogManager>();
        }

        public override async Task ProcessData()
        {
            await base.ProcessData();
            await ObtenerPermisos();
        }

        protected async override void Save(object obj)
        {
            try
            {
                if (PermisoGuardar)
                {
                    await PreSaveEntity();

                    if (await SaveValidation())
                    {
                        if (await SaveEntity())
                        {
                            string m = Mensaje as string;
                            if (m != null) SendSaveMessage(m);
                            await _navigationService.NavigateBackAsync();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogService.WriteLogErr(typeof(ViewModelWebServiceBase<T>).ToString(), "Save", ex);
            }
        }

        protected virtual void SendSaveMessage(string mensaje)
        {
            MessagingCenter.Send<IViewModelBase, IEntidadDominioBaseConId>(this, mensaje, Entity);
        }

        protected override async void Remove(object obj)
        {
            try
            {
                if (PermisoEliminar)
                {
                    await PreRemoveEntity();
                    if (await RemoveValidation())
                    {
                        if (await RemoveEntity())
                        {
                            string m = Mensaje as string;
                            if (m != null) SendRemoveMessage(m);
                            await _navigationService.NavigateBackAsync();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogService.WriteLogErr(typeof(ViewModelWebServiceBase<T>).ToString(), "Remove", ex);
            }
        }

        protected virtual void SendRemoveMessage(string mensaje)
        {
            MessagingCenter.Send<IViewModelBase, IEntidadDominioBaseConId>(this, mensaje, null);
        }

        /// <summary>
        /// Sin nombre de diálogo se conceden todos los permisos. Con él, los del grupo
        /// IdGrupoPermisoQuatera se piden al servidor (como en el login) y se comprueban con
        /// PermissionHelper; sin grupo se usan los ya cargados en GlobalValues.GrupoPermisos.
        /// </summary>
        private async Task ObtenerPermisos()
        {
            if (!string.IsNullOrEmpty(NombreDialogoPermisos))
            {
                if (IdGrupoPermisoQuatera.HasValue)
                    GlobalValues.GrupoPermisos = await WebService.GetPermisosDialogo(IdGrupoPermisoQuatera.Value, NombreDialogoPermisos);

                var permisos = new PermissionHelper(NombreDialogoPermisos);
                PermisoAcceso = permisos.HasPermission(TipoPermiso.Acceso);
                PermisoInsertar = permisos.HasPermission(TipoPermiso.Insertar);
                PermisoActualizar = permisos.HasPermission(TipoPermiso.Actualizar);
                PermisoEliminar = permisos.HasPermission(TipoPermiso.Eliminar);
                PermisoImprimir = permisos.HasPermission(TipoPermiso.Imprimir);
                PermisoExportar = permisos.HasPermission(TipoPermiso.Exportar);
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

        protected virtual async Task PreSaveEntity()
        {

        }

        protected virtual async Task PreRemoveEntity()
        {

        }

        protected virtual Task<bool> SaveValidation()
        {
            return Task.FromResult(true);
        }

        protected virtual Task<bool> RemoveValidation()
        {
            return Task.FromResult(true);
        }
    }
}

using Rendara.StandardEntitiesBase;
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
    /// Formulario de edición contra el servicio web, gemelo de ViewModelCrudSqlite: guardar queda
    /// sujeto a los permisos del diálogo NombreDialogoPermisos (borrar, a los de quien lo llama) y
    /// se avisa al llamante con el mensaje recibido en Mensaje.
    /// </summary>
    public abstract class ViewModelWebServiceBase<T> : ViewModelCrud<T> where T : SqliteBaseItem, ISearcherEntidad, new()
    {
        protected IWebService WebService;

        protected abstract string NombreDialogoPermisos { get; }
        protected virtual int? IdGrupoPermisoQuatera => null;

        public ViewModelWebServiceBase() : base()
        {
            WebService = Locator.Instance.Resolve<IWebService>();
        }

        public override async Task ProcessData()
        {
            await base.ProcessData();
            ObtenerPermisos();
        }

        protected async override void Save(object obj)
        {
            try
            {
                if (PermisoGuardar && await SaveValidation() && await SaveEntity())
                {
                    if (Mensaje is string m)
                        MessagingCenter.Send<IViewModelBase, IEntidadDominioBaseConId>(this, m, Entity);
                    await _navigationService.NavigateBackAsync();
                }
            }
            catch (Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(typeof(ViewModelWebServiceBase<T>).ToString(), "Save", ex);
            }
        }

        protected override async void Remove(object obj)
        {
            try
            {
                if (await RemoveValidation() && await RemoveEntity())
                {
                    if (Mensaje is string m)
                        MessagingCenter.Send<IViewModelBase, IEntidadDominioBaseConId>(this, m, null);
                    await _navigationService.NavigateBackAsync();
                }
            }
            catch (Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(typeof(ViewModelWebServiceBase<T>).ToString(), "Remove", ex);
            }
        }

        /// <summary>
        /// Sin nombre de diálogo se conceden todos los permisos; con él se comprueban con
        /// PermissionHelper los del grupo cargado en el login (GlobalValues.GrupoPermisos).
        /// </summary>
        private void ObtenerPermisos()
        {
            var permisos = new PermissionHelper(NombreDialogoPermisos);
            bool todos = string.IsNullOrEmpty(NombreDialogoPermisos);
            PermisoInsertar = todos || permisos.HasPermission(TipoPermiso.Insertar);
            PermisoActualizar = todos || permisos.HasPermission(TipoPermiso.Actualizar);
            PermisoEliminar = todos || permisos.HasPermission(TipoPermiso.Eliminar);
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

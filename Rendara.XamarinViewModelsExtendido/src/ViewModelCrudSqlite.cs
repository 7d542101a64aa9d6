/*
 * Edits one SQLite entity of type T, including its child rows, behind per-dialog permissions.
 * After the base ProcessData, the permission flags are read from the permission service, or all
 * set to true when no dialog name is given. Save and Remove each run a hook, then a validation,
 * then the database call; only on success do they send a message on the key in Mensaje and
 * navigate back. The message types match BuscadorBaseViewModel.CapturarMensaje, so a list opened
 * through AddLinea reloads when this form saves or deletes. Failures are logged and not rethrown.
 */
using Rendara.XamarinPermissionServiceBase;
using Rendara.XamarinSqliteBase;
using Rendara.XamarinSqliteBase.Model;
using Rendara.XamarinViewModels;
using System.Threading.Tasks;
using Rendara.UtilsBase;
using Rendara.XamarinViewModelsBase;
using Rendara.XamarinLogBase;
using System.Collections.Generic;
using Xamarin.Forms;
using Rendara.StandardEntitiesBase;
using System;

namespace Rendara.XamarinViewModelsExtendido
{
    public abstract class ViewModelCrudSqlite<T> : ViewModelCrud<T> where T : SqliteBaseItem, ISearcherEntidad, new()
    {
        protected ISqliteService SqliteService;

        protected ILogManager LogService;

        protected IUtilsService UtilsService;
        protected IPermissionSqliteService PermissionService;
        /// <summary>
        /// A null or empty name grants every permission; otherwise it is the dialog name used for
        /// each permission lookup.
        /// </summary>
        protected abstract string NombreDialogoPermisos { get; }
        /// <summary>
        /// When null, GetValueOrDefault passes 0 as the group id.
        /// </summary>
        protected abstract int? IdGrupoPermisoQuatera { get; }

        public ViewModelCrudSqlite() : base()
        {
            SqliteService = Locator.Instance.Resolve<ISqliteService>();
            LogService = Locator.Instance.Resolve<ILogManager>();
            UtilsService = Locator.Instance.Resolve<IUtilsService>();
            PermissionService = Locator.Instance.Resolve<IPermissionSqliteService>();
        }

        public override async Task ProcessData()
        {
            await base.ProcessData();
            // Runs after the base processing so the permission flags are set last.
            await ObtenerPermisos();
        }

        public override async Task LoadEntity(int id)
        {
            await base.LoadEntity(id);

            try
            {

                // Replaces whatever the base LoadEntity set with the stored row and its children;
                // if the read throws, the error is logged and SetDefaultValues runs.
                Entity = await SqliteService.GetItemWithChildrenAsync<T>(id, false);
            }
            catch (Exception ex)
            {
                LogService.WriteLogErr(typeof(ViewModelCrudSqlite<T>).ToString(), "LoadEntity", ex);

                await SetDefaultValues();
            }
        }

        /// <summary>
        /// If permission, validation or the save fails, the method stops without a message; it is
        /// async void, so callers cannot observe the outcome.
        /// </summary>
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
                            // A key that is not a string is skipped, but navigation back still
                            // happens.
                            if(Mensaje != null)
                            {
                                string m = (Mensaje as string);
                                if (m != null) SendSaveMessage(m);
                            }
                            await _navigationService.NavigateBackAsync();
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                LogService.WriteLogErr(typeof(ViewModelCrudSqlite<T>).ToString(), "Save", ex);

            }


        }

        protected virtual void SendSaveMessage(string mensaje)
        {
            // The IViewModelBase sender type and IEntidadDominioBaseConId argument type must match
            // the subscriber's, or the list never receives the reply.
            MessagingCenter.Send<IViewModelBase, IEntidadDominioBaseConId>(this, mensaje, Entity);
        }

        protected override async Task<bool> SaveEntity()
        {

            int resul = await SqliteService.SaveItemWithChildrenAsync<T>(Entity, true);

            // Any non-zero result counts as success; for example, 0 makes Save skip both the
            // message and the navigation.
            return resul != 0;
        }

        protected override async void Remove(object obj)
        {
            try
            {
                // Same pipeline as Save, gated by the delete permission.
                if (PermisoEliminar)
                {
                    await PreRemoveEntity();
                    if (await RemoveValidation())
                    {
                        if (await RemoveEntity())
                        {
                            if(Mensaje != null)
                            {
                                string m = (Mensaje as string);
                                if (m != null) SendRemoveMessage(m);
                            }                            
                            await _navigationService.NavigateBackAsync();
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                LogService.WriteLogErr(typeof(ViewModelCrudSqlite<T>).ToString(), "Remove", ex);
            }
        }

        protected virtual void SendRemoveMessage(string mensaje)
        {
            // Sends null because the entity no longer exists; the list reloads either way.
            MessagingCenter.Send<IViewModelBase, IEntidadDominioBaseConId>(this, mensaje, null);
        }

        protected override async Task<bool> RemoveEntity()
        {
            await SqliteService.DeleteItemAsync<T>(Entity);

            // The delete result is not checked, so reaching this line always lets Remove send its
            // message and navigate.
            return true;

        }
        private async Task ObtenerPermisos()
        {
            if (!string.IsNullOrEmpty(NombreDialogoPermisos))
            {

                var grupo = await PermissionService.GetGrupoFromIdQuatera(IdGrupoPermisoQuatera.GetValueOrDefault());
                // The group must be set before the per-dialog lookups, which read permissions for
                // that group.
                PermissionService.SetGrupo(grupo);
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

        public override void Dispose()
        {
            // Base cleanup runs first, then the service references are dropped.
            base.Dispose(); 
            SqliteService = null;
            LogService = null;
            UtilsService = null;
            PermissionService = null;

        }

        /// <summary>
        /// Runs before SaveValidation, so it can prepare the entity that the validation then
        /// checks.
        /// </summary>
        protected virtual async Task PreSaveEntity()
        {

        }

        protected virtual async Task PreRemoveEntity()
        {

        }

        /// <summary>
        /// Defaults to true; overriding it to return false stops Save before anything is written.
        /// </summary>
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

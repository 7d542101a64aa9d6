/*
 * Photo viewer opened from a session task. It shows the file whose path arrives as navigation
 * data. Each of its two commands reports its outcome over MessagingCenter and then pops the page.
 * Because the sender type is part of the message key, the session screen subscribes with
 * ContenedorImagenViewModel as the sender.
 */
using Rendara.XamarinViewModels;
using RegistroSesion.Helpers;
using RegistroSesion.Models.AuxModels;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace RegistroSesion.ViewModels.ContenedorImagen
{
    /// <summary>
    /// Visor de la foto de una tarea: la muestra, permite volver a tomarla (TAKE_IMAGE) o borrarla
    /// (IMAGE_DELETED); la pantalla de la sesión aplica ambos mensajes.
    /// </summary>
    public class ContenedorImagenViewModel : ViewModelBase
    {
        #region Propiedades
        ImageSource _image;
        public ImageSource Image
        {
            get { return _image; }
            set
            {
                _image = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Comandos
        public ICommand TakePhoto { get; set; }
        public ICommand DeletePhoto { get; set; }

        protected override void CreateCommands()
        {
            base.CreateCommands();

            // Each command wraps an async method that catches and logs its own exceptions, because
            // nothing can catch what escapes the async lambda.
            TakePhoto = new Command(async () => await TakePhotoExecute());
            DeletePhoto = new Command(async () => await DeletePhotoExecute());
        }
        #endregion

        #region LifeCycle
        /// <summary>
        /// Recibe la ruta de la foto a mostrar.
        /// </summary>
        public override async Task InitAsync(object navigationData)
        {
            await base.InitAsync(navigationData);
            // navigationData is expected to be the file path string; the session screen passes the
            // task's RutaImagen.
            Image = ImageSource.FromFile(navigationData as string);
        }
        #endregion

        #region Métodos privados
        private async Task TakePhotoExecute()
        {
            try
            {
                ImageModel imagen = await CameraControl.TakeImageAsync();
                // Cancelada o sin cámara: se mantiene la foto actual.
                if (imagen == null)
                    return;

                // The session screen replaces the task's photo with imagen.Path and marks that
                // path pending upload.
                MessagingCenter.Send(this, MessageNames.TAKE_IMAGE, imagen);
                await _navigationService.NavigateBackAsync();
            }
            catch (Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(typeof(ContenedorImagenViewModel).ToString(), nameof(TakePhotoExecute), ex);
            }
        }

        private async Task DeletePhotoExecute()
        {
            try
            {
                // No payload: the receiver clears the task's photo path and drops the old path
                // from the pending uploads.
                MessagingCenter.Send(this, MessageNames.IMAGE_DELETED);
                await _navigationService.NavigateBackAsync();
            }
            catch (Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(typeof(ContenedorImagenViewModel).ToString(), nameof(DeletePhotoExecute), ex);
            }
        }
        #endregion
    }
}

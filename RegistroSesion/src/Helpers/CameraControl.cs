/*
 * Takes one photo with the rear camera through the media plugin and returns its bytes and file
 * path. It returns null when the camera or photo capture is unavailable or no file comes back. Any
 * exception is logged through the shared log manager and also yields null, so callers only need a
 * null check.
 */
using RegistroSesion.Models.AuxModels;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace RegistroSesion.Helpers
{
    public static class CameraControl
    {
        public static  async Task<ImageModel> TakeImageAsync()
        {
            ImageModel image = null;

            try
            {
                await CrossMedia.Current.Initialize();

                if (CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported)
                {
                    // Each photo gets a new GUID-based .png name under the RegistroSesiones
                    // directory, so repeated shots never collide, and it is not saved to the
                    // album. Quality 25 and the custom size keep the file small.
                    using var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()
                    {
                        Directory = "RegistroSesiones",
                        Name = string.Format("{0}.png", Guid.NewGuid()),
                        SaveToAlbum = false,
                        CompressionQuality = 25,
                        PhotoSize = PhotoSize.Custom,
                        CustomPhotoSize = 100,
                        DefaultCamera = CameraDevice.Rear
                    });

                    // The plugin returns null here when the user cancels the capture, and image
                    // then stays null.
                    if (file != null)
                    {
                        using MemoryStream memoryStream = new MemoryStream();

                        using Stream rotada = file.GetStreamWithImageRotatedForExternalStorage();
                        // The rotated stream is copied rather than the raw file, so the stored
                        // bytes follow the orientation the photo was taken in.
                        rotada.CopyTo(memoryStream);

                        image = new ImageModel
                        {
                            Image = memoryStream.ToArray(),
                            Path = file.Path
                        };
                    }
                }
            }
            catch (Exception e)
            {
                GlobalValues.LOG.WriteLogErr(typeof(CameraControl).ToString(), "TakeImageAsync", e);
            }

            return image;
            
        }
    }
}

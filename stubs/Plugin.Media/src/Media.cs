// Stand-in for Xam.Plugin.Media (not served here): the device's camera. TakePhotoAsync saves the
// photo (a small grey PNG, what this host's camera sees) to a file in the app's data folder
// (MediaImplementation.Folder) and hands it back with its stream.
using Plugin.Media.Abstractions;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        static readonly Lazy<IMedia> _implementation = new Lazy<IMedia>(() => new MediaImplementation());

        public static IMedia Current => _implementation.Value;
    }

    public class MediaImplementation : IMedia
    {
        /// <summary>
        /// An 8x8 grey PNG, the photo of the default camera.
        /// </summary>
        static readonly byte[] DefaultPhoto =
        {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
            0x00, 0x00, 0x00, 0x08, 0x00, 0x00, 0x00, 0x08, 0x08, 0x02, 0x00, 0x00, 0x00, 0x4B, 0x6D, 0x29,
            0xDC, 0x00, 0x00, 0x00, 0x0F, 0x49, 0x44, 0x41, 0x54, 0x78, 0xDA, 0x63, 0x38, 0x83, 0x03, 0x30,
            0x0C, 0x2D, 0x09, 0x00, 0xC8, 0x3D, 0x99, 0x01, 0x9D, 0x69, 0xAE, 0x76, 0x00, 0x00, 0x00, 0x00,
            0x49, 0x45, 0x4E, 0x44, 0xAE, 0x42, 0x60, 0x82
        };

        /// <summary>
        /// The app's data folder unless set (the personal folder, as on the phone).
        /// </summary>
        public static string Folder { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        public bool IsCameraAvailable => true;

        public bool IsTakePhotoSupported => true;

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Task.Run(() =>
            {
                string folder = Path.Combine(Folder, options.Directory);
                Directory.CreateDirectory(folder);
                string path = Path.Combine(folder, options.Name);
                File.WriteAllBytes(path, DefaultPhoto);
                return new MediaFile(path);
            });
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        Task<bool> Initialize();

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }

    public enum PhotoSize
    {
        Custom
    }

    public enum CameraDevice
    {
        Rear
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }

        public string Name { get; set; }

        public bool SaveToAlbum { get; set; }

        public int CompressionQuality { get; set; }

        public PhotoSize PhotoSize { get; set; }

        public int CustomPhotoSize { get; set; }

        public CameraDevice DefaultCamera { get; set; }
    }

    /// <summary>
    /// A photo saved on the device: its path and its contents. It keeps nothing open, so
    /// disposing it leaves the file as it is.
    /// </summary>
    public class MediaFile : IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        /// <summary>
        /// The photo as stored, already upright (this camera takes none turned).
        /// </summary>
        public Stream GetStreamWithImageRotatedForExternalStorage()
        {
            return File.OpenRead(Path);
        }

        public void Dispose()
        {
        }
    }
}

/*
 * Holds a captured photo's bytes together with the path of its saved file.
 */
namespace RegistroSesion.Models.AuxModels
{
    public class ImageModel
    {
        public string Path { get; set; }
        public byte[] Image { get; set; }
    }
}

/*
 * Supplies this app's assembly to the base image-resource markup extension, so image resources are
 * looked up inside it.
 */
using Rendara.XamarinResources.ImageResource;
using System.Reflection;

namespace RegistroSesion.Extensions.ImageResource
{
    public class ImageResourceApp : BaseImageResourceExtension
    {
        public override Assembly GetAssembly()
        {
            return typeof(ImageResourceApp).GetTypeInfo().Assembly;
        }
    }
}

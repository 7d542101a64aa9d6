/*
 * Returns AppResource's string for a name through ResourceManager, using the current UI culture.
 */
using System.Text;

namespace RegistroSesion.Resources
{
    public static class AppResourceManager
    {
        public static string GetResource(string resourceName)
        {
            return AppResource.ResourceManager.GetString(resourceName);
        }
    }
}

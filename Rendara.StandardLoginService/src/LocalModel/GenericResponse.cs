/*
 * Deserialized shape of the logout reply; only success is checked.
 */
namespace Rendara.StandardLoginService.LocalModel
{
    public class GenericResponse
    {
        public bool success { get; set; }
        public string message { get; set; }
        public int code { get; set; }
    }
}

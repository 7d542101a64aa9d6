/*
 * Deserialized login reply; response holds the token stored on success.
 */
namespace Rendara.StandardLoginService.LocalModel
{
    public class LoginResponse
    {
        public bool success { get; set; }
        public string response { get; set; }
    }
}

/*
 * Message keys shared by senders and subscribers. Both sides must use the same field for a message
 * to match.
 */
namespace RegistroSesion.Helpers
{
    public static class MessageNames
    {
        public static string SAVED_ITEM = "SAVED_ITEM";
        public static string REMOVED_ITEM = "REMOVED_ITEM";
        public static string ACEPT_INCIDENT = "ACEPT_INCIDENT";
        public static string TAKE_IMAGE = "TAKE_IMAGE";
        public static string IMAGE_DELETED = "IMAGE_DELETED";
    }
}

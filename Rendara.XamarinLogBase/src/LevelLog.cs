/*
 * Holds the level names that callers pass as the level string to the logging methods.
 */
namespace Rendara.XamarinLogBase
{
    public static class LevelLog
    {
        public static string ERROR = "Error";
        public static string WARN = "Warn";
        public static string INFO = "Info";
        public static string DEBUG = "Debug";
        public static string TRACE = "Trace";
    }
}

/*
 * Static settings shared by the whole process, which the dialog service reads for toast duration,
 * the default loading text and the confirmation button labels.
 */
namespace Rendara.XamarinDialogService
{
    public class ConfigValues
    {
        #region Public Constructors

        public ConfigValues() {}

        #endregion Public Constructors

        #region Public Fields

        public static int TimeoutError = 3000;
        public static int TimeoutSuccess = 3000;
        public static string LoadingDefaultMessage = string.Empty;
        public static string OkText = string.Empty;
        public static string CancelText = string.Empty;

        #endregion Public Fields
    }
}

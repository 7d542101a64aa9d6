using System;
using System.Threading.Tasks;

namespace Rendara.XamarinDialogServiceBase
{
    /// <summary>
    /// Avisos al usuario: alertas, confirmaciones, errores y el indicador de carga
    /// (ShowSplash/HideSplash, anidables).
    /// </summary>
    public interface IDialogService
    {
        Task ShowAlertAsync(string message, string title, string buttonLabel);

        void ShowSplash();

        void ShowSplash(string mensaje);

        void HideSplash();

        void ShowError(string mensaje);

        void ShowError(string mensaje, bool modal);

        Task<bool> ConfirmationAction(String message, String title);
    }
}

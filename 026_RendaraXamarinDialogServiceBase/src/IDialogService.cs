using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Rendara.XamarinDialogServiceBase
{
    /// <summary>
    /// Avisos al usuario: alertas, confirmaciones, elección de una acción, errores y el indicador de
    /// carga (ShowSplash/HideSplash, anidables).
    /// </summary>
    public interface IDialogService
    {
        Task ShowAlertAsync(string message, string title, string buttonLabel);

        void ShowSplash();

        void ShowSplash(string mensaje);

        void HideSplash();

        void ShowError(string mensaje);

        void ShowError(string mensaje, bool modal);

        Task<bool> ShowConfirmAsync(string message, string title, string okLabel, string cancelLabel);

        Task<string> SelectActionAsync(string message, string title, IEnumerable<string> options);

        Task<string> SelectActionAsync(string message, string title, string cancelLabel, IEnumerable<string> options);

        Task<bool> ConfirmationAction(String message, String title);
    }
}

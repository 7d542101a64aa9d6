/*
 * Wraps the UserDialogs singleton behind IDialogService to show alerts, confirmations, toasts and
 * action sheets. Loading-splash calls are reference-counted through static fields shared by every
 * instance. Nested ShowSplash/HideSplash pairs therefore keep one indicator visible until the last
 * hide. Action-sheet selection turns bad input or any exception into an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Rendara.XamarinDialogServiceBase;

namespace Rendara.XamarinDialogService
{
    public class DialogService : IDialogService
    {

        #region Public Methods

        public Task ShowAlertAsync(string message, string title, string buttonLabel)
        {
            return UserDialogs.Instance.AlertAsync(message, title, buttonLabel);
        }
        /// <summary>
        /// Counts ShowSplash calls that have not yet been matched by a HideSplash.
        /// </summary>
        private static int _splashWithPriorityCounter = 0;

        private static bool _splashIsActive = false;

        public void ShowSplash()
        {
            ShowSplash(ConfigValues.LoadingDefaultMessage);
        }

        public void ShowSplash(string mensaje)
        {
            // The count rises before the active check, so each show needs its own hide. For
            // example, show, show, hide leaves the count at 1 and the indicator visible, and the
            // next hide brings it to 0 and hides it.
            _splashWithPriorityCounter++;
            if (_splashIsActive)
                return;
            UserDialogs.Instance.ShowLoading(mensaje);
            _splashIsActive = true;
        }

        public void HideSplash()
        {
            // The count never goes below zero, so an unmatched hide still reaches HideLoading.
            if (_splashWithPriorityCounter > 0)
                _splashWithPriorityCounter--;
            if (_splashWithPriorityCounter > 0)
                return;
            UserDialogs.Instance.HideLoading();
            _splashIsActive = false;
        }

        // muestra un message de error
        public void ShowError(string mensaje)
        {
            ShowError(mensaje, false);
        }

        public void ShowError(string mensaje, bool modal)
        {

            if (modal)
            {
                ToastConfig toast = new ToastConfig(mensaje);
                toast.SetDuration(ConfigValues.TimeoutError);

                UserDialogs.Instance.Toast(toast);
            }
            else
            {
                ToastConfig toast = new ToastConfig(mensaje);
                toast.SetDuration(ConfigValues.TimeoutError);

                UserDialogs.Instance.Toast(toast);
            }
        }

        // pregunta y espera el click
        public Task<bool> ShowConfirmAsync(string message, string title, string okLabel, string cancelLabel)
        {
            return UserDialogs.Instance.ConfirmAsync(message, title, okLabel, cancelLabel);
        }

        // elegir una accion en particular y manejarla fuera del UserDialog
        public Task<string> SelectActionAsync(string message, string title, IEnumerable<string> options)
        {
            // Uses the fixed text Cancel rather than ConfigValues.CancelText.
            return SelectActionAsync(message, title, "Cancel", options);
        }
        
        public async Task<string> SelectActionAsync(string message, string title, string cancelLabel, IEnumerable<string> options)
        {
            try
            {
                // These checks throw inside the try, so the catch returns an empty string instead.
                if (options == null)
                    throw new ArgumentNullException(nameof(options));

                if (!options.Any())
                    throw new ArgumentException("No options provided", nameof(options));

                var action = await UserDialogs.Instance.ActionSheetAsync(
                    message,
                    cancelLabel,
                    null,
                    null,
                    options.ToArray()
                );

                // Any result that is not one of the options is reported as cancelLabel.
                return  options.Contains(action) ? action : cancelLabel;
            }
            catch
            {
                return String.Empty;
            }
        }

        public async Task<bool> ConfirmationAction(String message, String title)
        {
            // Button labels come from ConfigValues and stay empty strings until they are assigned.
            return await UserDialogs.Instance.ConfirmAsync(message, title, ConfigValues.OkText, ConfigValues.CancelText);
        }
        #endregion Public Methods
    }
}

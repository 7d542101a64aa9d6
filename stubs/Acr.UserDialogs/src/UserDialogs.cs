// Stand-in for Acr.UserDialogs (not served here): alerts, confirms, action sheets, the loading
// indicator and toasts, as the app calls them through UserDialogs.Instance. Nothing is drawn: the
// host (the device, the tests) sees what is shown and answers it through this API:
//
//   UserDialogs.Open      dialogs waiting for an answer (alert, confirm, action sheet), oldest first.
//   Dialog                Title, Message, Buttons (texts in order: alert [ok]; confirm [ok, cancel];
//                         action sheet [options..., cancel if any]); Answer(string text) or
//                         Answer(int index) closes it and gives the app that button (confirm: true
//                         for ok, false for cancel; action sheet: the button's text).
//   UserDialogs.Loading   the loading message shown now ("" for no text), or null when hidden.
//   UserDialogs.Toasts    every toast shown so far (its message), oldest first.
//   UserDialogs.Reset()   forgets everything shown (open dialogs get their cancel answer).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public class ToastConfig
    {
        public string Message { get; set; }

        public TimeSpan Duration { get; set; } = TimeSpan.FromMilliseconds(2500);

        public ToastConfig(string message)
        {
            Message = message;
        }

        public ToastConfig SetDuration(int millis)
        {
            Duration = TimeSpan.FromMilliseconds(millis);
            return this;
        }
    }

    public sealed class Dialog
    {
        readonly TaskCompletionSource<string> _answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);

        internal Dialog(string title, string message, IEnumerable<string> buttons, string cancelButton)
        {
            Title = title;
            Message = message;
            Buttons = buttons.ToList().AsReadOnly();
            CancelButton = cancelButton;
        }

        public string Title { get; }
        public string Message { get; }
        public IReadOnlyList<string> Buttons { get; }

        /// <summary>The answer given when the dialog is dismissed without a button (null if none).</summary>
        public string CancelButton { get; }

        internal Task<string> Result => _answer.Task;

        public void Answer(int index)
        {
            if (index < 0 || index >= Buttons.Count)
                throw new ArgumentOutOfRangeException(nameof(index));
            Answer(Buttons[index]);
        }

        public void Answer(string button)
        {
            if (!UserDialogs.Close(this))
                throw new InvalidOperationException("The dialog is no longer open");
            _answer.TrySetResult(button);
        }
    }

    public class UserDialogs
    {
        static readonly object _lock = new object();
        static readonly List<Dialog> _open = new List<Dialog>();
        static readonly List<string> _toasts = new List<string>();
        static string _loading;

        public static UserDialogs Instance { get; } = new UserDialogs();

        #region API del anfitrión

        public static IReadOnlyList<Dialog> Open
        {
            get { lock (_lock) return _open.ToList(); }
        }

        public static IReadOnlyList<string> Toasts
        {
            get { lock (_lock) return _toasts.ToList(); }
        }

        public static string Loading
        {
            get { lock (_lock) return _loading; }
        }

        public static void Reset()
        {
            List<Dialog> open;
            lock (_lock)
            {
                open = _open.ToList();
                _toasts.Clear();
                _loading = null;
            }
            foreach (var dialog in open)
                dialog.Answer(dialog.CancelButton);
        }

        internal static bool Close(Dialog dialog)
        {
            lock (_lock)
                return _open.Remove(dialog);
        }

        static Task<string> Show(Dialog dialog)
        {
            lock (_lock)
                _open.Add(dialog);
            return dialog.Result;
        }

        #endregion

        public async Task AlertAsync(string message, string title = null, string okText = null)
        {
            okText = string.IsNullOrEmpty(okText) ? "Ok" : okText;
            await Show(new Dialog(title, message, new[] { okText }, okText));
        }

        public async Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
        {
            okText = string.IsNullOrEmpty(okText) ? "Ok" : okText;
            cancelText = string.IsNullOrEmpty(cancelText) ? "Cancel" : cancelText;
            var answer = await Show(new Dialog(title, message, new[] { okText, cancelText }, cancelText));
            return answer == okText;
        }

        /// <summary>
        /// The app passes no destructive button and no cancellation.
        /// </summary>
        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            var all = new List<string>(buttons ?? new string[0]);
            if (cancel != null)
                all.Add(cancel);
            return Show(new Dialog(title, null, all, cancel));
        }

        public void ShowLoading(string title = null)
        {
            lock (_lock)
                _loading = title ?? string.Empty;
        }

        public void HideLoading()
        {
            lock (_lock)
                _loading = null;
        }

        public void Toast(ToastConfig cfg)
        {
            lock (_lock)
                _toasts.Add(cfg.Message);
        }
    }
}

/*
 * An Entry whose Focus does not focus the control; it raises OnFocused_TriggerRenderer for a
 * subscriber to act on. FocusAfterDelay does the same after a delay.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rendara.ControlsNuGet.Controls
{
    public class EntryLectorInfrarojos : Entry
    {
        public EntryLectorInfrarojos()
        { }

        public event Action OnFocused_TriggerRenderer;
        /// <summary>
        /// This hides the inherited Focus, so callers holding the control as a VisualElement get
        /// the base method instead.
        /// </summary>
        public void Focus()
        {
            OnFocused_TriggerRenderer?.Invoke();
        }

        public void FocusAfterDelay(int milliseconds)
        {
            // Unwrap makes the continuation wait for the delay itself.
            // FromCurrentSynchronizationContext needs a context on the calling thread.
            Task.Factory.StartNew(() => Task.Delay(milliseconds)).Unwrap()
                .ContinueWith(t => Device.BeginInvokeOnMainThread(() =>
                {
                    Focus();
                }),
            TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}

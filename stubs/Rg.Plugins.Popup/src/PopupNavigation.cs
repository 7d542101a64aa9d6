// Stand-in for Rg.Plugins.Popup (not served here): PopupNavigation.Instance keeps the stack of
// popups shown over the app's pages. The host sees it through PopupNavigation.Instance.PopupStack
// (oldest first, the last one on top). As the platform would, a pushed
// popup takes the main page as its parent (so it finds the app's resources) and gets Appearing; a
// popped one gets Disappearing and loses its parent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public sealed class PopupNavigation
    {
        readonly object _lock = new object();
        readonly List<PopupPage> _stack = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (_lock) return _stack.ToList(); }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            lock (_lock)
                _stack.Add(page);
            page.Parent = Application.Current?.MainPage;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage page;
            lock (_lock)
            {
                page = _stack.LastOrDefault();
                if (page == null)
                    throw new IndexOutOfRangeException("No popup is shown");
                _stack.Remove(page);
            }
            page.SendDisappearing();
            page.Parent = null;
            return Task.CompletedTask;
        }
    }
}

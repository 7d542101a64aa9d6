// Stand-in for Rg.Plugins.Popup (not served here): PopupNavigation.Instance keeps the stack of
// popups shown over the app's pages. The host sees it through PopupNavigation.Instance.PopupStack
// (oldest first, the last one on top). As the platform would, a pushed
// popup takes the main page as its parent (so it finds the app's resources) and gets Appearing; a
// popped one gets Disappearing and loses its parent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        static readonly Lazy<IPopupNavigation> _instance = new Lazy<IPopupNavigation>(() => new PopupNavigationImpl());

        public static IPopupNavigation Instance => _instance.Value;
    }

    internal sealed class PopupNavigationImpl : IPopupNavigation
    {
        readonly object _lock = new object();
        readonly List<PopupPage> _stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (_lock) return _stack.ToList(); }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            lock (_lock)
            {
                if (_stack.Contains(page))
                    throw new InvalidOperationException("This popup is already shown");
                _stack.Add(page);
            }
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

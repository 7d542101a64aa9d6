/*
 * Drives the navigation service, resolved from the Locator, and checks the pages it builds. The
 * start view model opens as a lone page inside a NavigationPage set as MainPage, and navigating to
 * MasterVM replaces MainPage with the master-detail view, whose Detail NavigationPage then
 * receives the pages pushed in these tests. Each navigation resolves the mapped view, binds its
 * view model and calls the InitAsync or InitCrud overload that matches the arguments, which the
 * test view models record in Calls. Further tests cover popups, the list-to-item flow and the
 * messages sent on save and remove.
 */
using System.Linq;
using Rendara.XamarinViewModels;
using Rendara.XamarinViewModelsBase;
using Rendara.StandardEntitiesBase;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace UI.Tests
{
    public class NavigationTests
    {
        /// <summary>
        /// Valid only after MasterVM has been navigated to; before that MainPage is a
        /// NavigationPage and the cast throws.
        /// </summary>
        static NavigationPage Detail => (NavigationPage)((MasterView)Application.Current.MainPage).Detail;

        [Fact]
        public void StartShowsSimplePageAloneAndMasterDetailBecomesMainPage()
        {
            UiHost.Run(async () =>
            {
                await UiHost.Nav.NavigateToStart();
                var login = ((NavigationPage)Application.Current.MainPage).CurrentPage;
                Assert.IsType<LoginView>(login);
                // The single entry "" shows the one-argument InitAsync ran with null data, since
                // null formats as an empty string.
                Assert.Equal(new[] { "" }, ((LoginVM)login.BindingContext).Calls);

                await UiHost.Nav.NavigateToAsync<MasterVM>();
                Assert.IsType<MasterView>(Application.Current.MainPage);
            });
        }

        [Fact]
        public void NavigationOpensMappedViewBoundAndStartedWithTheValuesPassed()
        {
            UiHost.Run(async () =>
            {
                await UiHost.Nav.NavigateToAsync<MasterVM>();
                // Three values reach the three-argument InitAsync and are recorded as "p|p2|m".
                await UiHost.Nav.NavigateToAsync<PlainVM>("p", "p2", "m");
                var page = Detail.CurrentPage;
                var vm = Assert.IsType<PlainVM>(Assert.IsType<PlainView>(page).BindingContext);
                Assert.Equal(new[] { "p|p2|m" }, vm.Calls);
                page.SendAppearing();
                // Appeared is 1, so the page's appearing reached the view model's OnAppearing
                // once.
                Assert.Equal(1, vm.Appeared);

                // The id goes to InitCrud(int?, ...), recorded with the "id:" prefix, and the item
                // page is pushed over the plain page, giving a stack of two.
                await UiHost.Nav.NavigateToItemAsync<ItemVM>(5, parameter2: "x", mensaje: "m");
                Assert.Equal(new[] { "id:5|x|m" }, ((ItemVM)Detail.CurrentPage.BindingContext).Calls);
                Assert.Equal(2, Detail.Navigation.NavigationStack.Count);

                await UiHost.Nav.NavigateBackAsync();
                // Going back pops the item page and leaves the original plain page instance
                // current.
                Assert.Same(page, Detail.CurrentPage);

                // Without back navigation the page starts a new stack.
                await UiHost.Nav.NavigateToAsync<ItemVM>(false, false);
                Assert.Single(Detail.Navigation.NavigationStack);
                // The item view model still holds an entity even though no id or item was passed.
                Assert.NotNull(((ItemVM)Detail.CurrentPage.BindingContext).Entity);
            });
        }

        [Fact]
        public void PopupOpensBoundAndCloses()
        {
            UiHost.Run(async () =>
            {
                // The recorded "d||key" matches the three-argument InitAsync with data "d", an
                // empty parameter and the message "key".
                await UiHost.Nav.NavigateToPopupAsync<PopupVM>("d", false, null, "key");
                var popup = Assert.IsType<PopupView>(PopupNavigation.Instance.PopupStack.Single());
                Assert.Equal(new[] { "d||key" }, ((PopupVM)popup.BindingContext).Calls);
                // Appearing reaches a popup's view model without a manual SendAppearing.
                Assert.Equal(1, ((PopupVM)popup.BindingContext).Appeared);

                await PopupNavigation.Instance.PopAsync();
                // Popping the only popup empties the stack.
                Assert.Empty(PopupNavigation.Instance.PopupStack);
            });
        }

        [Fact]
        public void ListAddOpensANewItemAndSavingGoesBackToTheList()
        {
            UiHost.Run(async () =>
            {
                await UiHost.Nav.NavigateToAsync<MasterVM>();
                await UiHost.Nav.NavigateToAsync<ListVM>();
                ((ListVM)Detail.CurrentPage.BindingContext).AddItemCommand.Execute(null);
            });
            // The list page plus the new item page pushed by the add command.
            Assert.Equal(2, Detail.Navigation.NavigationStack.Count);
            // These steps call FormsHost.Run directly, so no new Application is created and the
            // current page tree stays; WaitIdle then lets the save and the back navigation finish.
            DeviceStub.FormsHost.Run(() => ((ItemVM)Detail.CurrentPage.BindingContext).SaveCommand.Execute(null));
            DeviceStub.FormsHost.WaitIdle(20);
            // Saving popped the item page, so the list view is current again.
            Assert.IsType<ListaView>(Detail.CurrentPage);

            // An item that cannot be opened shows the error.
            DeviceStub.FormsHost.Run(() => ((ListVM)Detail.CurrentPage.BindingContext).SelectedItem = new Item { Id = 0 });
            DeviceStub.FormsHost.WaitIdle(20);
            Assert.Contains("No existe el elemento", Acr.UserDialogs.UserDialogs.Toasts);
        }

        /// <summary>
        /// Runs once for save and once for remove; each command sends the entity under its own
        /// message key.
        /// </summary>
        [Theory]
        [InlineData(true, "SAVED_ITEM")]
        [InlineData(false, "REMOVED_ITEM")]
        public void CrudSaveAndRemoveSendTheEntityAndGoBack(bool save, string message)
        {
            IEntidadDominioBaseConId received = null;
            var subscriber = new object();
            // Subscribed before navigation so the message sent by the command is caught; the
            // finally block unsubscribes so the other case and later tests are not affected.
            MessagingCenter.Subscribe<IViewModelBase, IEntidadDominioBaseConId>(subscriber, message, (s, e) => received = e);
            try
            {
                ItemVM vm = null;
                UiHost.Run(async () =>
                {
                    await UiHost.Nav.NavigateToAsync<MasterVM>();
                    await UiHost.Nav.NavigateToAsync<PlainVM>();
                    // An Item goes to InitCrud(object, ...); the stack is now the plain page with
                    // the item page on top.
                    await UiHost.Nav.NavigateToAsync<ItemVM>(new Item { Id = 3 });
                    vm = (ItemVM)Detail.CurrentPage.BindingContext;
                    (save ? vm.SaveCommand : vm.RemoveCommand).Execute(null);
                });
                Assert.Equal(3, received.Id);
                // The entity sent has Id 3 and the item page was popped, leaving only the plain
                // page.
                Assert.Single(Detail.Navigation.NavigationStack);

                if (save)
                {
                    // The edited copy is set on the main thread, where its bindings live.
                    UiHost.Run(async () =>
                    {
                        // A view model that was never navigated to, so InitCrud is called on it
                        // directly.
                        var copia = new ItemVM();
                        bool fueraDelHiloPrincipal = true;
                        // The flag starts true, so the test also fails if Entity never changes.
                        copia.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(copia.Entity)) fueraDelHiloPrincipal = Device.IsInvokeRequired; };
                        await copia.InitCrud(new Item { Id = 5 });
                        Assert.False(fueraDelHiloPrincipal);
                    });

                    // A failed save sends nothing and stays.
                    received = null;
                    UiHost.Run(async () =>
                    {
                        await UiHost.Nav.NavigateToAsync<MasterVM>();
                        await UiHost.Nav.NavigateToAsync<PlainVM>();
                        await UiHost.Nav.NavigateToAsync<ItemVM>(new Item { Id = 4 });
                        vm = (ItemVM)Detail.CurrentPage.BindingContext;
                        // Makes SaveEntity report failure.
                        vm.SaveOk = false;
                        vm.SaveCommand.Execute(null);
                    });
                    Assert.Null(received);
                    // Nothing was sent and the item page is still on top of the plain page.
                    Assert.Equal(2, Detail.Navigation.NavigationStack.Count);
                }
            }
            finally
            {
                MessagingCenter.Unsubscribe<IViewModelBase, IEntidadDominioBaseConId>(subscriber, message);
            }
        }
    }
}

/*
 * Checks the dialog service against the recorded dialog state. Splash shows and hides from
 * separate service instances are counted together, so the loading text stays until each show has
 * its hide. A view model's busy call without a message falls back to the configured default text.
 * The action sheet puts the cancel label after the options and returns the pressed button, or an
 * empty string when there are no options. Each body runs through UiHost.Run, which clears the
 * recorded dialogs first.
 */
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Rendara.XamarinDialogService;
using Xunit;

namespace UI.Tests
{
    public class DialogTests
    {
        [Fact]
        public void SplashClosesOnlyWhenEveryShowHasItsHide()
        {
            UiHost.Run(() =>
            {
                var a = new DialogService();
                var b = new DialogService();
                a.ShowSplash("uno");
                // A second show while the splash is up leaves the first text in place.
                b.ShowSplash("dos");
                Assert.Equal("uno", UserDialogs.Loading);
                a.HideSplash();
                Assert.Equal("uno", UserDialogs.Loading);
                // Two shows need two hides, so this second hide brings the count to zero and
                // closes the splash.
                b.HideSplash();
                Assert.Null(UserDialogs.Loading);

                // An extra hide does not leave the count below zero.
                a.HideSplash();
                // After the surplus hide, one show and one hide must still close the splash, which
                // would not happen if the count had gone below zero.
                a.ShowSplash("tres");
                a.HideSplash();
                Assert.Null(UserDialogs.Loading);
                return Task.CompletedTask;
            });
        }

        class Ocupado : PlainVM
        {
            /// <summary>
            /// Exposes the protected InitOcupado so the test can call it directly.
            /// </summary>
            public void Ocupar() => InitOcupado();
        }

        [Fact]
        public void BusyWithoutMessageShowsTheDefaultLoadingText()
        {
            UiHost.Run(() =>
            {
                // Static setting used when no message is given; it is reset in finally so later
                // tests see the empty value again.
                ConfigValues.LoadingDefaultMessage = "Cargando";
                try
                {
                    new Ocupado().Ocupar();
                    Assert.Equal("Cargando", UserDialogs.Loading);
                }
                finally
                {
                    ConfigValues.LoadingDefaultMessage = string.Empty;
                    // Balances the show made by the busy call.
                    new DialogService().HideSplash();
                }
                return Task.CompletedTask;
            });
        }

        [Fact]
        public void SelectActionAsyncGivesTheOptionChosenOrCancel()
        {
            UiHost.Run(async () =>
            {
                var service = new DialogService();
                var options = new[] { "A", "B" };

                // The task stays pending until a button on the open sheet is answered.
                var chosen = service.SelectActionAsync("msg", "title", "No", options);
                var sheet = UserDialogs.Open.Single();
                // The cancel label comes after the options.
                Assert.Equal(new[] { "A", "B", "No" }, sheet.Buttons);
                sheet.Answer("B");
                Assert.Equal("B", await chosen);

                // Without a cancel argument the sheet offers "Cancel", and pressing it returns
                // that text.
                var cancelled = service.SelectActionAsync("msg", "title", options);
                UserDialogs.Open.Single().Answer("Cancel");
                Assert.Equal("Cancel", await cancelled);

                // Empty and null option lists complete with an empty string without any button
                // being pressed.
                Assert.Equal(string.Empty, await service.SelectActionAsync("msg", "title", new string[0]));
                Assert.Equal(string.Empty, await service.SelectActionAsync("msg", "title", null));
            });
        }
    }
}

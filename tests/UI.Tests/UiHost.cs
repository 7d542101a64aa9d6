/*
 * Provides the shared UI test harness. UiHost starts the Forms host on each run, and on the first
 * run only it registers the navigation and dialog services and the test view models with the
 * Locator, maps each view model to its view, and makes the login view model the start page shown
 * alone. Run then executes a test body on the main thread inside a new Application after clearing
 * recorded dialogs, blocks until it finishes and waits for queued work. The view models below
 * record the arguments their init methods get and how often they appear. Parallel runs are off
 * because this state is static.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DeviceStub;
using Rendara.StandardEntitiesBase;
using Rendara.XamarinDialogService;
using Rendara.XamarinDialogServiceBase;
using Rendara.XamarinNavigationService;
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinViewModels;
using Rendara.XamarinViewModelsBase;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace UI.Tests
{
    /// <summary>Forms on this host, the Locator with the real services and the test screens below.</summary>
    static class UiHost
    {
        /// <summary>
        /// Makes the Locator and mapping setup run only once; FormsHost.Init still runs on every
        /// call.
        /// </summary>
        static bool _ready;

        /// <summary>
        /// Resolved on each access from the singleton registered in Init.
        /// </summary>
        public static INavigationService Nav => Locator.Instance.Resolve<INavigationService>();

        /// <summary>Runs a test body on the main thread, on a new Application, with no dialog shown.</summary>
        public static void Run(Func<Task> body)
        {
            // Must come first so the Locator is built and Nav resolves before the body runs.
            Init();
            UserDialogs.Reset();
            FormsHost.RunAsync(async () =>
            {
                // Created inside the main-thread run so each body gets a fresh
                // Application.Current; GetResult blocks the test thread and rethrows any failed
                // assertion from the body.
                new Application();
                await body();
            }).GetAwaiter().GetResult();
            // Lets work posted to the main thread, such as commands started without being awaited,
            // finish before the caller's own asserts.
            FormsHost.WaitIdle(20);
        }

        static void Init()
        {
            FormsHost.Init();
            if (_ready)
                return;
            _ready = true;
            // Services and view models are registered before Buid, and Nav is resolved only after
            // it, for the mappings below.
            Locator.Instance.RegisterSingleton<INavigationService, NavigationService>();
            Locator.Instance.RegisterSingleton<IDialogService, DialogService>();
            Locator.Instance.Register<PlainVM>();
            Locator.Instance.Register<ItemVM>();
            Locator.Instance.Register<MasterVM>();
            Locator.Instance.Register<LoginVM>();
            Locator.Instance.Register<PopupVM>();
            Locator.Instance.Register<ListVM>();
            Locator.Instance.Buid();

            Nav.AddPageViewModelMapping(typeof(PlainVM), typeof(PlainView));
            Nav.AddPageViewModelMapping(typeof(ItemVM), typeof(ItemView));
            Nav.AddPageViewModelMapping(typeof(MasterVM), typeof(MasterView));
            Nav.AddPageViewModelMapping(typeof(LoginVM), typeof(LoginView));
            Nav.AddPageViewModelMapping(typeof(PopupVM), typeof(PopupView));
            Nav.AddPageViewModelMapping(typeof(ListVM), typeof(ListaView));
            Rendara.XamarinNavigationService.ConfigValues.StartPageViewModelType = typeof(LoginVM);
            // LoginView is listed here, which is why the start page appears alone rather than
            // inside the master-detail view.
            Rendara.XamarinNavigationService.ConfigValues.SimplePageViewTypes = new List<Type> { typeof(LoginView) };
        }
    }

    public class Item : IEntidadDominioBaseConId, ISearcherEntidad
    {
        public int Id { get; set; }
        /// <summary>
        /// Mirrors Id; DisplayValue is the text the list search matches.
        /// </summary>
        public int EditValue => Id;
        public string DisplayValue { get; set; }
    }

    /// <summary>Records how navigation started it.</summary>
    public class PlainVM : ViewModelBase
    {
        /// <summary>
        /// Each init overload appends one entry with its arguments joined by "|", so a null
        /// argument leaves an empty field, as in "d||key".
        /// </summary>
        public List<string> Calls = new List<string>();
        public int Appeared;

        public override Task InitAsync(object navigationData) { Calls.Add($"{navigationData}"); return base.InitAsync(navigationData); }
        public override Task InitAsync(object navigationData, object parameter) { Calls.Add($"{navigationData}|{parameter}"); return base.InitAsync(navigationData, parameter); }
        public override Task InitAsync(object navigationData, object parameter, string mensaje) { Calls.Add($"{navigationData}|{parameter}|{mensaje}"); return base.InitAsync(navigationData, parameter, mensaje); }
        /// <summary>
        /// "msg:" tells this overload's entries apart from the one that takes a parameter.
        /// </summary>
        public override Task InitAsync(object navigationData, string mensaje) { Calls.Add($"{navigationData}|msg:{mensaje}"); return base.InitAsync(navigationData, mensaje); }
        public override void OnAppearing() => Appeared++;
    }

    public class MasterVM : PlainVM { }
    public class LoginVM : PlainVM { }
    public class PopupVM : PlainVM { }

    public class ItemVM : ViewModelCrud<Item>
    {
        public List<string> Calls = new List<string>();
        /// <summary>
        /// Lets a test make SaveEntity report failure.
        /// </summary>
        public bool SaveOk = true;

        /// <summary>
        /// The "id:" prefix tells id entries apart from entries of the object overload.
        /// </summary>
        public override Task InitCrud(int? id, object parameter2 = null, object mensaje = null) { Calls.Add($"id:{id}|{parameter2}|{mensaje}"); return base.InitCrud(id, parameter2, mensaje); }
        public override Task InitCrud(object parameter, object parameter2 = null, object mensaje = null) { Calls.Add($"{parameter}|{parameter2}|{mensaje}"); return base.InitCrud(parameter, parameter2, mensaje); }
        protected override Task<bool> SaveEntity() => Task.FromResult(SaveOk);
        // An Id that belongs to no item cannot be loaded.
        public override Task LoadEntity(int id) => id > 0 ? base.LoadEntity(id) : throw new KeyNotFoundException("No existe el elemento");
    }

    public class ListVM : ViewModelLightList<Item, ItemVM>
    {
        protected override string CargandoMessage => "Cargando";

        protected override Task LoadItems()
        {
            // Three items with Ids 1 to 3, each the zero-based index plus one.
            Items = new ObservableCollection<Item>(new[] { "Ana", "Juan", "Mariana" }.Select((n, i) => new Item { Id = i + 1, DisplayValue = n }));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Case-insensitive substring match on DisplayValue: "ju" keeps only Juan, "an" keeps all
        /// three, and a null SearchText becomes "", which every name contains.
        /// </summary>
        protected override List<Item> SearchItems(List<Item> itemsToSearch) =>
            itemsToSearch.Where(i => i.DisplayValue.ToLower().Contains((SearchText ?? "").ToLower())).ToList();
    }

    public class PlainView : ContentPage { }
    public class ItemView : ContentPage { }
    public class LoginView : ContentPage { }
    public class PopupView : PopupPage { }
    public class ListaView : ContentPage { }

    public class MasterView : MasterDetailViewBase
    {
        public MasterView()
        {
            // Forms requires the master page to have a Title; the tests read Detail as a
            // NavigationPage, so navigation is expected to replace this blank page.
            Master = new ContentPage { Title = "Menu" };
            Detail = new ContentPage();
        }
    }
}

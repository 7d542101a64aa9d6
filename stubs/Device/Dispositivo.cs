// Stand-in for the phone and its renderer (DESIGN.md, "The device"): launches the app the way
// Android does (the MainLauncher activity of RegistroSesion.Droid on the Android stand-in), keeps the
// app's files in its own data folder, sends Appearing/Disappearing when the shown page changes as a
// renderer does, prints the shown page as text and carries out the user's commands (Ayuda).
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Xamarin.Forms;

namespace DeviceStub
{
    public static class Dispositivo
    {
        public const string Ayuda = "Órdenes: type N TEXTO | tap N | toggle N | pick N [OPCIÓN] | date N AAAA-MM-DD | time N HH:MM"
            + " | answer K | back | geo LAT LON | wait MINUTOS | quit";

        // Controles numerados de la última pantalla: el elemento y lo que hace pulsarlo.
        static readonly List<(Element elemento, Action pulsar)> _controles = new List<(Element, Action)>();
        static readonly List<string> _avisos = new List<string>();
        static List<Page> _mostradas = new List<Page>();
        static int _toastsVistos;
        static int _peticiones;
        static bool _cerrada;

        #region Arranque

        /// <summary>
        /// Enciende el teléfono con su carpeta de datos y abre la app por su actividad MainLauncher.
        /// </summary>
        public static void Encender(string carpetaDatos)
        {
            // La carpeta personal de la app (base de datos, fotos, token de Firebase) es la del dispositivo.
            Directory.CreateDirectory(carpetaDatos);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Path.GetFullPath(carpetaDatos));
            System.Diagnostics.DiagnosticListener.AllListeners.Subscribe(new Peticiones());
            FormsHost.Init();

            var notificaciones = (Android.App.NotificationManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.NotificationService);
            notificaciones.Publicada += (id, n) => Avisar($"Notificación: {n.Titulo ?? "(sin título)"}{(n.Texto == null ? "" : " - " + n.Texto)}");
            Xamarin.Essentials.EssentialsHost.UriOpened += uri => Avisar("URL abierta: " + uri);

            Type lanzador = typeof(RegistroSesion.Droid.MainActivity).Assembly.GetTypes()
                .First(t => t.GetCustomAttribute<Android.App.ActivityAttribute>()?.MainLauncher == true);
            FormsHost.Run(() => Android.App.Application.Context.StartActivity(lanzador));
            Esperar();
        }

        static void Avisar(string aviso)
        {
            lock (_avisos) _avisos.Add(aviso);
        }

        /// <summary>
        /// Espera a que la app termine lo que hace (hilo principal y peticiones web) y avisa a las
        /// páginas que se muestran o se dejan de mostrar.
        /// </summary>
        public static void Esperar()
        {
            do
            {
                FormsHost.WaitIdle(150, 60000);
                for (int i = 0; i < 3000 && Volatile.Read(ref _peticiones) > 0; i++)
                    Thread.Sleep(20);
                FormsHost.WaitIdle(150, 60000);
            }
            while (FormsHost.Run(CambiarMostradas) || Volatile.Read(ref _peticiones) > 0);
        }

        static bool CambiarMostradas()
        {
            if (_cerrada)
                return false;
            var mostradas = new List<Page>();
            Page pagina = Application.Current?.MainPage;
            pagina = pagina?.Navigation.ModalStack.LastOrDefault() ?? pagina;
            while (pagina != null)
            {
                if (pagina is MasterDetailPage md)
                {
                    mostradas.Add(md.Master);
                    pagina = md.Detail;
                }
                else if (pagina is NavigationPage np)
                    pagina = np.CurrentPage;
                else
                {
                    mostradas.Add(pagina);
                    pagina = null;
                }
            }
            if (mostradas.SequenceEqual(_mostradas))
                return false;
            foreach (var p in _mostradas.Except(mostradas))
                p.SendDisappearing();
            var nuevas = mostradas.Except(_mostradas).ToList();
            _mostradas = mostradas;
            foreach (var p in nuevas)
                p.SendAppearing();
            return true;
        }

        /// <summary>Cuenta las peticiones HTTP en curso de la app (para esperar sus respuestas).</summary>
        sealed class Peticiones : IObserver<System.Diagnostics.DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(System.Diagnostics.DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this);
            }

            public void OnNext(KeyValuePair<string, object> evento)
            {
                if (evento.Key == "System.Net.Http.HttpRequestOut.Start")
                    Interlocked.Increment(ref _peticiones);
                else if (evento.Key == "System.Net.Http.HttpRequestOut.Stop")
                    Interlocked.Decrement(ref _peticiones);
            }

            public void OnCompleted() { }

            public void OnError(Exception error) { }
        }

        #endregion

        #region Pantalla

        /// <summary>Página que se ve ahora (la de detalle si hay menú lateral).</summary>
        public static Page PaginaVisible => FormsHost.Run(() => _mostradas.LastOrDefault());

        /// <summary>La pantalla como texto: página, diálogos y avisos; numera los controles.</summary>
        public static string Pantalla() => FormsHost.Run(() =>
        {
            var sb = new StringBuilder();
            _controles.Clear();
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            var menu = Application.Current?.MainPage as MasterDetailPage;
            if (_cerrada)
                sb.AppendLine("(la app está cerrada)");
            else if (popup != null)
                EscribirPagina(popup, sb);
            else if (menu != null && menu.IsPresented)
                EscribirPagina(menu.Master, sb);
            else if (_mostradas.Count > 0)
            {
                if (menu != null)
                    Numerar(menu, "☰ " + menu.Master.Title, () => menu.IsPresented = true, sb);
                EscribirPagina(_mostradas.Last(), sb);
            }

            foreach (var dialogo in UserDialogs.Open)
            {
                sb.AppendLine($"** {dialogo.Title} {dialogo.Message}".TrimEnd());
                sb.AppendLine("   " + string.Join("  ", dialogo.Buttons.Select((b, i) => $"<{i + 1}> {b}")));
            }
            if (UserDialogs.Loading != null)
                sb.AppendLine("Cargando: " + UserDialogs.Loading);
            var toasts = UserDialogs.Toasts;
            foreach (var toast in toasts.Skip(_toastsVistos))
                sb.AppendLine("Toast: " + toast);
            _toastsVistos = toasts.Count;
            lock (_avisos)
            {
                _avisos.ForEach(a => sb.AppendLine(a));
                _avisos.Clear();
            }
            return sb.ToString();
        });

        static void EscribirPagina(Page pagina, StringBuilder sb)
        {
            sb.AppendLine($"=== {pagina.Title} ===");
            Escribir(pagina, sb);
        }

        static void Numerar(Element elemento, string texto, Action pulsar, StringBuilder sb)
        {
            _controles.Add((elemento, pulsar));
            bool activo = !(elemento is VisualElement v) || v.IsEnabled;
            sb.AppendLine($"[{_controles.Count}] {texto}{(activo ? "" : " (desactivado)")}");
        }

        static void Escribir(Element e, StringBuilder sb)
        {
            if (e is VisualElement v && !v.IsVisible)
                return;
            Action tocar = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().Any() == true
                ? () => ((View)e).GestureRecognizers.OfType<TapGestureRecognizer>().ToList().ForEach(g => g.SendTapped((View)e))
                : (Action)null;
            switch (e)
            {
                case Label l:
                    if (tocar != null)
                        Numerar(l, "texto pulsable: " + l.Text, tocar, sb);
                    else if (!string.IsNullOrWhiteSpace(l.Text))
                        sb.AppendLine("    " + l.Text);
                    return;
                case Entry en:
                    Numerar(en, "entrada: " + (en.IsPassword ? new string('*', en.Text?.Length ?? 0) : en.Text), null, sb);
                    return;
                case SearchBar s:
                    Numerar(s, "búsqueda: " + (s.Text ?? $"({s.Placeholder})"), null, sb);
                    return;
                case Editor ed:
                    Numerar(ed, "texto: " + ed.Text, null, sb);
                    return;
                case Button b:
                    Numerar(b, "botón: " + b.Text, b.SendClicked, sb);
                    return;
                case ImageButton ib:
                    Numerar(ib, "botón imagen: " + Imagen(ib.Source), ib.SendClicked, sb);
                    return;
                case Switch sw:
                    Numerar(sw, "interruptor: " + (sw.IsToggled ? "sí" : "no"), null, sb);
                    return;
                case Picker p:
                    Numerar(p, $"lista{(string.IsNullOrEmpty(p.Title) ? "" : " " + p.Title)}: {(p.SelectedIndex >= 0 ? p.Items[p.SelectedIndex] : "-")}", null, sb);
                    return;
                case DatePicker d:
                    Numerar(d, "fecha: " + d.Date.ToString("yyyy-MM-dd"), null, sb);
                    return;
                case TimePicker t:
                    Numerar(t, "hora: " + t.Time.ToString(@"hh\:mm"), null, sb);
                    return;
                case Image i:
                    Numerar(i, "imagen: " + Imagen(i.Source), tocar, sb);
                    return;
                case ListView lista:
                    EscribirLista(lista, sb);
                    return;
            }
            if (tocar != null && e is View vista)
                Numerar(vista, "zona pulsable", tocar, sb);
            foreach (var hijo in ((IElementController)e).LogicalChildren)
                Escribir(hijo, sb);
        }

        static void EscribirLista(ListView lista, StringBuilder sb)
        {
            var celdas = ((ITemplatedItemsView<Cell>)lista).TemplatedItems;
            if (!lista.IsGroupingEnabled)
            {
                for (int i = 0; i < celdas.Count; i++)
                    EscribirFila(lista, -1, i, celdas[i], sb);
                return;
            }
            for (int g = 0; g < celdas.Count; g++)
            {
                var grupo = celdas.GetGroup(g);
                sb.AppendLine("  -- " + TextoCelda(grupo.HeaderContent));
                for (int i = 0; i < grupo.Count; i++)
                    EscribirFila(lista, g, i, grupo[i], sb);
            }
        }

        static void EscribirFila(ListView lista, int grupo, int indice, Cell celda, StringBuilder sb)
        {
            bool seleccionada = lista.SelectedItem != null && Equals(lista.SelectedItem, celda.BindingContext);
            Numerar(celda, "fila: " + TextoCelda(celda) + (seleccionada ? " (seleccionada)" : ""), () =>
            {
                if (grupo < 0)
                    lista.NotifyRowTapped(indice, celda);
                else
                    lista.NotifyRowTapped(grupo, indice, celda);
            }, sb);
        }

        static string TextoCelda(Cell celda)
        {
            var textos = new List<string>();
            void Recoger(Element e)
            {
                if (e is VisualElement v && !v.IsVisible)
                    return;
                if (e is Label l && !string.IsNullOrWhiteSpace(l.Text))
                    textos.Add(l.Text);
                foreach (var hijo in ((IElementController)e).LogicalChildren)
                    Recoger(hijo);
            }
            if (celda is ViewCell vc && vc.View != null)
                Recoger(vc.View);
            return string.Join(" | ", textos);
        }

        static string Imagen(ImageSource fuente)
        {
            switch (fuente)
            {
                case FileImageSource f: return Path.GetFileName(f.File);
                case null: return "-";
                default: return "(imagen)";
            }
        }

        #endregion

        #region Órdenes

        /// <summary>Lleva a cabo una orden del usuario; devuelve false con "quit".</summary>
        public static bool Ejecutar(string linea)
        {
            string[] partes = linea.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (partes.Length == 0)
                return true;
            string orden = partes[0].ToLowerInvariant();
            switch (orden)
            {
                case "quit":
                    return false;
                case "wait":
                    FormsHost.AdvanceTime(TimeSpan.FromMinutes(double.Parse(partes[1], CultureInfo.InvariantCulture)));
                    break;
                case "geo":
                    Xamarin.Essentials.EssentialsHost.Location = new Xamarin.Essentials.Location(
                        double.Parse(partes[1], CultureInfo.InvariantCulture), double.Parse(partes[2], CultureInfo.InvariantCulture));
                    break;
                case "answer":
                    var dialogo = UserDialogs.Open.LastOrDefault() ?? throw new InvalidOperationException("No hay ningún diálogo abierto");
                    dialogo.Answer(int.Parse(partes[1]) - 1);
                    break;
                case "back":
                    FormsHost.Run(Atras);
                    break;
                default:
                    var (elemento, pulsar) = _controles[int.Parse(partes[1]) - 1];
                    string valor = partes.Length > 2 ? partes[2] : null;
                    FormsHost.Run(() => Usar(orden, elemento, pulsar, valor));
                    break;
            }
            Esperar();
            return true;
        }

        /// <summary>
        /// Each order here changes its control even when the control is disabled or read-only,
        /// whereas on a real device a disabled control takes no input.
        /// </summary>
        static void Usar(string orden, Element elemento, Action pulsar, string valor)
        {
            switch (orden)
            {
                case "tap" when pulsar != null:
                    pulsar();
                    break;
                case "type" when elemento is InputView entrada:
                    // The whole text arrives in one assignment, so TextChanged fires once per
                    // order and not once per keystroke as with a real keyboard.
                    entrada.Text = valor ?? "";
                    // Como la tecla Intro del teclado.
                    (entrada as Entry)?.SendCompleted();
                    (entrada as SearchBar)?.OnSearchButtonPressed();
                    break;
                case "toggle" when elemento is Switch sw:
                    sw.IsToggled = !sw.IsToggled;
                    break;
                case "pick" when elemento is Picker p && valor != null:
                    p.SelectedIndex = int.Parse(valor) - 1;
                    break;
                case "pick" when elemento is Picker p:
                    Avisar("Opciones: " + string.Join("  ", p.Items.Select((o, i) => $"<{i + 1}> {o}")));
                    break;
                case "date" when elemento is DatePicker d:
                    d.Date = DateTime.ParseExact(valor, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case "time" when elemento is TimePicker t:
                    t.Time = TimeSpan.ParseExact(valor, @"hh\:mm", CultureInfo.InvariantCulture);
                    break;
                default:
                    throw new InvalidOperationException($"'{orden}' no sirve para ese control");
            }
        }

        static void Atras()
        {
            // Como el botón Atrás de Android: cierra el diálogo, el popup o el menú, o vuelve atrás.
            var dialogo = UserDialogs.Open.LastOrDefault();
            var menu = Application.Current?.MainPage as MasterDetailPage;
            if (dialogo != null)
                dialogo.Answer(dialogo.CancelButton);
            else if (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAsync();
            else if (menu != null && menu.IsPresented)
                menu.IsPresented = false;
            else if (Application.Current?.MainPage?.SendBackButtonPressed() != true)
            {
                // Nada a lo que volver: Android cierra la actividad y la app deja de verse.
                _cerrada = true;
                // Android would also finish the activity, and Forms would then call the
                // application's OnSleep; here the shown pages only get Disappearing and the app is
                // marked closed.
                _mostradas.ForEach(p => p.SendDisappearing());
                _mostradas.Clear();
            }
        }

        #endregion
    }
}

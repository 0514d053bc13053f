/*
 * Stands in for the phone and for Xamarin.Forms' platform layer (no renderer): loads an Application as
 * LoadApplication does, draws the screen as text (the top popup or the navigation page's current page:
 * title, toolbar, visible views in order with their x:Name), shows the alerts a page raises and waits
 * for an answer, and plays the touch screen: each action runs on the main thread, then the phone waits
 * until the app is idle. Consola reads the same actions as typed lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.DataGrid;
using Xamarin.Forms.Internals;

namespace Dispositivo
{
    public class Telefono : IDisposable
    {
        readonly HiloPrincipal hilo = new HiloPrincipal();
        readonly Servicios servicios;
        readonly Queue<AlertArguments> alertas = new Queue<AlertArguments>();
        readonly List<string> avisos = new List<string>(); // lo ocurrido desde la última acción
        readonly List<Exception> excepciones = new List<Exception>();

        /// <summary>Forms.Init: hilo principal, servicios de plataforma, recursos del sistema, idioma teléfono.</summary>
        public Telefono()
        {
            servicios = new Servicios(hilo, uri => { UriAbierta = uri.ToString(); avisos.Add("(se abrió en el navegador: " + uri + ")"); });
            hilo.NoControlada += NoControlada;
            hilo.EsperandoUsuario = () => alertas.Count > 0;
            hilo.Invocar(() => { servicios.Instalar(); return 0; });
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (pagina, alerta) =>
            {
                alertas.Enqueue(alerta);
                UltimaAlerta = Texto(alerta);
            });
        }

        /// <summary>Token de notificaciones push de este dispositivo.</summary>
        public string TokenPush { get; } = Guid.NewGuid().ToString("N");
        /// <summary>Cuánto espera, como mucho, a que la app quede quieta tras cada acción.</summary>
        public int EsperaMaxima { get; set; } = 20000;
        public Application App { get; private set; }
        public HiloPrincipal Hilo => hilo;
        /// <summary>La alerta abierta (título, mensaje y botones), o null.</summary>
        public string Alerta => hilo.Invocar(() => alertas.Count > 0 ? Texto(alertas.Peek()) : null);
        public string UltimaAlerta { get; private set; }
        public string UriAbierta { get; private set; }
        public IReadOnlyList<Exception> Excepciones => excepciones;

        /// <summary>LoadApplication: crea la app en el hilo principal, la hace Application.Current y la arranca.
        /// Vale otra vez para una app nueva: cierra las ventanas emergentes y olvida alertas y avisos.</summary>
        public void Iniciar(Func<Application> crearApp)
        {
            hilo.Esperar(EsperaMaxima);
            hilo.Invocar(() =>
            {
                while (PopupNavigation.PopupStack.Count > 0)
                    PopupNavigation.PopAsync(false);
                alertas.Clear();
                avisos.Clear();
                excepciones.Clear();
                UltimaAlerta = UriAbierta = null;
                Application.ClearCurrent();
                servicios.Instalar();
                App = crearApp();
                Application.Current = App;
                App.SendStart();
                return 0;
            });
            Esperar();
        }

        /// <summary>Espera a que la app quede quieta; false si no lo hizo en EsperaMaxima.</summary>
        public bool Esperar()
        {
            // una página recién mostrada pasa a tener plataforma: entonces salen sus alertas pendientes
            while (hilo.Esperar(EsperaMaxima))
                if (!hilo.Invocar(ConPlataforma))
                    return true;
            return false;
        }

        bool ConPlataforma()
        {
            var paginas = new List<Page> { App?.MainPage };
            paginas.AddRange(App?.MainPage?.Navigation.NavigationStack ?? new Page[0]);
            paginas.AddRange(PopupNavigation.PopupStack);
            bool alguna = false;
            foreach (Page pagina in paginas.Where(p => p != null && !p.IsPlatformEnabled))
                alguna = pagina.IsPlatformEnabled = true;
            return alguna;
        }

        void NoControlada(Exception e)
        {
            excepciones.Add(e);
            avisos.Add("(excepción no controlada, en un teléfono la app se cerraría: " + e.GetType().Name + ": " + e.Message + ")");
        }

        static string Texto(AlertArguments a) => a.Title + ": " + a.Message + (a.Accept != null ? "  [" + a.Accept + "]" : "") + "  [" + a.Cancel + "]";

        /// <summary>Lo que se ve: la ventana emergente de encima o la página actual de la navegación.</summary>
        public Page Pagina => hilo.Invocar(() => PopupNavigation.PopupStack.LastOrDefault()
            ?? (App?.MainPage as NavigationPage)?.CurrentPage ?? App?.MainPage);

        // ---------------------------------------------------------------- la pantalla

        public string Pantalla()
        {
            bool quieta = Esperar();
            return hilo.Invocar(() =>
            {
                var texto = new StringBuilder();
                foreach (string aviso in avisos)
                    texto.AppendLine(aviso);
                if (alertas.Count > 0)
                    texto.AppendLine("[ALERTA] " + Texto(alertas.Peek()));
                Page pagina = Pagina;
                if (pagina == null)
                    return texto.Append("(sin app)").ToString();
                texto.AppendLine("== " + (pagina.Title != null ? pagina.Title + " " : "") + "("
                    + (PopupNavigation.PopupStack.Contains(pagina) ? "ventana emergente " : "") + pagina.GetType().Name + ") ==");
                foreach (ToolbarItem item in Herramientas())
                    texto.AppendLine("Herramienta" + Nombre(item) + ": [" + item.Text + "]");
                foreach (Element vista in Visibles())
                    texto.AppendLine(Describir(vista));
                if (!quieta)
                    texto.AppendLine("(la app sigue ocupada)");
                return texto.ToString().TrimEnd();
            });
        }

        IEnumerable<ToolbarItem> Herramientas() =>
            PopupNavigation.PopupStack.Count > 0 || App?.MainPage == null ? new ToolbarItem[0]
            : App.MainPage.ToolbarItems.Concat(Pagina.ToolbarItems);

        /// <summary>Las vistas visibles de la página, en orden (las de una Grid por fila y columna).</summary>
        List<Element> Visibles()
        {
            var lista = new List<Element>();
            void Recorrer(Element e)
            {
                if (e is VisualElement v && !v.IsVisible)
                    return;
                if (Valor(e) != null)
                    lista.Add(e);
                if (e is DataGrid || e is ListView)
                    return;
                IEnumerable<Element> hijos = ((IElementController)e).LogicalChildren;
                if (e is Grid)
                    hijos = hijos.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn);
                foreach (Element hijo in hijos.ToList())
                    Recorrer(hijo);
            }
            if (Pagina != null)
                Recorrer(Pagina);
            return lista;
        }

        static string Nombre(Element e)
        {
            string nombre = e.StyleId ?? e.ClassId;
            return nombre == null ? "" : nombre.Contains(' ') ? " \"" + nombre + "\"" : " " + nombre;
        }

        static IEnumerable<Element> Linaje(Element e)
        {
            for (; e != null; e = e.Parent)
                yield return e;
        }

        static bool Tocable(Element e) => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static string Entre(string texto) => "\"" + texto + "\"";

        /// <summary>Lo que muestra una vista, o null si no muestra nada por sí misma.</summary>
        static string Valor(Element e) => e switch
        {
            Label l => (l.Text ?? l.FormattedText?.ToString() ?? "").Replace("\n", "\n   "),
            Button b => "[" + b.Text + "]",
            Entry t => Entre(t.IsPassword ? new string('*', t.Text?.Length ?? 0) : t.Text) + (string.IsNullOrEmpty(t.Text) && t.Placeholder != null ? " (" + t.Placeholder + ")" : ""),
            InputView t => Entre(t.Text),
            Picker p => (p.Title ?? "") + " = " + (p.SelectedIndex < 0 ? "(sin elegir)" : p.Items[p.SelectedIndex])
                + "  {" + string.Join(" | ", p.Items.Select((x, i) => (i + 1) + ") " + x)) + "}",
            Switch s => s.IsToggled ? "sí" : "no",
            DatePicker d => d.Date.ToString(d.Format ?? "d"),
            Image i => (i.Source as FileImageSource)?.File ?? "",
            ActivityIndicator a => a.IsRunning ? "cargando" : null,
            Frame f => "fondo " + (typeof(Color).GetFields().FirstOrDefault(c => c.FieldType == typeof(Color) && c.GetValue(null).Equals(f.BackgroundColor))?.Name ?? f.BackgroundColor.ToHex()),
            DataGrid g => string.Concat(g.Children.Select((fila, i) => "\n   " + (i == 0 ? "#" : i.ToString()) + " | "
                + string.Join(" | ", ((Grid)fila).Children.OfType<Label>().Select(c => c.Text)))),
            ListView l => string.Concat(Elementos(l).Select((item, i) => "\n   " + (i + 1) + " | " + Celda(l, item))),
            _ => Tocable(e) ? "(tocable)" : null,
        };

        static string Describir(Element e) => e.GetType().Name + Nombre(e) + (Valor(e).StartsWith("\n") ? ":" : ": ") + Valor(e)
            + (e is VisualElement v && !v.IsEnabled ? " (deshabilitado)" : "");

        static List<object> Elementos(ListView l) => (l.ItemsSource ?? new object[0]).Cast<object>().ToList();

        /// <summary>Una fila de lista: la celda de su plantilla con el item, y lo que muestran sus vistas.</summary>
        static string Celda(ListView lista, object item)
        {
            if (!(lista.ItemTemplate?.CreateContent() is ViewCell v))
                return item?.ToString();
            v.BindingContext = item;
            var valores = new List<string>();
            void Recorrer(Element e)
            {
                if (e is VisualElement ve && !ve.IsVisible)
                    return;
                string valor = Valor(e);
                if (valor != null && !(e is Layout))
                    valores.Add(valor);
                foreach (Element hijo in ((IElementController)e).LogicalChildren)
                    Recorrer(hijo);
            }
            Recorrer(v.View);
            return string.Join(" | ", valores);
        }

        // ---------------------------------------------------------------- la pantalla táctil

        /// <summary>Corre una acción en el hilo principal y espera a que la app quede quieta. preparar halla la
        /// vista (lanza si no está); lo que lance la app al hacer la acción queda como excepción no controlada.</summary>
        void Accion(Func<Action> preparar)
        {
            Esperar();
            hilo.Invocar(() =>
            {
                avisos.Clear();
                Action hacer = preparar();
                try { hacer(); }
                catch (Exception e) { NoControlada(e); }
                return 0;
            });
            Esperar();
        }

        /// <summary>Corre código propio de la prueba en el hilo principal (p. ej. abrir una página a la que no
        /// lleva ninguna navegación) y espera a que la app quede quieta.</summary>
        public void Hacer(Action accion) => Accion(() => accion);

        /// <summary>La vista visible de tipo T llamada así (x:Name, ClassId o el texto que muestra);
        /// "nombre#n" es la n-ésima con ese nombre.</summary>
        T Hallar<T>(string nombre, Func<T, bool> cabe = null, IEnumerable<Element> ademas = null) where T : Element
        {
            if (alertas.Count > 0)
                throw new InvalidOperationException("Hay una alerta abierta: " + Texto(alertas.Peek()));
            int n = 1;
            Match m = Regex.Match(nombre, @"^(.*)#(\d+)$");
            if (m.Success)
                (nombre, n) = (m.Groups[1].Value, int.Parse(m.Groups[2].Value));
            bool Es(string s) => s != null && string.Equals(s.Trim(), nombre.Trim(), StringComparison.OrdinalIgnoreCase);
            T vista = (ademas ?? new Element[0]).Concat(Visibles()).OfType<T>().Where(cabe ?? (e => true)).Where(e => Es(e.StyleId) || Es(e.ClassId) || e switch
            {
                Label l => Es(l.Text),
                Button b => Es(b.Text),
                MenuItem i => Es(i.Text),
                Entry t => Es(t.Placeholder),
                Editor t => Es(t.Placeholder),
                SearchBar s => Es(s.Placeholder),
                Picker p => Es(p.Title),
                _ => false,
            }).Skip(n - 1).FirstOrDefault();
            if (vista == null)
                throw new ArgumentException("No se ve ningún " + (typeof(T) == typeof(Element) ? "botón" : typeof(T).Name) + " '" + nombre + "'" + (n > 1 ? " #" + n : ""));
            if (vista is VisualElement v && !v.IsEnabled)
                throw new InvalidOperationException(typeof(T).Name + " '" + nombre + "' está deshabilitado");
            return vista;
        }

        /// <summary>Escribe en un Entry, Editor o SearchBar (reemplaza su texto).</summary>
        public void Escribir(string nombre, string texto) => Accion(() =>
        {
            InputView campo = Hallar<InputView>(nombre);
            return () => campo.Text = texto;
        });

        /// <summary>Presiona un botón o un elemento de la barra de herramientas.</summary>
        public void Presionar(string nombre) => Accion(() =>
        {
            Element boton = Hallar<Element>(nombre, e => e is Button || e is ToolbarItem, Herramientas());
            if (boton is ToolbarItem herramienta)
                return ((IMenuItemController)herramienta).Activate;
            return ((Button)boton).SendClicked;
        });

        /// <summary>Toca una vista con gesto de toque (o la que la contiene).</summary>
        public void Tocar(string nombre) => Accion(() =>
        {
            var tocable = (View)Linaje(Hallar<View>(nombre, v => Linaje(v).Any(Tocable))).First(Tocable);
            return () => { foreach (var toque in tocable.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) toque.SendTapped(tocable); };
        });

        /// <summary>Elige una opción de un Picker: por su texto o por su número (desde 1).</summary>
        public void Elegir(string nombre, string opcion) => Accion(() =>
        {
            Picker picker = Hallar<Picker>(nombre);
            int i = picker.Items.ToList().FindIndex(x => string.Equals(x?.Trim(), opcion.Trim(), StringComparison.OrdinalIgnoreCase));
            if (i < 0 && int.TryParse(opcion, out int numero) && numero >= 1 && numero <= picker.Items.Count)
                i = numero - 1;
            if (i < 0)
                throw new ArgumentException("'" + nombre + "' no ofrece '" + opcion + "'");
            return () => picker.SelectedIndex = i;
        });

        /// <summary>Cambia un Switch (o lo deja en el estado dado).</summary>
        public void Alternar(string nombre, bool? encendido = null) => Accion(() =>
        {
            Switch interruptor = Hallar<Switch>(nombre);
            return () => interruptor.IsToggled = encendido ?? !interruptor.IsToggled;
        });

        public void PonerFecha(string nombre, DateTime fecha) => Accion(() =>
        {
            DatePicker selector = Hallar<DatePicker>(nombre);
            return () => selector.Date = fecha;
        });

        /// <summary>Toca la fila n (desde 1) de un DataGrid o de un ListView.</summary>
        public void Fila(string nombre, int n) => Accion(() =>
        {
            View tabla = Hallar<View>(nombre, v => v is DataGrid || v is ListView);
            int filas = tabla is DataGrid g ? g.Filas.Count : Elementos((ListView)tabla).Count;
            if (n < 1 || n > filas)
                throw new ArgumentException("'" + nombre + "' no tiene fila " + n);
            if (tabla is ListView lista)
                return () => lista.NotifyRowTapped(n - 1, null);
            Grid fila = ((DataGrid)tabla).Filas[n - 1];
            return () => { foreach (var toque in fila.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) toque.SendTapped(fila); };
        });

        /// <summary>La tecla de búsqueda del teclado en un SearchBar.</summary>
        public void Buscar(string nombre) => Accion(() =>
        {
            SearchBar barra = Hallar<SearchBar>(nombre);
            return barra.OnSearchButtonPressed;
        });

        /// <summary>El botón atrás: cierra la alerta abierta, o la ventana emergente, o lo pasa a la navegación.</summary>
        public void Atras() => Accion(() => () =>
        {
            if (alertas.Count > 0)
                alertas.Dequeue().SetResult(false);
            else if (PopupNavigation.PopupStack.Count > 0)
            {
                if (!PopupNavigation.PopupStack.Last().SendBackButtonPressed())
                    PopupNavigation.PopAsync();
            }
            else if (App?.MainPage?.SendBackButtonPressed() == false)
                avisos.Add("(atrás en la primera página: la app pasa a segundo plano)");
        });

        /// <summary>Contesta la alerta abierta con uno de sus botones.</summary>
        public void ResponderAlerta(string boton) => Accion(() =>
        {
            if (alertas.Count == 0)
                throw new InvalidOperationException("No hay ninguna alerta abierta");
            AlertArguments alerta = alertas.Peek();
            bool Es(string s) => s != null && string.Equals(s.Trim(), boton.Trim(), StringComparison.OrdinalIgnoreCase);
            if (!Es(alerta.Accept) && !Es(alerta.Cancel))
                throw new ArgumentException("La alerta no tiene el botón '" + boton + "'");
            alertas.Dequeue();
            return () => alerta.SetResult(Es(alerta.Accept));
        });

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            hilo.Apagar();
        }

        // ---------------------------------------------------------------- las acciones escritas

        public const string Ayuda = @"Acciones (una por línea; un nombre con espacios va entre comillas; nombre#n = el n-ésimo):
  escribir <nombre> <texto>      presionar <nombre>       tocar <nombre>
  elegir <nombre> <opción|n>     alternar <nombre> [si|no]
  fecha <nombre> <dd/MM/yyyy>    fila <nombre> <n>        buscar <nombre>
  responder <botón>              atras                    pantalla      ayuda";

        /// <summary>Lee acciones escritas hasta el fin de la entrada; tras cada una muestra la pantalla.</summary>
        public void Consola(TextReader entrada, TextWriter salida, bool eco = false)
        {
            salida.WriteLine(Pantalla());
            string linea;
            while ((linea = entrada.ReadLine()) != null)
            {
                if (linea.Trim().Length == 0 || linea.TrimStart().StartsWith("#"))
                    continue;
                if (eco)
                    salida.WriteLine("> " + linea);
                try
                {
                    if (Ejecutar(linea))
                        salida.WriteLine(Pantalla());
                    else
                        salida.WriteLine(Ayuda);
                }
                catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is FormatException)
                {
                    salida.WriteLine("?? " + e.Message);
                }
                salida.WriteLine();
            }
        }

        /// <summary>Hace una acción escrita; false si no la entiende.</summary>
        public bool Ejecutar(string linea)
        {
            Match m = Regex.Match(linea.Trim(), "^(\\S+)(?:\\s+(\"[^\"]*\"|\\S+))?(?:\\s+(.*))?$");
            string orden = m.Groups[1].Value.ToLowerInvariant().Replace('á', 'a');
            string nombre = m.Groups[2].Value.Trim('"'), resto = m.Groups[3].Value;
            switch (orden)
            {
                case "escribir": Escribir(nombre, resto); break;
                case "presionar": Presionar((nombre + " " + resto).Trim()); break;
                case "tocar": Tocar((nombre + " " + resto).Trim()); break;
                case "elegir": Elegir(nombre, resto); break;
                case "alternar": Alternar(nombre, resto.Length == 0 ? (bool?)null : resto.ToLowerInvariant().StartsWith("s")); break;
                case "fecha": PonerFecha(nombre, DateTime.ParseExact(resto.Trim(), new[] { "dd/MM/yyyy", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None)); break;
                case "fila": Fila(nombre, int.Parse(resto)); break;
                case "buscar": Buscar((nombre + " " + resto).Trim()); break;
                case "responder": ResponderAlerta((nombre + " " + resto).Trim()); break;
                case "atras": Atras(); break;
                case "pantalla": break;
                default: return false;
            }
            return true;
        }
    }
}

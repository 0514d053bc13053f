/*
 * Stands in for the phone and for Xamarin.Forms' platform layer (no renderer): what Forms.Init leaves
 * in place on a phone. One main thread runs a queue of work, one item at a time, under its own
 * SynchronizationContext (BeginInvokeOnMainThread, timers and the continuations of the app's awaits);
 * it is "quieto" when nothing is queued or running and no HTTP call of the process is in flight.
 * The platform services answer what Xamarin.Forms asks the platform; an opened address is only recorded.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Dispositivo
{
    /// <summary>El hilo principal (de interfaz) del teléfono: una cola de trabajo que corre de a uno.</summary>
    public sealed class HiloPrincipal : SynchronizationContext
    {
        readonly BlockingCollection<Action> cola = new BlockingCollection<Action>();
        readonly Thread hilo;
        int pendientes; // trabajos en cola o corriendo

        /// <summary>Una excepción que el código de la app no atrapó (en un teléfono cerraría la app).</summary>
        public event Action<Exception> NoControlada;

        public HiloPrincipal()
        {
            Red.Escuchar();
            hilo = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (Action trabajo in cola.GetConsumingEnumerable())
                {
                    try { trabajo(); }
                    catch (Exception e) { NoControlada?.Invoke(e); }
                    finally { Interlocked.Decrement(ref pendientes); }
                }
            }) { IsBackground = true, Name = "Hilo principal" };
            hilo.Start();
        }

        public bool EsActual => Thread.CurrentThread == hilo;

        int operaciones; // métodos async void de la app aún sin terminar (esperan una llamada HTTP, p. ej.)

        /// <summary>true mientras la app espera al usuario (una alerta abierta): sus async void pendientes no cuentan.</summary>
        public Func<bool> EsperandoUsuario;

        /// <summary>Nada en cola ni corriendo, ninguna llamada HTTP en vuelo y ningún async void a medias.</summary>
        public bool Quieto => Volatile.Read(ref pendientes) == 0 && Red.EnVuelo == 0
            && (Volatile.Read(ref operaciones) == 0 || EsperandoUsuario?.Invoke() == true);

        public override void OperationStarted() => Interlocked.Increment(ref operaciones);
        public override void OperationCompleted() => Interlocked.Decrement(ref operaciones);

        public override void Post(SendOrPostCallback d, object estado)
        {
            Interlocked.Increment(ref pendientes);
            try { cola.Add(() => d(estado)); }
            catch (InvalidOperationException) { Interlocked.Decrement(ref pendientes); } // teléfono apagado: el trabajo se pierde
        }

        public override void Send(SendOrPostCallback d, object estado) => Invocar(() => { d(estado); return 0; });

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Corre f en el hilo principal y devuelve su resultado (o lanza su excepción).</summary>
        public T Invocar<T>(Func<T> f)
        {
            if (EsActual)
                return f();
            var tarea = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(_ => { try { tarea.SetResult(f()); } catch (Exception e) { tarea.SetException(e); } }, null);
            return tarea.Task.GetAwaiter().GetResult();
        }

        /// <summary>Espera (desde otro hilo) a que quede quieto durante msQuieto; false si pasan msMax antes.</summary>
        public bool Esperar(int msMax, int msQuieto = 80)
        {
            Stopwatch total = Stopwatch.StartNew(), quieto = Stopwatch.StartNew();
            while (total.ElapsedMilliseconds < msMax)
            {
                if (!Quieto)
                    quieto.Restart();
                else if (quieto.ElapsedMilliseconds >= msQuieto)
                    return true;
                Thread.Sleep(5);
            }
            return false;
        }

        public void Apagar() => cola.CompleteAdding();

        /// <summary>Cuenta las llamadas HTTP del proceso aún sin respuesta (eventos de HttpClient).</summary>
        sealed class Red : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public static int EnVuelo;
            static IDisposable suscripcion;

            public static void Escuchar()
            {
                if (suscripcion == null)
                    suscripcion = DiagnosticListener.AllListeners.Subscribe(new Red());
            }

            public void OnNext(DiagnosticListener oyente)
            {
                if (oyente.Name == "HttpHandlerDiagnosticListener")
                    oyente.Subscribe(this);
            }

            public void OnNext(KeyValuePair<string, object> evento)
            {
                if (evento.Key == "System.Net.Http.HttpRequestOut.Start")
                    Interlocked.Increment(ref EnVuelo);
                else if (evento.Key == "System.Net.Http.HttpRequestOut.Stop") // la continuación del await aún debe
                    Task.Delay(200).ContinueWith(_ => Interlocked.Decrement(ref EnVuelo)); // llegar al hilo principal
            }

            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }
    }

    /// <summary>Lo que la capa de plataforma de Xamarin.Forms contesta en un teléfono Android.</summary>
    sealed class Servicios : IPlatformServices, ISystemResourcesProvider
    {
        readonly HiloPrincipal hilo;
        readonly Action<Uri> abrirUri;
        readonly HashSet<Timer> relojes = new HashSet<Timer>();

        public Servicios(HiloPrincipal hilo, Action<Uri> abrirUri)
        {
            this.hilo = hilo;
            this.abrirUri = abrirUri;
        }

        /// <summary>Lo que hacen Forms.Init y LoadApplication antes de la app: servicios, recursos, idioma.</summary>
        public void Instalar()
        {
            Device.PlatformServices = this;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(this);
            Device.SetIdiom(TargetIdiom.Phone);
        }

        public bool IsInvokeRequired => !hilo.EsActual;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action accion) => hilo.Post(_ => accion(), null);
        public Ticker CreateTicker() => new Latido();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string entrada) => GetMD5Hash(entrada);
        public string GetMD5Hash(string entrada) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(entrada)));
        public Color GetNamedColor(string nombre) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancelar) => new HttpClient().GetStreamAsync(uri, cancelar);
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("sin almacenamiento aislado");
        public void OpenUriAction(Uri uri) => abrirUri(uri);
        public void QuitApplication() { }
        public SizeRequest GetNativeSize(VisualElement vista, double ancho, double alto) => new SizeRequest(new Size(100, 40));
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        public double GetNamedSize(NamedSize tamano, Type tipo, bool fijo) => tamano switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Caption => 12, NamedSize.Medium => 16,
            NamedSize.Subtitle => 18, NamedSize.Large => 20, NamedSize.Header => 22, NamedSize.Title => 24, _ => 14,
        };

        public void StartTimer(TimeSpan intervalo, Func<bool> accion)
        {
            Timer reloj = null;
            reloj = new Timer(_ => hilo.Post(__ =>
            {
                if (accion())
                    reloj.Change(intervalo, Timeout.InfiniteTimeSpan);
                else
                    lock (relojes) { relojes.Remove(reloj); reloj.Dispose(); }
            }, null));
            lock (relojes) relojes.Add(reloj);
            reloj.Change(intervalo, Timeout.InfiniteTimeSpan);
        }

        /// <summary>El pulso de las animaciones: una señal cada 16 ms en el hilo principal mientras haya alguna.</summary>
        sealed class Latido : Ticker
        {
            Timer reloj;
            protected override void EnableTimer() => reloj = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, 0, 16);
            protected override void DisableTimer() => reloj?.Dispose();
        }
    }
}

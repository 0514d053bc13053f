// Base de las pruebas: la App real en el teléfono de reemplazo, con Service apuntando (ALRIREL_IP)
// al servidor de reemplazo en 127.0.0.1; servidor vuelto a su semilla y SQLite nuevo en cada prueba.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Dispositivo;
using EncuestaSrv;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ALRIREL.Tests
{
    public abstract class Escenario : IDisposable
    {
        protected static readonly ServidorEncuestas servidor = Arrancar();
        protected readonly Telefono tel = new Telefono();
        protected readonly string rutaBD = Path.Combine(Path.GetTempPath(), "alrirel-" + Guid.NewGuid().ToString("N") + ".db3");

        static ServidorEncuestas Arrancar()
        {
            string ip = Environment.GetEnvironmentVariable("ALRIREL_IP") ?? "127.0.0.1";
            Environment.SetEnvironmentVariable("ALRIREL_IP", ip);
            var s = new ServidorEncuestas("http://" + ip + ":8080/encuestasrv/");
            s.Iniciar();
            return s;
        }

        protected Escenario()
        {
            servidor.Reiniciar();
            // un proceso nuevo de la app parte sin usuario ni empresa
            Vista.Login.user = new Negocio.Persona();
            Vista.Login.emp = new Negocio.Empresa();
        }

        protected void Abrir() => tel.Iniciar(() => new App(rutaBD));

        /// <summary>Abre la app y entra con el rut-dv y la clave dados.</summary>
        protected void Ingresar(string rut, string clave)
        {
            Abrir();
            tel.Escribir("entryUser", rut);
            tel.Escribir("entryPass", clave);
            tel.Presionar("btnIngresar");
        }

        protected string Pantalla => tel.Pantalla();

        /// <summary>Relee la pantalla hasta que muestre (o deje de mostrar) el texto, 10 s como mucho, y la devuelve:
        /// lo que una página carga sin que nadie lo espere puede llegar un poco después.</summary>
        protected string Ver(string texto, bool aparece = true)
        {
            string p = Pantalla;
            for (var t = Stopwatch.StartNew(); p.Contains(texto) != aparece && t.ElapsedMilliseconds < 10000; p = Pantalla)
                Thread.Sleep(100);
            Assert.True(p.Contains(texto) == aparece, (aparece ? "No se ve: " : "Se ve: ") + texto + "\n" + p);
            return p;
        }

        /// <summary>Hace las acciones con el servidor detenido, como sin red, y lo vuelve a levantar.</summary>
        protected void SinServidor(Action acciones)
        {
            servidor.Detener();
            try { acciones(); }
            finally { servidor.Iniciar(); }
        }

        public void Dispose()
        {
            Assert.Empty(tel.Excepciones);
            tel.Dispose();
            File.Delete(rutaBD);
        }
    }
}

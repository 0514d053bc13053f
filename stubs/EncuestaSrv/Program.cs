/*
 * Stand-in for the app's REST server encuestasrv (not part of this project), written from its
 * callers in src/. Runs the server until Ctrl+C (or SIGTERM): dotnet run --project stubs/EncuestaSrv
 */
using System;
using System.Threading;

namespace EncuestaSrv
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using var servidor = new ServidorEncuestas(args.Length > 0 ? args[0] : ServidorEncuestas.PrefijoPorDefecto);
            servidor.Iniciar();
            Console.WriteLine("encuestasrv escuchando en " + servidor.Prefijo);
            var fin = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; fin.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => fin.Set();
            fin.Wait();
        }
    }
}

/*
 * Stand-in for the app's REST server encuestasrv (not part of this project), written from its
 * callers in src/ (Negocio/Service.cs and the pages that use it). Plain HttpListener on
 * http://127.0.0.1:8080/encuestasrv/ : every call is a POST with a JSON body, and all but three need
 * ?tokenSesion= of a token issued by login/validarCredenciales (else 401, empty body). Data lives in
 * memory, seeded from datos.json; Reiniciar puts the seed back. The calls are in Llamadas.cs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace EncuestaSrv
{
    public partial class ServidorEncuestas : IDisposable
    {
        public const string PrefijoPorDefecto = "http://127.0.0.1:8080/encuestasrv/";
        public const string FormatoFecha = "MM-dd-yyyy HH:mm:ss";
        static readonly string[] sinToken = { "login/validarCredenciales", "login/validarSesion", "insertar/notificacionParametricaPersonas" };
        static string semilla;

        readonly object cerrojo = new object();
        readonly Dictionary<string, Func<JToken, object>> llamadas = new(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, int> tokens = new();
        HttpListener oyente;
        Datos d;

        public string Prefijo { get; }
        public bool Escuchando => oyente?.IsListening == true;

        public ServidorEncuestas(string prefijo = PrefijoPorDefecto)
        {
            Prefijo = prefijo.EndsWith("/") ? prefijo : prefijo + "/";
            RegistrarLlamadas();
            Reiniciar();
        }

        /// <summary>Vuelve los datos a la semilla de datos.json y olvida los tokens emitidos.</summary>
        public void Reiniciar()
        {
            lock (cerrojo)
            {
                semilla ??= File.ReadAllText(RutaDatos(), Encoding.UTF8);
                d = JsonConvert.DeserializeObject<Datos>(semilla, new IsoDateTimeConverter { DateTimeFormat = FormatoFecha, Culture = CultureInfo.InvariantCulture });
                tokens.Clear();
            }
        }

        /// <summary>Empieza a escuchar en Prefijo (sin efecto si ya escucha).</summary>
        public void Iniciar()
        {
            if (Escuchando) return;
            oyente = new HttpListener();
            oyente.Prefixes.Add(Prefijo);
            oyente.Start();
            var o = oyente;
            Task.Run(async () =>
            {
                while (o.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await o.GetContextAsync(); } catch { break; }
                    _ = Task.Run(() => Atender(ctx));
                }
            });
        }

        public void Detener()
        {
            var o = oyente;
            oyente = null;
            if (o == null) return;
            try { o.Stop(); o.Close(); } catch (ObjectDisposedException) { }
        }

        public void Dispose() => Detener();

        static string RutaDatos()
        {
            foreach (var dir in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(typeof(ServidorEncuestas).Assembly.Location) })
                if (!string.IsNullOrEmpty(dir) && File.Exists(Path.Combine(dir, "datos.json"))) return Path.Combine(dir, "datos.json");
            throw new FileNotFoundException("No se encontró datos.json junto al servidor");
        }

        void Atender(HttpListenerContext ctx)
        {
            var resp = ctx.Response;
            int estado = 200;
            string cuerpo = "";
            try
            {
                string ruta = ctx.Request.Url.AbsolutePath;
                string basePath = new Uri(Prefijo.Replace("*", "localhost").Replace("+", "localhost")).AbsolutePath;
                ruta = ruta.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) ? ruta.Substring(basePath.Length).Trim('/') : "";
                string token = ctx.Request.QueryString["tokenSesion"];
                string texto;
                using (var sr = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) texto = sr.ReadToEnd();
                if (!llamadas.TryGetValue(ruta, out var llamada)) estado = 404;
                else if (ctx.Request.HttpMethod != "POST") estado = 405;
                else
                {
                    lock (cerrojo)
                    {
                        if (!sinToken.Contains(ruta, StringComparer.OrdinalIgnoreCase) && (token == null || !tokens.ContainsKey(token))) estado = 401;
                        else
                        {
                            JToken entrada = null;
                            if (!string.IsNullOrWhiteSpace(texto))
                            {
                                try { entrada = JToken.ReadFrom(new JsonTextReader(new StringReader(texto)) { DateParseHandling = DateParseHandling.None }); }
                                catch (JsonException) { estado = 400; }
                            }
                            if (estado == 200) cuerpo = Escribir(llamada(entrada));
                        }
                    }
                }
            }
            catch (Exception) { estado = 500; cuerpo = ""; }
            try
            {
                resp.StatusCode = estado;
                var bytes = Encoding.UTF8.GetBytes(cuerpo);
                if (bytes.Length > 0) resp.ContentType = "application/json; charset=utf-8";
                resp.ContentLength64 = bytes.Length;
                resp.OutputStream.Write(bytes, 0, bytes.Length);
                resp.Close();
            }
            catch (Exception) { try { resp.Abort(); } catch { } }
        }

        static string Escribir(object r) => r switch
        {
            null => "null",
            JToken t => t.ToString(Formatting.None),
            _ => JsonConvert.SerializeObject(r),
        };

        // ---- lectura indulgente del cuerpo, como la haría Json.NET ----

        /// <summary>Sigue una ruta "a.b.c" sin distinguir mayúsculas (primero la forma exacta).</summary>
        static JToken Nodo(JToken t, string ruta)
        {
            foreach (var p in ruta.Split('.'))
            {
                if (t is not JObject o) return null;
                t = o.GetValue(p, StringComparison.OrdinalIgnoreCase);
            }
            return t;
        }

        static long Largo(JToken t, string ruta)
        {
            if (Nodo(t, ruta) is not JValue v || v.Value == null) return 0;
            try
            {
                if (v.Value is string s) return s.Trim().Length == 0 ? 0 : (long)decimal.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
                return Convert.ToInt64(v.Value, CultureInfo.InvariantCulture);
            }
            catch (Exception) { return 0; }
        }

        static int Ent(JToken t, string ruta) { long n = Largo(t, ruta); return n > int.MaxValue || n < int.MinValue ? 0 : (int)n; }

        static string Texto(JToken t, string ruta) =>
            Nodo(t, ruta) is JValue v && v.Value != null ? Convert.ToString(v.Value, CultureInfo.InvariantCulture) : null;

        static DateTime? Fecha(JToken t, string ruta)
        {
            if (Nodo(t, ruta) is not JValue v || v.Value == null) return null;
            if (v.Value is DateTime f) return f;
            string s = Convert.ToString(v.Value, CultureInfo.InvariantCulture).Trim();
            if (DateTime.TryParseExact(s, new[] { FormatoFecha, "MM-dd-yyyy hh:mm:ss", "MM-dd-yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out f)) return f;
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out f)) return f;
            return null;
        }

        static IEnumerable<JToken> Lista(JToken t) => t as JArray ?? (IEnumerable<JToken>)Array.Empty<JToken>();

        // ---- escritura: objetos con los nombres de las clases de la app ----

        static JObject O(params object[] pares)
        {
            var o = new JObject();
            for (int i = 0; i < pares.Length; i += 2) o[(string)pares[i]] = V(pares[i + 1]);
            return o;
        }

        static JToken V(object v) => v switch
        {
            null => JValue.CreateNull(),
            JToken t => t,
            DateTime f => new JValue(f.ToString(FormatoFecha, CultureInfo.InvariantCulture)),
            IEnumerable<JToken> l => new JArray(l),
            _ => new JValue(v),
        };
    }
}

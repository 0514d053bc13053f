using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace ALRIREL.Negocio
{
    /// <summary>
    /// All state lives in the instance: the host, the HttpClient, the session Persona and the
    /// cached lists. Each URL is built from Ip at the moment of the call, so changing Ip affects
    /// only the requests made after the change. Two Service objects can point at different hosts
    /// and hold different sessions.
    /// </summary>
    public class Service
    {
        public string Ip
        {
            get { return IpServicio; }
            set { IpServicio = value; }
        }
        /// <summary>
        /// One HttpClient serves every request this instance makes. No base address, default
        /// headers or timeout are set on it, so every URL is absolute and the client's default
        /// timeout applies to each POST.
        /// </summary>
        HttpClient client = new HttpClient();
        /// <summary>
        /// Holds the session user. It is read from Vista.Login.user once, when the Service is
        /// constructed, so if that field is later given another object, per still refers to the old
        /// one until ValidarUsuario replaces it. Most methods read per.tokenSesion, and if per is
        /// null that read throws NullReferenceException before any request is sent.
        /// </summary>
        Persona per = Vista.Login.user;
        /// <summary>
        /// Starts as null and afterwards holds only the list from the most recent
        /// getTipoObjetivoAll call.
        /// </summary>
        List<TipoObjetivo> lstTipoObjetivos = null;
        /// <summary>
        /// Starts as null and afterwards holds only the list from the most recent
        /// getUnidadesMedidaAll call.
        /// </summary>
        List<UnidadMedida> lstUnidadMedida = null;
        /// <summary>
        /// Overwritten by each getPersonaByEvaluacionPersonaEvaluado call. getPersonaByRut declares
        /// a local variable with the same name and leaves this field untouched.
        /// </summary>
        Persona persona = new Persona();
        /// <summary>
        /// Shared by listaSubOrdinados, getPersonasSuperiores and getPersonasBuscador. Whichever of
        /// them ran last decides its contents, and it becomes null if that call's body was the JSON
        /// literal null.
        /// </summary>
        List<Persona> lstInvolucrados = new List<Persona>();
        // ALRIREL_IP apunta el servicio a otro host (pruebas, servidor local); sin ella, la dirección escrita
        public string IpServicio = Environment.GetEnvironmentVariable("ALRIREL_IP") ?? "203.0.113.10";

        /// <summary>
        /// The body is empty because all setup happens in the field initializers. Those run in
        /// declaration order before this body, so client, per and IpServicio are ready as soon as
        /// new Service() returns.
        /// </summary>
        public Service()
        {

        }
        /// <summary>
        /// Sends the credentials JSON without a session token, since no session exists yet, and
        /// stores the returned Persona in per. The tokenSesion of that object is what every later
        /// token-bearing call on this instance appends. A body of null leaves per null, after which
        /// those calls fail as described on the per field.
        /// </summary>
        public async Task <Persona> ValidarUsuario(string jsonUsuario) {
            try
            {

                string url = "http://" + Ip + ":8080/encuestasrv/login/validarCredenciales";
                HttpContent content = new StringContent(jsonUsuario);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var result = await client.PostAsync(url, content);

                // The body is parsed whatever the HTTP status code was, so a reply that is not
                // JSON surfaces here as a Json.NET reader exception rather than as an HTTP error.
                per = JsonConvert.DeserializeObject<Persona>(result.Content.ReadAsStringAsync().Result);

                return per;
            }
            catch (Exception ex)
            {
                // The catch only rethrows. Network failures from PostAsync, such as
                // HttpRequestException for an unreachable host or a cancellation on timeout, reach
                // the caller along with parsing errors.
                throw ex;
            }

            
        }
        /// <summary>
        /// Builds a URL that never reads per, so this check works even when per is null. Any
        /// session data the server needs must travel inside jsonSesion. The reply is read as a JSON
        /// boolean.
        /// </summary>
        public async Task<bool> validarSesion(string jsonSesion) {
            try
            {
                string url = "http://" + Ip + ":8080/encuestasrv/login/validarSesion";
                HttpContent content = new StringContent(jsonSesion);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var result = await client.PostAsync(url, content);
                // A body of true yields true and false yields false. A body that cannot be read as
                // a boolean throws instead of defaulting to false.
                var SesionValida= JsonConvert.DeserializeObject<bool>(result.Content.ReadAsStringAsync().Result);

                return SesionValida;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// The query-string token authenticates the call, and the body carries the person and
        /// mobile-token data to be stored. The server's boolean reply is returned unchanged.
        /// </summary>
        public async Task<bool> EnviarTokenMovil(string jsonRutPersonaTokenMovil)
        {
            try
            {
                // Unlike ValidarUsuario and validarSesion, this URL reads per.tokenSesion, so it
                // needs a non-null per.
                string url = "http://" + Ip + ":8080/encuestasrv/insertar/insertTokenMovilRut?tokenSesion="+ per.tokenSesion;
                HttpContent content = new StringContent(jsonRutPersonaTokenMovil);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var result = await client.PostAsync(url, content);
                var bnResult = JsonConvert.DeserializeObject<bool>(result.Content.ReadAsStringAsync().Result);

                return bnResult;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Posts to a path under buscar and returns the server's boolean reply as is. The method
        /// adds no logic of its own.
        /// </summary>
        public async Task<bool> notificarRecursoCompromiso(string jsonidEmpresaRecursoCompromiso)
        {
            try
            {
                string url = "http://" + Ip + ":8080/encuestasrv/buscar/notificarRecursoEconomicoEmpresa?tokenSesion=" + per.tokenSesion;
                HttpContent content = new StringContent(jsonidEmpresaRecursoCompromiso);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var result = await client.PostAsync(url, content);
                var resultados = JsonConvert.DeserializeObject<bool>(result.Content.ReadAsStringAsync().Result);

                return resultados;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Unlike most methods here, this one passes the raw body text to the Perfil constructor
        /// instead of to Json.NET. How an empty, null or error body is handled therefore depends
        /// entirely on that constructor.
        /// </summary>
        public async Task<Perfil> PerfilPersona(string jsonRutIdEmpresa) {
            try
            {
                string url = "http://" + Ip + ":8080/encuestasrv/buscar/perfilPersonaEmpresa?tokenSesion=" + per.tokenSesion;
                HttpContent content = new StringContent(jsonRutIdEmpresa);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var result = await client.PostAsync(url, content);
                string jsonPerfilPersona = result.Content.ReadAsStringAsync().Result;
                Perfil PerfilPersona= new Perfil(jsonPerfilPersona);

                return PerfilPersona;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the parsed company list. A body of [] gives an empty list and a body of null
        /// gives null, so callers must handle both before iterating.
        /// </summary>
        public async Task<List<Empresa>> ObtenerEmpresas(string json){

            try
            {
                string url = "http://"+ Ip +":8080/encuestasrv/buscarById/empresasByRutPersona?tokenSesion="+ per.tokenSesion;
                HttpContent content = new StringContent(json);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var resultado = await client.PostAsync(url, content);
                var lstEmpresas = JsonConvert.DeserializeObject<List<Empresa>>(resultado.Content.ReadAsStringAsync().Result);
                return lstEmpresas;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns one Empresa, or null when the body is the JSON literal null.
        /// </summary>
        public async Task<Empresa> getEmpresaById(string json)
        {
            try
            {
                string url = "http://" + Ip + ":8080/encuestasrv/buscarById/empresaById?tokenSesion=" + per.tokenSesion;
                HttpContent content = new StringContent(json);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var resultado = await client.PostAsync(url, content);
                var empresa = JsonConvert.DeserializeObject<Empresa>(resultado.Content.ReadAsStringAsync().Result);
                return empresa;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Has no try/catch, which makes no difference to callers: exceptions propagate exactly as
        /// they do from the methods whose catch only rethrows.
        /// </summary>
        public async Task<List<Compromiso>> CompromisosPersonaInvolucrada(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscar/compromisosInvolucradosPersonaEmpresa?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            // Deserializes into Negocio.Compromiso by its full name. The type is the same one the
            // unqualified name would reach inside this namespace.
            var lstCompromiso = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Negocio.Compromiso>>(resultado.Content.ReadAsStringAsync().Result);
            return lstCompromiso;

        }
        /// <summary>
        /// Same request shape as CompromisosPersonaInvolucrada, aimed at objetivosPersonaEmpresa
        /// and parsed as a list of Objetivo.
        /// </summary>
        public async Task<List<Objetivo>> ObjetivosPersonaInvolucrada(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscar/objetivosPersonaEmpresa?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var lstObjetivo = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Negocio.Objetivo>>(resultado.Content.ReadAsStringAsync().Result);
            return lstObjetivo;
        }
        /// <summary>
        /// Método que realiza insert de objetivo en la base de datos y obtiene su respectivo ID
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public async Task<int> CrearObjetivo(string json)
        {
            try
            {
                string url = "http://" + Ip + ":8080/encuestasrv/insertar/insertObjetivo?tokenSesion=" + per.tokenSesion;
                HttpContent content = new StringContent(json);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var resultado = await client.PostAsync(url, content);
                var respuesta = resultado.Content.ReadAsStringAsync().Result;
                // Convert.ToInt32 expects the body to be a plain integer. For example, a body of
                // 57 yields 57 and surrounding whitespace is accepted. A quoted or decimal value
                // throws FormatException, a value beyond the int range throws OverflowException,
                // and a null string converts to 0.
                int idObjetivoCreado = Convert.ToInt32(respuesta);
                return idObjetivoCreado;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// The reply is read as a single integer under the same Convert.ToInt32 rules as
        /// CrearObjetivo. For example, a body of 12 returns 12.
        /// </summary>
        public async Task<int> CrearMeta(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/insertar/insertListaMetas?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var respuesta = resultado.Content.ReadAsStringAsync().Result;
            int idMetaCreada = Convert.ToInt32(respuesta);
            return idMetaCreada;
        }

        /// <summary>
        /// Stores the returned people in lstInvolucrados before returning them, so the caller
        /// receives the same list reference the field now holds. Any list placed there by
        /// getPersonasSuperiores or getPersonasBuscador is replaced.
        /// </summary>
        public async Task<List<Persona>> listaSubOrdinados(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscar/personasCentroCosto?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var lstPersonas = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Negocio.Persona>>(resultado.Content.ReadAsStringAsync().Result);
            lstInvolucrados = lstPersonas;
            return lstInvolucrados;
        }

        public async Task<List<Meta>> listarMetasByCompromiso(string json)
        {
            // Posts to metasByIdObjetivoPersona, so the json must carry whatever identifiers that
            // endpoint reads. The result is a list of Meta, or null for a null body.
            string url = "http://" + Ip + ":8080/encuestasrv/buscarById/metasByIdObjetivoPersona?tokenSesion="+ per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var lstMetas = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Negocio.Meta>>(resultado.Content.ReadAsStringAsync().Result);
            return lstMetas;
        }
        /// <summary>
        /// Método que realiza insert de un usuario involucrado en la tabla INVOLUCRADOS_OBJETIVO
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public async Task<int> insertInvolucradosObjetivo(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/insertar/insertInvolucradosObjetivo?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            // Parsed with Convert.ToInt32. For example, a body of 1 returns 1, a null string gives
            // 0, and non-numeric text throws FormatException.
            int result = Convert.ToInt32(resultado.Content.ReadAsStringAsync().Result);
            return result;
        }

        /// <summary>
        /// Sends the caller's json to tipoObjetivosEmpresa, so the list depends on what that json
        /// selects. The parsed list is also kept in lstTipoObjetivos.
        /// </summary>
        public async Task <List<TipoObjetivo>> getTipoObjetivoAll(string json)
        {
            try {
                // The URL reads per.tokenSesion inside the try, so a null per surfaces as a
                // NullReferenceException that the catch passes straight on.
                string url = "http://" + Ip + ":8080/encuestasrv/buscar/tipoObjetivosEmpresa?tokenSesion=" + per.tokenSesion;
                HttpContent content = new StringContent(json);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var resultado = await client.PostAsync(url, content);
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Negocio.TipoObjetivo>>(resultado.Content.ReadAsStringAsync().Result);
                lstTipoObjetivos = result;
                return lstTipoObjetivos;
            }
            catch (Exception) {
                throw;
            }
        }

        /// <summary>
        /// Takes no argument. It posts an empty body to an endpoint under buscarAll and also keeps
        /// the parsed list in lstUnidadMedida.
        /// </summary>
        public async Task <List<UnidadMedida>> getUnidadesMedidaAll()
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscarAll/unidadesMedidaAll?tokenSesion=" + per.tokenSesion;
            // An empty StringContent still gets the JSON content type set on the next line, so
            // this request carries the same headers as the others.
            HttpContent content = new StringContent("");
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var result = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Negocio.UnidadMedida>>(resultado.Content.ReadAsStringAsync().Result);
            lstUnidadMedida = result;
            return lstUnidadMedida;
        }

        /// <summary>
        /// Returns only the EvaluacionPersonaEvaluadoPK object parsed from ultEvaluacionPersona,
        /// not a full evaluation. It returns null when the body is the JSON literal null.
        /// </summary>
        public async Task<EvaluacionPersonaEvaluadoPK> getUltEvalPersona(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscarById/ultEvaluacionPersona?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            EvaluacionPersonaEvaluadoPK epek = JsonConvert.DeserializeObject<EvaluacionPersonaEvaluadoPK>(resultado.Content.ReadAsStringAsync().Result);
            return epek;
        }
        /// <summary>
        /// Método que realiza la creación de un compromiso y retorna el ID del compromiso creado.
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public async Task<int> CrearCompromiso(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/insertar/insertCompromiso?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var respuesta = resultado.Content.ReadAsStringAsync().Result;
            // The new ID arrives as plain text and is converted with Convert.ToInt32. For example,
            // a body of 305 returns 305, while non-numeric text throws FormatException.
            int idCompromisoCreado = Convert.ToInt32(respuesta);
            return idCompromisoCreado;
        }

        /// <summary>
        /// Posts to evaluadorByEvaluacionPersona and stores the Persona it gets back in the persona
        /// field. A second call therefore overwrites the first result there, although each caller
        /// still receives its own returned reference.
        /// </summary>
        public async Task<Persona> getPersonaByEvaluacionPersonaEvaluado(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscarById/evaluadorByEvaluacionPersona?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var pers = Newtonsoft.Json.JsonConvert.DeserializeObject<Negocio.Persona>(resultado.Content.ReadAsStringAsync().Result);
            persona = pers;
            return persona;
        }

        /// <summary>
        /// Writes to the same lstInvolucrados field as listaSubOrdinados and getPersonasBuscador,
        /// so after this call the field holds the people returned by personaSuperiores.
        /// </summary>
        public async Task<List<Persona>> getPersonasSuperiores(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscar/personaSuperiores?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var lstPersonas = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Negocio.Persona>>(resultado.Content.ReadAsStringAsync().Result);
            lstInvolucrados = lstPersonas;
            return lstInvolucrados;
        }

        /// <summary>
        /// Método que realiza el insert de los involucrados en compromiso en la DB
        /// y recibe el ID del compromiso creado recientemente en el método CrearCompromiso();
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public async Task<bool> insertInvolucradosCompromiso(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/insertar/insertInvolucradosCompromiso?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            // The server's answer is read as a JSON boolean, and a body that cannot be read that
            // way throws rather than returning false.
            var result = JsonConvert.DeserializeObject<bool>(resultado.Content.ReadAsStringAsync().Result);
            return result;
        }
        /// <summary>
        /// Produces JSON in which each DateTime is written through IsoDateTimeConverter with the
        /// pattern MM-dd-yyyy HH:mm:ss: month first, then day, two digits each, on a 24-hour clock.
        /// For example, 9:05:03 PM on day 7 of month 11 becomes 11-07-&lt;year&gt; 21:05:03. All
        /// other values follow Json.NET defaults. Whatever reads these strings must expect this
        /// exact pattern.
        /// </summary>
        public string Serializar(object Objeto)
        {
            string serializedVal = JsonConvert.SerializeObject(Objeto, new JsonConverter[] { new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "MM-dd-yyyy HH:mm:ss" } });
            return serializedVal;
        }

        /// <summary>
        /// Posts to personaByNombre and, like listaSubOrdinados and getPersonasSuperiores, replaces
        /// lstInvolucrados with the list it receives.
        /// </summary>
        public async Task<List<Persona>> getPersonasBuscador( string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscarById/personaByNombre?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var lstPersonas = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Negocio.Persona>>(resultado.Content.ReadAsStringAsync().Result);
            lstInvolucrados = lstPersonas;
            return lstInvolucrados;
        }
        /// <summary>
        /// Método que obtiene de la lista de evaluaciones de la persona a evaluar donde sea el evaluado
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public async Task<List<Evaluacion>> EvaluacionesPersonaEmpresa(string json)
        {
            // Same request shape as the other list lookups. The body is parsed into a list of
            // Evaluacion, or null for a null body.
            string url = "http://" + Ip + ":8080/encuestasrv/buscar/evaluacionesPersonaEmpresa?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var evals = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Negocio.Evaluacion>>(resultado.Content.ReadAsStringAsync().Result);
            return evals;
            
        }

        /// <summary>
        /// Posts to preguntasEvaluacionPersonaEmpresa, so what json must contain is decided by that
        /// endpoint and not by the method name.
        /// </summary>
        public async Task<List<Pregunta>> getPreguntasbyItem(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscar/preguntasEvaluacionPersonaEmpresa?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var pregs = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Negocio.Pregunta>>(resultado.Content.ReadAsStringAsync().Result);
            return pregs;
        }

        /// <summary>
        /// Posts to the same objetivoPersonaEstado path as ObjetivoPersonaByObjetivoPersona and
        /// parses into the same type, so the two methods send identical requests for identical
        /// input.
        /// </summary>
        public async Task<ObjetivoPersona> obtenerObjetivoPersona(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscar/objetivoPersonaEstado?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var objetivoPersona = JsonConvert.DeserializeObject<ObjetivoPersona>(resultado.Content.ReadAsStringAsync().Result);
            return objetivoPersona;
        }
        /// <summary>
        /// Like PerfilPersona, this passes the raw body text to a constructor, here Evaluacion's,
        /// so parsing and the handling of empty or error bodies happen inside that constructor.
        /// </summary>
        public async Task<Evaluacion> EvaluacionById(string json)
        {
            try
            {
                string url = "http://" + Ip + ":8080/encuestasrv/buscarById/evaluacionById?tokenSesion=" + per.tokenSesion;
                HttpContent content = new StringContent(json);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var result = await client.PostAsync(url, content);
                string jsonEvaluacionById = result.Content.ReadAsStringAsync().Result;
                Evaluacion eval = new Evaluacion(jsonEvaluacionById);

                return eval;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Parses the body into a single RecursoCompromiso rather than a list, even though the
        /// method name is plural.
        /// </summary>
        public async Task<RecursoCompromiso> getRecursosCompromisoByCompromisoId(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscar/obtenerRecursoCompromiso?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var rec = Newtonsoft.Json.JsonConvert.DeserializeObject<Negocio.RecursoCompromiso>(resultado.Content.ReadAsStringAsync().Result);
            return rec;
        }

        /// <summary>
        /// Returns the ItemPregunta list from itemsByEvaluacion, or null when the body is null.
        /// </summary>
        public async Task<List<ItemPregunta>> getItemPreguntasByIdEvaluacion(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscarById/itemsByEvaluacion?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var itemPreguntas = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Negocio.ItemPregunta>>(resultado.Content.ReadAsStringAsync().Result);
            return itemPreguntas;
        }

        /// <summary>
        /// Pairs with getProcesosByEmpresaEvaluado. Both return lists of Proceso but post to
        /// different paths, procesoXEmpresa and procesoXEmpresaEvaluado.
        /// </summary>
        public async Task<List<Proceso>> getProcesosByEmpresa(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscarById/procesoXEmpresa?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var procesos = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Negocio.Proceso>>(resultado.Content.ReadAsStringAsync().Result);
            return procesos;
        }

        /// <summary>
        /// Reads the integer through Json.NET rather than Convert.ToInt32. For example, a body of 4
        /// returns 4, but the JSON literal null cannot become an int and throws instead of yielding
        /// 0.
        /// </summary>
        public async Task<int> getEvaluacionPersonaEvaluadoByProceso(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscar/evaluacionesProceso?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var resultadoInsercion = Newtonsoft.Json.JsonConvert.DeserializeObject<Int32>(resultado.Content.ReadAsStringAsync().Result);
            return resultadoInsercion;
        }

        /// <summary>
        /// Pairs with getEvaluacionesProcesoEvaluado. Both return lists of
        /// EvaluacionPersonaEvaluado, from evaluacionesProcesoSinResponder and its Evaluado variant
        /// respectively.
        /// </summary>
        public async Task<List<EvaluacionPersonaEvaluado>> getEvaluacionesProceso(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscar/evaluacionesProcesoSinResponder?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var evaluacionesPersonaEvaluado = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Negocio.EvaluacionPersonaEvaluado>>(resultado.Content.ReadAsStringAsync().Result);
            return evaluacionesPersonaEvaluado;
        }

        /// <summary>
        /// Posts the answers json and converts the reply with Convert.ToInt32. For example, a body
        /// of 10 returns 10, and an empty reply throws FormatException.
        /// </summary>
        public async Task<int> insertRespuestasList(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/insertar/insertarRespuestas?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var resultados = resultado.Content.ReadAsStringAsync().Result;
            return Convert.ToInt32( resultados);
        }

        /// <summary>
        /// Posts under insertar and returns the server's boolean as is; the method does nothing
        /// else with the answer.
        /// </summary>
        public async Task<bool> objetarObjetivo(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/insertar/insertObjecionObjetivoPersona?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var resultados = JsonConvert.DeserializeObject<bool>(resultado.Content.ReadAsStringAsync().Result);
            return resultados;
        }

        /// <summary>
        /// Posts under actualizar. The boolean reply is the only sign of whether the update
        /// happened, since the HTTP status is not examined.
        /// </summary>
        public async Task<bool> actualizarEstadoObjetivo(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/actualizar/actualizarEstadoObjetivo?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var resultados = JsonConvert.DeserializeObject<bool>(resultado.Content.ReadAsStringAsync().Result);
            return resultados;
        }

        /// <summary>
        /// Sends the same request as obtenerObjetivoPersona, to the same path and parsed into the
        /// same type.
        /// </summary>
        public async Task<ObjetivoPersona> ObjetivoPersonaByObjetivoPersona(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscar/objetivoPersonaEstado?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var result = JsonConvert.DeserializeObject<Negocio.ObjetivoPersona>(resultado.Content.ReadAsStringAsync().Result);
            return result;
        }

        /// <summary>
        /// Takes no argument and posts an empty body, like getUnidadesMedidaAll. Unlike that
        /// method, it keeps no copy of the list in a field.
        /// </summary>
        public async Task<List<TipoRecurso>> getTipoRecursos()
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscarAll/tipoRecursoAll?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent("");
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var result = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Negocio.TipoRecurso>>(resultado.Content.ReadAsStringAsync().Result);
            return result;
        }

        /// <summary>
        /// Same as getProcesosByEmpresa apart from the procesoXEmpresaEvaluado path.
        /// </summary>
        public async Task<List<Proceso>> getProcesosByEmpresaEvaluado(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscarById/procesoXEmpresaEvaluado?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var procesos = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Negocio.Proceso>>(resultado.Content.ReadAsStringAsync().Result);
            return procesos;
        }

        /// <summary>
        /// Same as getEvaluacionesProceso apart from the evaluacionesProcesoSinResponderEvaluado
        /// path.
        /// </summary>
        public async Task<List<EvaluacionPersonaEvaluado>> getEvaluacionesProcesoEvaluado(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscar/evaluacionesProcesoSinResponderEvaluado?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var evaluacionesPersonaEvaluado = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Negocio.EvaluacionPersonaEvaluado>>(resultado.Content.ReadAsStringAsync().Result);
            return evaluacionesPersonaEvaluado;
        }
        /// <summary>
        /// Posts the goals json under actualizar and returns the server's boolean reply.
        /// </summary>
        public async Task<bool> actualizarMetas(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/actualizar/actualizarMetas?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var result = JsonConvert.DeserializeObject<bool>(resultado.Content.ReadAsStringAsync().Result);
            return result;
        }

        /// <summary>
        /// Returns the ID from insertRecursoCompromiso, converted with Convert.ToInt32. For
        /// example, a body of 8 returns 8.
        /// </summary>
        public async Task<int> crearRecursoCompromiso(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/insertar/insertRecursoCompromiso?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var respuesta = resultado.Content.ReadAsStringAsync().Result;
            int idRecursoCompromiso = Convert.ToInt32(respuesta);
            return idRecursoCompromiso;
        }

        /// <summary>
        /// Parses the body into a list of NotificacionPersona, or returns null when the body is the
        /// JSON literal null.
        /// </summary>
        public async Task<List<NotificacionPersona>> getNotificacionPersona(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscar/getNotificacionesPersona?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var notificacionPersonas = JsonConvert.DeserializeObject<List<Negocio.NotificacionPersona>>(resultado.Content.ReadAsStringAsync().Result);
            return notificacionPersonas;
        }

        /// <summary>
        /// The local variable persona shadows the field of the same name, so this lookup does not
        /// change the cached persona that getPersonaByEvaluacionPersonaEvaluado maintains.
        /// </summary>
        public async Task<Persona> getPersonaByRut(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscarById/personaByRut?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var persona = JsonConvert.DeserializeObject<Persona>(resultado.Content.ReadAsStringAsync().Result);
            return persona;
        }

        /// <summary>
        /// Posts under insertar and returns the server's boolean. The catch only rethrows, so HTTP
        /// and parsing failures reach the caller.
        /// </summary>
        public async Task<bool> alertaSubordinados(string json)
        {
            try
            {
                string url = "http://" + Ip + ":8080/encuestasrv/insertar/alertarSubordinados?tokenSesion=" + per.tokenSesion;
                HttpContent content = new StringContent(json);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var result = await client.PostAsync(url, content);
                var resultados = JsonConvert.DeserializeObject<bool>(result.Content.ReadAsStringAsync().Result);

                return resultados;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same shape as alertaSubordinados but posts to alertaGerencial.
        /// </summary>
        public async Task<bool> alertaGerencial(string json)
        {
            try
            {
                string url = "http://" + Ip + ":8080/encuestasrv/insertar/alertaGerencial?tokenSesion=" + per.tokenSesion;
                HttpContent content = new StringContent(json);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var result = await client.PostAsync(url, content);
                var resultados = JsonConvert.DeserializeObject<bool>(result.Content.ReadAsStringAsync().Result);

                return resultados;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns the cost-centre list from obtenerCentrosCostoEmpresa, or null for a null body.
        /// </summary>
        public async Task<List<CentroCosto>> getCentroCostosEmpresa(string json)
        {
            string url = "http://" + Ip + ":8080/encuestasrv/buscar/obtenerCentrosCostoEmpresa?tokenSesion=" + per.tokenSesion;
            HttpContent content = new StringContent(json);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var resultado = await client.PostAsync(url, content);
            var cCostos = JsonConvert.DeserializeObject<List<CentroCosto>>(resultado.Content.ReadAsStringAsync().Result);
            return cCostos;
        }
        /// <summary>
        /// Parses a single ReportPorcCumplimientoEvalArea object rather than a list. Any failure is
        /// rethrown to the caller.
        /// </summary>
        public async Task<ReportPorcCumplimientoEvalArea> getReporteGerencialArea(string json)
        {

            try {
                string url = "http://" + Ip + ":8080/encuestasrv/buscar/graficoPorcCumplimientoArea?tokenSesion=" + per.tokenSesion;
                HttpContent content = new StringContent(json);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var result = await client.PostAsync(url, content);
                var reporte = JsonConvert.DeserializeObject<ReportPorcCumplimientoEvalArea>(result.Content.ReadAsStringAsync().Result);

                return reporte;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Parses the body into a list of ReportGestionEval from reportGestionEval.
        /// </summary>
        public async Task<List<ReportGestionEval>> getGestionEval(string json)
        {
            try
            {
                string url = "http://" + Ip + ":8080/encuestasrv/buscar/reportGestionEval?tokenSesion=" + per.tokenSesion;
                HttpContent content = new StringContent(json);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var result = await client.PostAsync(url, content);
                
                var gestEval = JsonConvert.DeserializeObject<List<ReportGestionEval>>(result.Content.ReadAsStringAsync().Result);
                return gestEval;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns the evaluations that evaluacionesByProceso sends back, parsed into a list of
        /// Evaluacion.
        /// </summary>
        public async Task<List<Evaluacion>> getEvaluacionesByProceso(string json)
        {
            try
            {
                string url = "http://" + Ip + ":8080/encuestasrv/buscarById/evaluacionesByProceso?tokenSesion=" + per.tokenSesion;
                HttpContent content = new StringContent(json);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var result = await client.PostAsync(url, content);

                var evaluacionesbyProceso = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Negocio.Evaluacion>>(result.Content.ReadAsStringAsync().Result);
                return evaluacionesbyProceso;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns rows of ObjetivoMetaLogroPersonaCentrocosto from
        /// objetivosMetaLogroPersonasCentrocosto, parsed as a list.
        /// </summary>
        public async Task<List<ObjetivoMetaLogroPersonaCentrocosto>> getGestionObjetivo(string json)
        {
            try
            {
                string url = "http://" + Ip + ":8080/encuestasrv/buscar/objetivosMetaLogroPersonasCentrocosto?tokenSesion=" + per.tokenSesion;
                HttpContent content = new StringContent(json);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var result = await client.PostAsync(url, content);

                var gestObjet = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Negocio.ObjetivoMetaLogroPersonaCentrocosto>>(result.Content.ReadAsStringAsync().Result);
                return gestObjet;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<bool> NotificarPersonasParametrico(string json)
        {
            try
            {
                // This URL has no tokenSesion parameter and never reads per, so, like
                // ValidarUsuario and validarSesion, it can run while per is null.
                string url = "http://" + Ip + ":8080/encuestasrv/insertar/notificacionParametricaPersonas";
                HttpContent content = new StringContent(json);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var result = await client.PostAsync(url, content);
                var resultados = JsonConvert.DeserializeObject<bool>(result.Content.ReadAsStringAsync().Result);

                return resultados;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}

/*
 * A list of Respuesta that serializes itself to a JSON array with Newtonsoft.
 */
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
    public class RespuestaCollection : List<Respuesta>
    {
        public string Serializar()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
}

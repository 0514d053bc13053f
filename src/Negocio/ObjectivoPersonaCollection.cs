/*
 * A list of ObjetivoPersona that serializes its whole contents to a JSON string with
 * Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
    public class ObjectivoPersonaCollection : List<ObjetivoPersona>
    {
        public string Serializar()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}

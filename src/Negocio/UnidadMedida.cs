/*
 * Unit of measure with an id, a name and its Meta list. It is built empty or from JSON text,
 * serialized back to JSON and shown by its name.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ALRIREL.Negocio
{
    public class UnidadMedida
    {
        public int idUnidadMedida { get; set; }
        public string nombre { get; set; }
        public List<Meta> metas { get; set; }
        public UnidadMedida()
        {
            Init();
        }
        private void Init()
        {
            idUnidadMedida = 0;
            nombre = string.Empty ;
            // Unlike the other category types, metas starts null rather than empty, so code
            // reading it must check for null, and Serializar then writes it as null.
            metas = null;
        }
        public UnidadMedida(string json)
        {
            UnidadMedida descJson = JsonConvert.DeserializeObject<UnidadMedida>(json, new JsonConverter[] { new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "MM-dd-yyyy HH:mm:ss" } });

            idUnidadMedida = descJson.idUnidadMedida;
            nombre = descJson.nombre;
            metas = descJson.metas;
        }
        public string Serializar()
        {
            string json = JsonConvert.SerializeObject(this);
            return json;
        }
        public override string ToString()
        {
            return String.Format("{0}", this.nombre);
        }
    }
}

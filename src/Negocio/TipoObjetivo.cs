/*
 * Objective type with a weighting percentage, an Empresa and a gerencial byte. It can be built
 * empty or from JSON text, and is written back as JSON or shown by its name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace ALRIREL.Negocio
{
    public class TipoObjetivo
    {
        public int idTipoObjetivo { get; set; }

        public string nombre { get; set; }

        public decimal porcentajePonderacion {get;set;}
        public Empresa empresa { get; set; }

        public byte gerencial { get; set; }
        public TipoObjetivo()
        {
            Init();
        }
        private void Init()
        {
            idTipoObjetivo = 0;
            nombre = string.Empty ;
            porcentajePonderacion = 0;
            empresa = new Empresa();
            gerencial = 0;

        }
        public TipoObjetivo(string json)
        {
            // Json.NET fills a temporary instance made by the parameterless constructor, so values
            // absent from the text keep Init's defaults, such as a fresh Empresa, before being
            // copied over.
            TipoObjetivo descJson = JsonConvert.DeserializeObject<TipoObjetivo>(json, new JsonConverter[] { new IsoDateTimeConverter { DateTimeFormat = "MM-dd-yyyy HH:mm:ss" } });

            idTipoObjetivo = descJson.idTipoObjetivo;
            nombre = descJson.nombre;
            porcentajePonderacion = descJson.porcentajePonderacion;
            empresa = descJson.empresa;
            gerencial = descJson.gerencial;
        }
        public string Serializar()
        {
            string json = JsonConvert.SerializeObject(this);
            return json;
        }
        public override string ToString()
        {
            // Gives an empty string for an instance built with the parameterless constructor.
            return String.Format("{0}", this.nombre);
        }
    }
}

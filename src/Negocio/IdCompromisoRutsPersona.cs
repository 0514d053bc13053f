/*
 * Pairs a commitment id and a company id with a list of people. It serializes with the month-first
 * 24-hour date converter, so any dates inside the nested people follow that pattern.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE IdCompromisoRutsPersona
    //-------------------------------------------------------------------------
    public class IdCompromisoRutsPersona
    {
        private void Init()
        {
            // idEmpresa is not set here and starts at the int default 0.
            this.idCompromiso = 0;
            this.personas = new List<Persona>();
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR IdCompromisoRutsPersona
        //-------------------------------------------------------------------------
        public IdCompromisoRutsPersona()
        {
            this.Init();
        }

        //-------------------------------------------------------------------------
        //--FUNCIONES
        //-------------------------------------------------------------------------
        public string Serializar()
        {
            var jsonSerializerSettings = new JsonConverter[1];

            // This class has no DateTime of its own, so the converter only affects dates inside
            // the nested Persona objects.
            jsonSerializerSettings[0] = new IsoDateTimeConverter { DateTimeFormat = "MM-dd-yyyy HH:mm:ss" };

            return JsonConvert.SerializeObject(this, jsonSerializerSettings);
        }

        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idCompromiso { get; set; }
        public int idEmpresa { get; set; }
        public List<Persona> personas { get; set; }
    }
}

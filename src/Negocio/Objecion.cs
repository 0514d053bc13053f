/*
 * Records an objection text raised against a person's goal. It can be built from JSON using the
 * month-first 24-hour date converter.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ALRIREL.Negocio
{
    public class Objecion
    {
        private void Init()
        {
            this.idObjecion = 0;
            this.objetivoPersona = new ObjetivoPersona();
            this.descripcion = String.Empty;
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR Objecion
        //-------------------------------------------------------------------------
        public Objecion()
        {
            this.Init();
        }

        /// <summary>
        /// Parses into a temporary instance and copies the three properties. The converter only
        /// matters for dates inside the nested objetivoPersona. A null string makes Json.NET throw,
        /// and the JSON text null leaves des null, so the first copy throws.
        /// </summary>
        public Objecion(string json)
        {
            var des =
                JsonConvert.DeserializeObject<Objecion>(json,
                    new JsonConverter[] {new IsoDateTimeConverter {DateTimeFormat = "MM-dd-yyyy HH:mm:ss"}});
            this.idObjecion = des.idObjecion;
            this.objetivoPersona = des.objetivoPersona;
            this.descripcion = des.descripcion;
        }

        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idObjecion { get; set; }
        public string descripcion { get; set; }
        public ObjetivoPersona objetivoPersona { get; set; }
    }
}

/*
 * Represents a commitment with a due date, a description, an owner, linked people, the person
 * evaluation it belongs to and its resources, and converts it to and from JSON. Both directions
 * use the same month-first 24-hour date converter, so text written by Serializar parses back
 * through the string constructor. The parameterless constructor fills empty defaults through Init.
 * The string constructor parses into a temporary instance and copies its values over.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE Compromiso
    //-------------------------------------------------------------------------
    public class Compromiso
    {
        private void Init()
        {
            this.idCompromiso = 0;
            this.persona = new Persona();
            this.personas = new List<Persona>();
            this.fechaVencimiento = null;
            this.descripcion = String.Empty;
            this.evaluacionPersona = new EvaluacionPersona();
            this.recursoCompromisos = new List<RecursoCompromiso>();
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR Compromiso
        //-------------------------------------------------------------------------
        public Compromiso()
        {
            this.Init();
        }

        /// <summary>
        /// This constructor does not call Init; every serialized property is copied from the parsed
        /// instance, and properties missing from the JSON keep the defaults the temporary got from
        /// its own Init. A null string makes DeserializeObject throw, and the JSON text null yields
        /// a null des, so the first copy throws.
        /// </summary>
        public Compromiso(string json)
        {
            var des =
                JsonConvert.DeserializeObject<Compromiso>(json,
                    new JsonConverter[] { new IsoDateTimeConverter { DateTimeFormat = "MM-dd-yyyy HH:mm:ss" } });
            this.idCompromiso = des.idCompromiso;
            this.persona = des.persona;
            this.personas = des.personas;
            this.fechaVencimiento = des.fechaVencimiento;
            this.descripcion = des.descripcion;
            this.evaluacionPersona = des.evaluacionPersona;
            this.recursoCompromisos = des.recursoCompromisos;
        }

        //-------------------------------------------------------------------------
        //--FUNCIONES
        //-------------------------------------------------------------------------
        public string Serializar()
        {
            // The HH in this format is the 24-hour hour, so 14:30:00 is written as 14:30:00.
            var jsonSerializerSettings = new JsonConverter[1];

            jsonSerializerSettings[0] = new IsoDateTimeConverter { DateTimeFormat = "MM-dd-yyyy HH:mm:ss" };

            return JsonConvert.SerializeObject(this, jsonSerializerSettings);
        }

        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idCompromiso { get; set; }

        public DateTime? fechaVencimiento { get; set; }
        public string descripcion { get; set; }

        public Persona persona { get; set; }
        public EvaluacionPersona evaluacionPersona { get; set; }
        public List<Persona> personas { get; set; }
        public List<RecursoCompromiso> recursoCompromisos { get; set; }
        /// <summary>
        /// recCompromiso is left out of JSON in both directions and is set by neither constructor,
        /// so it stays null until other code assigns it.
        /// </summary>
        [JsonIgnore]
        public RecursoCompromiso recCompromiso { get; set; }
    }
}

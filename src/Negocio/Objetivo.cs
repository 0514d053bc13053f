/*
 * Describes a goal with its name, description, condition, creation and end dates, type, owner,
 * company and the people it is assigned to, and converts it to and from JSON. Init fills every
 * reference and leaves both dates null. The string constructor reads dates as MM-dd-yyyy HH:mm:ss,
 * while Serializar passes no converter and writes them in Json.NET's ISO form, so the two
 * directions do not share one date pattern.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
    public class Objetivo
    {
        private void Init()
        {
            this.idObjetivo = 0;
            this.persona = new Persona();
            this.empresa = new Empresa();
            this.nombre = String.Empty;
            this.descripcion = String.Empty;
            this.condicion = String.Empty;
            // Both dates are nullable and start null, so they are written as JSON null until set.
            this.fechaTermino = null;
            this.fechaCreacion = null;
            this.tipoObjetivo = new TipoObjetivo();
            this.objetivoPersonas = new List<ObjetivoPersona>();
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR Objetivo
        //-------------------------------------------------------------------------
        public Objetivo()
        {
            this.Init();
        }

        /// <summary>
        /// Copies every serialized property from the parsed instance, whose Init supplies defaults
        /// for anything missing. The JsonIgnore objetivoPersona is not copied and stays null.
        /// </summary>
        public Objetivo(string json)
        {
            var des =
                JsonConvert.DeserializeObject<Objetivo>(json,
                    new JsonConverter[]
                    {
                        new Newtonsoft.Json.Converters.IsoDateTimeConverter
                        {
                            // With HH, the 24-hour hour, a value such as 14:30:00 is read as 14:30.
                            DateTimeFormat = "MM-dd-yyyy HH:mm:ss"
                        }
                    });
           this.idObjetivo = des.idObjetivo;
            this.persona = des.persona;
            this.empresa = des.empresa;
            this.nombre = des.nombre;
            this.descripcion = des.descripcion;
            this.condicion = des.condicion;
            this.fechaTermino = des.fechaTermino;
            this.fechaCreacion = des.fechaCreacion;
            this.tipoObjetivo = des.tipoObjetivo;
            this.objetivoPersonas = des.objetivoPersonas;

        }

        //-------------------------------------------------------------------------
        //--FUNCIONES
        //-------------------------------------------------------------------------
        public string Serializar()
        {
            // Nested ObjetivoPersona items each hold an Objetivo. If one of them is this same
            // instance, Json.NET throws on the reference loop.
            return JsonConvert.SerializeObject(this);
        }

        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idObjetivo { get; set; }

        public string condicion { get; set; }
        public string descripcion { get; set; }

        public Empresa empresa { get; set; }

        public DateTime? fechaTermino { get; set; }
        public DateTime? fechaCreacion { get; set; }
        public TipoObjetivo tipoObjetivo { get; set; }
        public string nombre { get; set; }
        public Persona persona { get; set; }

        public List<ObjetivoPersona> objetivoPersonas { get; set; }
        /// <summary>
        /// Kept out of JSON and set by neither constructor, so it is null until app code assigns
        /// one of the goal's assignments to it.
        /// </summary>
        [JsonIgnore]
        public ObjetivoPersona objetivoPersona { get; set; }// objetivo asignado a una persona
    }
}

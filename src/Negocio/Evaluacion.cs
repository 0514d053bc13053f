/*
 * Describes an evaluation with its dates, name, grade, type, process, questions, people and
 * external evaluators. It also carries two values that never travel in JSON: personaEvaluada and
 * evaluacionPersonaEvaluado. Init creates every reference and list, so nothing starts null on the
 * parameterless path. The string constructor parses with a 24-hour month-first format and copies
 * only the serialized properties.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE EVALUACION
    //-------------------------------------------------------------------------
    public class Evaluacion
    {
        private void Init()
        {
            this.idEvaluacion = 0;
            // Both dates are non-nullable and start at DateTime.MinValue, midnight of year 1.
            this.fechaInicio = new DateTime();
            this.fechaTermino = new DateTime();
            this.nombre = string.Empty;
            this.gradoEvaluacion = new GradoEvaluacion();
            this.personas = new List<Persona>();
            this.tipoEvaluacion = new TipoEvaluacion();
            this.preguntas = new List<Pregunta>();
            // Constructing an Evaluacion also builds a GradoEvaluacion whose list of evaluations
            // is empty, so construction does not recurse.
            this.proceso = new Proceso();
            this.evaluacionPersonaEvaluado = new EvaluacionPersonaEvaluado();
            this.evaluacionPersonaExternos = new List<EvaluacionPersonaExterno>();
            this.personaEvaluada = new Persona();
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR EVALUACION
        //-------------------------------------------------------------------------
        public Evaluacion()
        {
            this.Init();
        }

        /// <summary>
        /// This constructor does not call Init and copies only the serialized properties. As a
        /// result, personaEvaluada and evaluacionPersonaEvaluado, which JsonIgnore keeps out of the
        /// JSON, are null afterwards rather than empty objects. A null string makes Json.NET throw.
        /// </summary>
        public Evaluacion(string json)
        {
            var des = JsonConvert.DeserializeObject<Evaluacion>(json,
                new JsonConverter[]
                {
                    new Newtonsoft.Json.Converters.IsoDateTimeConverter
                    {
                        // HH is the 24-hour hour, so 14:30:00 is read as 14:30, as in Empresa,
                        // Compromiso and Objetivo.
                        DateTimeFormat = "MM-dd-yyyy HH:mm:ss"
                    }
                });

            this.idEvaluacion = des.idEvaluacion;
            this.fechaInicio = des.fechaInicio;
            this.fechaTermino = des.fechaTermino;
            this.nombre = des.nombre;
            this.gradoEvaluacion = des.gradoEvaluacion;
            this.personas = des.personas;
            this.tipoEvaluacion = des.tipoEvaluacion;
            this.preguntas = des.preguntas;
            this.proceso = des.proceso;
            this.evaluacionPersonaExternos = des.evaluacionPersonaExternos;        
        }

        //-------------------------------------------------------------------------
        //--FUNCIONES
        //-------------------------------------------------------------------------
        public override string ToString()
        {
            // Shows only the name; a null name gives an empty string.
            return $"{this.nombre}";
        }
      
        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idEvaluacion { get; set; }
        public DateTime fechaInicio { get; set; }
        public DateTime fechaTermino { get; set; }
        public string nombre { get; set; }
        public GradoEvaluacion gradoEvaluacion { get; set; }
        public List<Persona> personas { get; set; }
        public Proceso proceso { get; set; }
        public TipoEvaluacion tipoEvaluacion { get; set; }
        public List<Pregunta> preguntas { get; set; }
        public List<EvaluacionPersonaExterno> evaluacionPersonaExternos { get; set; }

        /// <summary>
        /// JsonIgnore keeps both of these out of serialization and parsing, so they only hold
        /// values assigned inside the app.
        /// </summary>
        [JsonIgnore]
        public Persona personaEvaluada { get; set; }
        [JsonIgnore]
        public EvaluacionPersonaEvaluado evaluacionPersonaEvaluado { get; set; }
    }
}

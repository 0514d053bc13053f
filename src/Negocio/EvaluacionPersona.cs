/*
 * Ties a person evaluation key to its commitments and people. Init creates a fresh key and empty
 * lists, and Serializar writes the object as JSON with default settings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE EvaluacionPersona
    //-------------------------------------------------------------------------
    public class EvaluacionPersona
    {
        private void Init()
        {
            this.id = new EvaluacionPersonaPK();
            // Each Compromiso built by its own constructor creates a separate EvaluacionPersona
            // with an empty commitment list, so construction does not recurse. A commitment whose
            // evaluacionPersona is set back to this instance makes Serializar throw on the loop.
            this.compromisos = new List<Compromiso>();
            this.personas = new List<Persona>();
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR EvaluacionPersona
        //-------------------------------------------------------------------------
        public EvaluacionPersona()
        {
            this.Init();
        }

        //-------------------------------------------------------------------------
        //--FUNCIONES
        //-------------------------------------------------------------------------
        public string Serializar()
        {
            return JsonConvert.SerializeObject(this);
        }

        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public EvaluacionPersonaPK id { get; set; }
        public List<Compromiso> compromisos { get; set; }
        public List<Persona> personas { get; set; }
    }
}

/*
 * Holds a list of Respuesta items under a composite key object. Init starts with a zeroed key and
 * an empty list, and Serializar writes both with Json.NET defaults.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE EvaluacionPersonaEvaluado
    //-------------------------------------------------------------------------
    public class EvaluacionPersonaEvaluado
    {
        private void Init()
        {
            // The key is an object, not an int, so it serializes as a nested JSON object with its
            // three numeric parts.
            this.id = new EvaluacionPersonaEvaluadoPK();
            this.respuestas = new List<Respuesta>();
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR EvaluacionPersonaEvaluado
        //-------------------------------------------------------------------------
        public EvaluacionPersonaEvaluado()
        {
            this.Init();
        }

        //-------------------------------------------------------------------------
        //--FUNCIONES
        //-------------------------------------------------------------------------
        public string Serializar()
        {
            // No date converter is passed, so any dates inside the answers are written in
            // Json.NET's default ISO form.
            return JsonConvert.SerializeObject(this);
        }

        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public EvaluacionPersonaEvaluadoPK id { get; set; }
        public List<Respuesta> respuestas { get; set; }
    }
}

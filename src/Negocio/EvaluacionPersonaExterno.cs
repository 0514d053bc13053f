/*
 * Represents one evaluation linked to an evaluated person and an external person, identified by a
 * three-integer composite key. The constructor gives every property a new empty object, so none
 * starts as null.
 */
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
   public class EvaluacionPersonaExterno
    {
        public EvaluacionPersonaExternoPK id { get; set; }
        public Evaluacion evaluacion { get; set; }
        public Persona persona { get; set; }
        public PersonaExterno personaExterno { get; set; }
        public List<RespuestaExterno> respuestaExterno { get; set; }

        public EvaluacionPersonaExterno()
        {
            this.id = new EvaluacionPersonaExternoPK();
            this.respuestaExterno = new List<RespuestaExterno>();
            this.evaluacion = new Evaluacion();
            this.persona = new Persona();
            this.personaExterno = new PersonaExterno();
            this.respuestaExterno = new List<RespuestaExterno>();
        }
    }

    /// <summary>
    /// Composite key made of an evaluation id and two rut values. The constructor sets all three to
    /// zero.
    /// </summary>
    public class EvaluacionPersonaExternoPK
    {
        public int idEvaluacion { get; set; }
        public int rutEvaluado { get; set; }
        public int rutExterno { get; set; }
        public EvaluacionPersonaExternoPK()
        {
            this.idEvaluacion = 0;
            this.rutEvaluado = 0;
            this.rutExterno = 0;
        }
    }
}

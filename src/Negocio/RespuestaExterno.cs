/*
 * One external answer: id, text value, owning EvaluacionPersonaExterno and question.
 */
using System;

namespace ALRIREL.Negocio
{
    public class RespuestaExterno
    {
        public int idRespuesta { get; set; }
        public string valor { get; set; }

        public EvaluacionPersonaExterno evaluacionPersonaExterno { get; set; }
        public Pregunta pregunta { get; set; }

        /// <summary>
        /// The new Pregunta starts with an empty respuestaExternos list, so it does not link back
        /// here.
        /// </summary>
        public RespuestaExterno()
        {
            this.idRespuesta = 0;
            this.valor = String.Empty;

            this.evaluacionPersonaExterno = new EvaluacionPersonaExterno();
            this.pregunta = new Pregunta();

        }
    }
}

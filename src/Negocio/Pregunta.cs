/*
 * Models one question with its id, text, owning evaluation, item, type, and the regular and
 * external answers given to it.
 */
using System;
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
    public class Pregunta
    {
        public int idPregunta { get; set; }
        public string texto { get; set; }

        public Evaluacion evaluacion { get; set; }
        public List<Respuesta> respuestas { get; set; }

        public ItemPregunta itemPregunta { get; set; }
        public TipoPregunta tipoPregunta { get; set; }
        public List<RespuestaExterno> respuestaExternos { get; set; }
        /// <summary>
        /// Fills every member with a non-null default (id 0, empty text, new related objects, empty
        /// lists) so nested members can be read without null checks.
        /// </summary>
        public Pregunta()
        {
            this.idPregunta = 0;
            this.texto = String.Empty;
            this.evaluacion = new Evaluacion();
            this.respuestas = new List<Respuesta>();
            this.itemPregunta = new ItemPregunta();
            this.tipoPregunta = new TipoPregunta();
            this.respuestaExternos = new List<RespuestaExterno>();
        }
    }
}

/*
 * Names an evaluation grade and lists the evaluations of that grade, starting with id 0, an empty
 * name and an empty list. It has no JSON helper.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ALRIREL.Negocio
{
    public class GradoEvaluacion
    {
        private void Init()
        {
            this.idGradoEvaluacion = 0;
            this.nombre = String.Empty;
            // Evaluacion.Init creates a GradoEvaluacion, but this list starts empty, so the two
            // constructors do not call each other endlessly.
            this.evaluacions = new List<Evaluacion>();
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR GradoEvaluacion
        //-------------------------------------------------------------------------
        public GradoEvaluacion()
        {
            this.Init();
        }

        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idGradoEvaluacion { get; set; }

        public string nombre { get; set; }
        public List<Evaluacion> evaluacions { get; set; }
    }
}

/*
 * Names a question item and lists its questions. Init gives an id of 0, an empty name and an empty
 * list, so questions can be added without a null check.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE ItemPregunta
    //-------------------------------------------------------------------------
    public class ItemPregunta
    {
        private void Init()
        {
            this.idItemPregunta = 0;
            this.nombre = String.Empty;
       
            // Each item gets its own list, so two items never share one question list.
            this.preguntas = new List<Pregunta>();
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR ItemPregunta
        //-------------------------------------------------------------------------
        public ItemPregunta()
        {
            this.Init();
        }


        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idItemPregunta { get; set; }

        public string nombre { get; set; }

        public List<Pregunta> preguntas { get; set; }
    }
}

/*
 * Question category record. The parameterless constructor runs Init, which sets id 0, an empty
 * name and an empty Pregunta list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ALRIREL.Negocio
{
    public class TipoPregunta
    {
        public int idTipoPregunta { get; set; }
        public string nombre { get; set; }
        public List<Pregunta> preguntas { get; set; }
        public TipoPregunta()
        {
            Init();
        }
        private void Init()
        {
            idTipoPregunta = 0;
            nombre = string.Empty ;
            preguntas = new List<Pregunta>();
        }
    }
}

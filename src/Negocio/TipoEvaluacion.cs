/*
 * Evaluation category record. It defaults to id 0, an empty name and an empty Evaluacion list, and
 * writes itself out as JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;


namespace ALRIREL.Negocio
{
    public class TipoEvaluacion
    {
        public int idTipoEvaluacion { get; set; }
        public string nombre { get; set; }
        public List<Evaluacion> evaluacions { get; set; }

        public TipoEvaluacion()
        {

            idTipoEvaluacion = 0;
            nombre = string.Empty ;
            evaluacions = new List<Evaluacion>();
        }
        public string Serializar()
        {
            // Json.NET's default settings are used, so the whole evaluacions list goes into the
            // output.
            string json = JsonConvert.SerializeObject(this);
            return json;
        }
    }
}

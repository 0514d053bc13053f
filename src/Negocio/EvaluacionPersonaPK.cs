/*
 * A two-part integer key, an id and a rut, both starting at 0, that serializes to a small flat
 * JSON object.
 */
using Newtonsoft.Json;

namespace ALRIREL.Negocio
{
    /// <summary>
    /// EvaluacionPersona uses this as its id, so in that class's JSON it appears as a nested object
    /// rather than a number.
    /// </summary>
    public class EvaluacionPersonaPK
    {
        private void Init()
        {
            this.idEvaluacionPersona = 0;
            this.rutEvaluador = 0;
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR EvaluacionPersonaPK
        //-------------------------------------------------------------------------
        public EvaluacionPersonaPK()
        {
            this.Init();
        }

        //-------------------------------------------------------------------------
        //--FUNCIONES
        //-------------------------------------------------------------------------
        public string Serializar()
        {
            // Written with defaults; for example, id 3 and rut 9 give
            // {"idEvaluacionPersona":3,"rutEvaluador":9}.
            return JsonConvert.SerializeObject(this);
        }

        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idEvaluacionPersona { get; set; }
        public int rutEvaluador { get; set; }
    }
}

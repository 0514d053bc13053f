/*
 * A composite key of three integers: an id plus two rut values. All three start at 0 and are
 * serialized as plain JSON numbers.
 */
using Newtonsoft.Json;

namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE EvaluacionPersonaEvaluadoPK
    //-------------------------------------------------------------------------
    public class EvaluacionPersonaEvaluadoPK
    {
        private void Init()
        {
            // Being ints, these parts hold whole numbers from -2,147,483,648 to 2,147,483,647. A
            // key that was never filled in reads as 0, 0, 0.
            this.idEvaluacionPersonaEvaluados = 0;
            this.rutEvaluadoEvaluacion = 0;
            this.rutEvaluadorEvaluacion = 0;
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR EvaluacionPersonaEvaluadoPK
        //-------------------------------------------------------------------------
        public EvaluacionPersonaEvaluadoPK()
        {
            this.Init();
        }

        //-------------------------------------------------------------------------
        //--FUNCIONES
        //-------------------------------------------------------------------------
        public string Serializar()
        {
            // With only int members, no date converter is needed; a fresh key gives three
            // properties, all 0.
            return JsonConvert.SerializeObject(this);
        }

        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idEvaluacionPersonaEvaluados { get; set; }
        public int rutEvaluadorEvaluacion { get; set; }
        public int rutEvaluadoEvaluacion { get; set; }
    }
}

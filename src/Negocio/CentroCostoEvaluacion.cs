/*
 * Pairs one cost centre with one evaluation, both created empty by Init so neither starts null. It
 * has no JSON helper of its own.
 */
namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE CentroCostoEvaluacion
    //-------------------------------------------------------------------------
    public class CentroCostoEvaluacion
    {
        private void Init()
        {
            // Inside this class, the CentroCosto on the left is the property, while new
            // CentroCosto() still resolves to the type.
            this.CentroCosto = new CentroCosto();
            this.evaluacion = new Evaluacion();
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR CentroCostoEvaluacion
        //-------------------------------------------------------------------------
        public CentroCostoEvaluacion()
        {
            this.Init();
        }


        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public CentroCosto CentroCosto { get; set; }
        public Evaluacion evaluacion { get; set; }
    }
}

/*
 * Holds fulfilled and unfulfilled counts and a compliance percentage, all decimal, for one
 * CentroCosto.
 */
namespace ALRIREL.Negocio
{
    public class ReportPorcCumplimientoEvalArea
    {
        public CentroCosto cc { get; set; }
        public decimal cantCumplidas { get; set; }
        public decimal cantNoCumplidas { get; set; }
        public decimal porcCumplimiento { get; set; }
    }
}

/*
 * Per-person report row of answered and unanswered counts; Newtonsoft JSON output omits
 * porcCumplimiento.
 */
namespace ALRIREL.Negocio
{
    public class ReportGestionEval
    {
        public Persona per { get; set; }
        public decimal cantContestadas { get; set; }
        public decimal cantNoContestadas { get; set; }
        [Newtonsoft.Json.JsonIgnore()]
        public decimal porcCumplimiento { get; set; }
        public string texto { get; set; }

    }
}

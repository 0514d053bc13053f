/*
 * Pairs an evaluation id with a question item id, both starting at 0. It has only public
 * properties and a parameterless constructor, which lets Json.NET build or write it directly.
 */
using Newtonsoft.Json;

namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE IdEvaluacionItemPregunta
    //-------------------------------------------------------------------------
    public class IdEvaluacionItemPregunta
    {
        private void Init()
        {
            // Setting both ids to 0 matches the int default, so an unset pair reads as 0 and 0.
            this.idEvaluacion = 0;
            this.idItemPregunta = 0;
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR IdEvaluacionItemPregunta
        //-------------------------------------------------------------------------
        public IdEvaluacionItemPregunta()
        {
            this.Init();
        }
        
        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idEvaluacion { get; set; }
        public int idItemPregunta { get; set; }
    }
}

/*
 * A flat row that joins a goal with its target, achievement, end date, the involved person's rut
 * and names, and a unit description. It has no nested objects and no JSON helper.
 */
using System;

namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE OBJETIVO META LOGRO PERSONA CENTROCOSTO
    //-------------------------------------------------------------------------
    public class ObjetivoMetaLogroPersonaCentrocosto
    {
        /// <summary>
        /// nombreObjetivo is not set here, so it stays null after construction, while the other
        /// strings start empty.
        /// </summary>
        private void Init()
        {      
            this.nombreInvolucrado = String.Empty;
            this.idObjetivo = 0;
            // These two are floats, which keep about seven significant digits, so 16777217 is
            // stored as 16777216.
            this.metaObjetivo = 0;
            this.metaLogroObjetivo = 0;
            // fechaTerminoObjetivo is non-nullable and starts at DateTime.MinValue.
            this.fechaTerminoObjetivo = new DateTime();
            this.rutInvolucradoObjetivo = 0;          
            this.nombreInvolucrado = String.Empty;
            this.apellidoPaternoInvolucrado = string.Empty;
            this.apellidoMaternoInvolucrado = string.Empty;
            this.descUMedida = String.Empty;
       }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR OBJETIVO META LOGRO PERSONA CENTROCOSTO
        //-------------------------------------------------------------------------
        public ObjetivoMetaLogroPersonaCentrocosto()
        {
            this.Init();
        }
        
               //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public String nombreObjetivo { get; set; }
        public int idObjetivo { get; set; }
        public float metaObjetivo { get; set; }
        public float metaLogroObjetivo { get; set; }
        public DateTime fechaTerminoObjetivo { get; set; }
        public int rutInvolucradoObjetivo { get; set; }
        public String nombreInvolucrado { get; set; }
        public string apellidoPaternoInvolucrado { get; set; }
        public string apellidoMaternoInvolucrado { get; set; }
        public String descUMedida { get; set; }
    }
}

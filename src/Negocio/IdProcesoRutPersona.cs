/*
 * Pairs a process id with a rut value, both ints starting at 0. It has no JSON helper of its own.
 */
using Newtonsoft.Json;

namespace ALRIREL.Negocio
{
    /// <summary>
    /// Its public setters and parameterless constructor are all Json.NET needs to build it from
    /// JSON or write it out.
    /// </summary>
    public class IdProcesoRutPersona
    {
        private void Init()
        {
            this.idProceso = 0;
            this.rut = 0;
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR IdProcesoRutPersona
        //-------------------------------------------------------------------------
        public IdProcesoRutPersona()
        {
            this.Init();
        }

        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idProceso { get; set; }
        public int rut { get; set; }
    }
}

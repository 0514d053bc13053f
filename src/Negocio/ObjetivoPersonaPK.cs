/*
 * A two-part integer key for a person's goal assignment, made of an id and a rut. It can be built
 * from JSON or written back to it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE ObjetivoPersonaPK
    //-------------------------------------------------------------------------
    public class ObjetivoPersonaPK
    {
        private void Init()
        {
            this.idObjetivoPersona = 0;
            this.rutInvolucradoObjetivo = 0;
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR ObjetivoPersonaPK
        //-------------------------------------------------------------------------
        public ObjetivoPersonaPK()
        {
            this.Init();
        }

        /// <summary>
        /// Parses into a temporary key and copies both ints; the date converter has nothing to act
        /// on here. A property missing from the JSON keeps 0 from the temporary's Init, and the
        /// JSON text null leaves des null, so the copy throws.
        /// </summary>
        public ObjetivoPersonaPK(string json)
        {
            var des =
                JsonConvert.DeserializeObject<ObjetivoPersonaPK>(json,
                    new JsonConverter[] { new IsoDateTimeConverter { DateTimeFormat = "MM-dd-yyyy hh:mm:ss" } });
            this.idObjetivoPersona = des.idObjetivoPersona;
            this.rutInvolucradoObjetivo = des.rutInvolucradoObjetivo;
        }

        //-------------------------------------------------------------------------
        //--FUNCIONES
        //-------------------------------------------------------------------------
        public string Serializar()
        {
            // Written with defaults; for example, id 5 and rut 7 give
            // {"idObjetivoPersona":5,"rutInvolucradoObjetivo":7}.
            string o = JsonConvert.SerializeObject(this);
            return o;
        }

        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idObjetivoPersona { get; set; }

        public int rutInvolucradoObjetivo { get; set; }
    }
}

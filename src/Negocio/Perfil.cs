/*
 * Names a profile and can list its contracts, and converts it to and from JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE PERFIL
    //-------------------------------------------------------------------------
    public class Perfil
    {
        /// <summary>
        /// contratos is not set here, so a new profile has a null list rather than an empty one,
        /// and that list is serialized as null.
        /// </summary>
        private void Init()
        {
            this.idPerfil = 0;
            this.nombre = string.Empty;
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR PERFIL
        //-------------------------------------------------------------------------
        public Perfil()
        {
            this.Init();
        }

        /// <summary>
        /// Copies only the id and name, so contratos stays null even when the JSON contains a list
        /// of contracts.
        /// </summary>
        public Perfil(string json)
        {
            var des =
                JsonConvert.DeserializeObject<Perfil>(json,
                    new JsonConverter[] { new IsoDateTimeConverter { DateTimeFormat = "MM-dd-yyyy HH:mm:ss" } });

            this.idPerfil = des.idPerfil;
            this.nombre = des.nombre;
        }

        //-------------------------------------------------------------------------
        //--FUNCIONES
        //-------------------------------------------------------------------------
        public string Serializar()
        {
            // Written with defaults; a contract whose perfil points back to this same instance
            // forms a loop that makes Json.NET throw.
            return JsonConvert.SerializeObject(this);
        }

        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idPerfil { get; set; }
        public string nombre { get; set; }
        public List<Contrato> contratos { get; set; }
    }
}

/*
 * Describes a contract that links a person, a profile, a cost centre and a company, with its load,
 * creation, start and end dates. It serializes to JSON with the month-first 24-hour date format.
 * Init sets only the id, so all dates and every linked object start null and are written as JSON
 * null until assigned.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE CONTRATO
    //-------------------------------------------------------------------------
    public class Contrato
    {
        private void Init()
        {
            // Only the id is set; the linked objects are not created, so code reading
            // contrato.empresa or contrato.perfil must expect null on a fresh instance.
            this.idContrato = 0;
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR CONTRATO
        //-------------------------------------------------------------------------
        public Contrato()
        {
            this.Init();
        }

        //-------------------------------------------------------------------------
        //--FUNCIONES
        //-------------------------------------------------------------------------
        public string Serializar()
        {
            var jsonSerializerSettings = new JsonConverter[1];

            // HH is the 24-hour hour, so a 14:30:00 start date is written as 14:30:00.
            jsonSerializerSettings[0] = new IsoDateTimeConverter { DateTimeFormat = "MM-dd-yyyy HH:mm:ss" };

            return JsonConvert.SerializeObject(this, jsonSerializerSettings);
        }

        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idContrato { get; set; }
        public DateTime? fechaCarga { get; set; }
        public DateTime? fechaCreacion { get; set; }
        public DateTime? fechaInicio { get; set; }
        public DateTime? fechaFin { get; set; }

        public CentroCosto centroCosto { get; set; }
        public Empresa empresa { get; set; }
        public Persona persona { get; set; }
        public Perfil perfil { get; set; }
        /// <summary>
        /// This flag is an int rather than a bool, so the JSON carries a number; it starts at the
        /// int default 0.
        /// </summary>
        public int isAdminRecursos { get; set; }
    }
}

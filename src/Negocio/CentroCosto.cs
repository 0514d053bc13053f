/*
 * Holds one cost centre with its flags, load date, parent link, owning company and contracts, and
 * turns it into JSON for the server. The constructor runs Init, so every reference starts as an
 * empty object or an empty list rather than null. Serializar writes the whole graph, including the
 * nested company and contracts, with one fixed date format.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE CentroCosto
    //-------------------------------------------------------------------------
    public class CentroCosto
    {
        /// <summary>
        /// Called only from the constructor. fechaCarga starts null and is written as JSON null
        /// until it is set, while empresa and contratos start as fresh empty instances.
        /// </summary>
        private void Init()
        {
            this.idCc = 0;
            this.activo = 0;
            this.centroCosto = String.Empty;
            this.estadoExterno = 0;
            this.fechaCarga = null;
            this.idCentroCostoSuperior = 0;
            this.empresa = new Empresa();
            this.contratos = new List<Contrato>();
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR CentroCosto
        //-------------------------------------------------------------------------
        public CentroCosto()
        {
            this.Init();
        }

        //-------------------------------------------------------------------------
        //--FUNCIONES
        //-------------------------------------------------------------------------
        public string Serializar()
        {
            var jsonSerializerSettings = new JsonConverter[1];

            // MM-dd-yyyy puts the month first, and HH is the 24-hour hour, so a time of 14:30:00
            // is written as 14:30:00.
            jsonSerializerSettings[0] = new IsoDateTimeConverter { DateTimeFormat = "MM-dd-yyyy HH:mm:ss" };

            // The nested Empresa and every Contrato are written too, and their dates pass through
            // the same converter. If a contract points back to this same instance, Json.NET's
            // default loop handling throws instead of writing the cycle.
            return JsonConvert.SerializeObject(this, jsonSerializerSettings);
        }

        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idCc { get; set; }
        public int activo { get; set; }
        public string centroCosto { get; set; }
        public int estadoExterno { get; set; }
        public DateTime? fechaCarga { get; set; }
        public int idCentroCostoSuperior { get; set; }
        public Empresa empresa { get; set; }
        public List<Contrato> contratos { get; set; }
    }
}

/*
 * Models a company with its contact, tax id, active flag and the collections that hang from it:
 * cost centres, contracts, messages, goals, external people, processes and goal types. Init gives
 * every list an empty instance and gives the load date the minimum DateTime, so a fresh object
 * serializes without nulls. The string constructor reads dates as MM-dd-yyyy HH:mm:ss. Serializar
 * passes no converter, so it writes fechaCarga in Json.NET's default ISO form instead of that
 * pattern.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE EMPRESA
    //-------------------------------------------------------------------------
    public class Empresa
    {
        private void Init()
        {
            this.id = 0;
            this.contacto = String.Empty;
            // new DateTime() is DateTime.MinValue, midnight of year 1. Because fechaCarga is not
            // nullable, it is never null, and a fresh instance serializes this minimum value.
            this.fechaCarga = new DateTime();
            this.nombre = String.Empty;
            this.rut = String.Empty;
            this.activo = 0;

            this.centroCostos = new List<CentroCosto>();
            this.contratos = new List<Contrato>();
            this.mensajes = new List<Mensaje>();
            this.objetivos = new List<Objetivo>();
            this.personaExternos = new List<PersonaExterno>();
            this.procesos = new List<Proceso>();
            this.tipoObjetivos = new List<TipoObjetivo>();
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR EMPRESA
        //-------------------------------------------------------------------------
        public Empresa()
        {
            this.Init();
        }

        /// <summary>
        /// Parses into a temporary Empresa, which runs Init, and then copies all thirteen
        /// properties. Anything missing from the JSON keeps the temporary's empty default. A null
        /// string makes Json.NET throw.
        /// </summary>
        public Empresa(string json)
        {
            var des =
                JsonConvert.DeserializeObject<Empresa>(json,
                    new JsonConverter[] { new IsoDateTimeConverter { DateTimeFormat = "MM-dd-yyyy HH:mm:ss" } });

            this.id = des.id;
            this.contacto = des.contacto;
            this.fechaCarga = des.fechaCarga;
            this.nombre = des.nombre;
            this.rut = des.rut;
            this.activo = des.activo;

            this.centroCostos = des.centroCostos;
            this.contratos = des.contratos;
            this.mensajes = des.mensajes;
            this.objetivos = des.objetivos;
            this.personaExternos = des.personaExternos;
            this.procesos = des.procesos;
            this.tipoObjetivos = des.tipoObjetivos;
        }

        //-------------------------------------------------------------------------
        //--FUNCIONES
        //-------------------------------------------------------------------------
        public string Serializar()
        {
            // The nested cost centres, contracts, messages and goals are serialized along with the
            // company. If any of them points back to this same instance, Json.NET throws on the
            // reference loop.
            return JsonConvert.SerializeObject(this);
        }

        public override string ToString()
        {
            // Interpolating a null nombre yields an empty string rather than throwing.
            return $"{this.nombre}";
        }


        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int id { get; set; }
        public int activo { get; set; }
        public string contacto { get; set; }
        public DateTime fechaCarga { get; set; }
        public string nombre { get; set; }
        public string rut { get; set; }
        public List<TipoObjetivo> tipoObjetivos { get; set; }
        public List<CentroCosto> centroCostos { get; set; }
        public List<Contrato> contratos { get; set; }
        public List<Mensaje> mensajes { get; set; }
        public List<Objetivo> objetivos { get; set; }
        public List<PersonaExterno> personaExternos { get; set; }
        public List<Proceso> procesos { get; set; }
    }
}

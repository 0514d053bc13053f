/*
 * Holds one person's identity, contact, credential, token and date fields together with lists of
 * related records, and builds itself either empty or from JSON text. The parameterless constructor
 * runs Init, so strings start empty and most lists start empty. The JSON constructor instead
 * deserializes into a temporary Persona and copies its fields across, reading dates in a fixed
 * month-first format.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ALRIREL.Negocio
{
	/// <summary>
	/// Definicion de la clase <c>Persona</c> misma que realiza el mapeo a la tabal persona
	/// </summary>
	/// <version>2017/08/30-11:10</version>
	public class Persona
    {
        public int rut { get; set; }
        public string apPaterno { get; set; }
        public string apMaterno { get; set; }
        public string clave { get; set; }
        public string dv { get; set; }
        public string email { get; set; }
        public Nullable<System.DateTime> fechaActividadToken { get; set; }
        public Nullable<System.DateTime> fechaCarga { get; set; }
        public Nullable<System.DateTime> fechaNacimiento { get; set; }
        public string nombres { get; set; }
        public string telefono { get; set; }
        public string tokenMovil { get; set; }
        public string tokenSesion { get; set; }
        public List<Compromiso> compromisos1 { get; set; }
        public List<Compromiso> compromisos2 { get; set; }
        public List<Contrato> contratos { get; set; }
        public List<Evaluacion> evaluacions { get; set; }
        public List<EvaluacionPersonaExterno> evaluacionPersonaExternos { get; set; }       
        public List<NotificacionPersona> notificacionPersonas { get; set; }
        public List<Objetivo> objetivos { get; set; }
        public List<ObjetivoPersona> objetivoPersonas { get; set; }
        public List<EvaluacionPersona> evaluacionPersonas { get; set; }

        public Persona()
        {
            Init();
        }
        /// <summary>
        /// Gives text fields empty strings, dates null and rut zero; evaluacions and
        /// evaluacionPersonaExternos are not assigned here, so they start null after default
        /// construction.
        /// </summary>
        void Init()
        {
            rut = 0;
            dv = string.Empty;
            nombres = string.Empty;
            apPaterno = string.Empty;
            apMaterno = string.Empty;
            fechaNacimiento = null;
            telefono = string.Empty;
            clave = string.Empty;
            email = string.Empty;
            tokenMovil = string.Empty;
            tokenSesion = string.Empty;
            fechaActividadToken = null;
            fechaCarga = null;
            compromisos1 = new List<Compromiso>();
            compromisos2 = new List<Compromiso>();
            contratos = new List<Contrato>();
            evaluacionPersonas = new List<EvaluacionPersona> ();
            notificacionPersonas = new List<NotificacionPersona>();
            objetivos = new List<Objetivo>();
            objetivoPersonas = new List<ObjetivoPersona>();
        }
        /// <summary>
        /// Constructor de la clase <c>persona</c> la cual recibe como parámetro un JSON a partir del cual deserealizará  y mapeara a la clase persona.
        /// </summary>
        /// <param name="json">Objeto de tipo JSON del cual se obtendrán los datos y se traspasaran al objeto persona</param>
        public Persona(string json)
        {
            // Dates in the JSON must be written month-day-year with a 24-hour clock, with dashes
            // and colons as shown, and this one format applies to all three nullable date fields.
            JsonConverter[] converters = { new IsoDateTimeConverter { DateTimeFormat = "MM-dd-yyyy HH:mm:ss" }  };
            // Newtonsoft builds the temporary object through the parameterless constructor, so
            // fields missing from the JSON keep the Init defaults; JSON text that is the literal
            // null yields a null persona, and the copying below then throws.
            Persona persona = JsonConvert.DeserializeObject<Persona>(json, converters);
            this.rut = persona.rut;
            this.dv = persona.dv;
            this.nombres = persona.nombres;
            this.apPaterno = persona.apPaterno;
            this.apMaterno = persona.apMaterno;
            this.fechaNacimiento = persona.fechaNacimiento;
            this.telefono = persona.telefono;
            this.clave = persona.clave;
            this.email = persona.email;
            this.tokenMovil = persona.tokenMovil;
            this.tokenSesion = persona.tokenSesion;
            this.fechaActividadToken = persona.fechaActividadToken;
            this.fechaCarga = persona.fechaCarga;
            // The lists are taken by reference from the temporary object; evaluacions and
            // evaluacionPersonaExternos are not copied, so on this path they stay null even when
            // the JSON holds them.
            this.compromisos1 = persona.compromisos1;
            this.compromisos2 = persona.compromisos2;
            this.contratos = persona.contratos;
            this.evaluacionPersonas = persona.evaluacionPersonas;
            this.notificacionPersonas = persona.notificacionPersonas;
            this.objetivos = persona.objetivos;
            this.objetivoPersonas = persona.objetivoPersonas;
        }

		public override string ToString()
		{
            // Joins given names and paternal surname with one space; on a default instance both
            // are empty, so the result is a single space.
            return string.Format("{0} {1}", nombres, apPaterno);
		}

	}
}

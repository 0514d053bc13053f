/*
 * Records one notification to a person: send date, sender and recipient flags, a personal message,
 * its state, the message it carries and the person. Init creates every reference, so none starts
 * null.
 */
using Newtonsoft.Json;
using System;

namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE NotificacionPersona
    //-------------------------------------------------------------------------
    public class NotificacionPersona
    {
        private void Init()
        {
            this.idNotificacion = 0;
            // fechaEnvio is not nullable and starts at DateTime.MinValue, midnight of year 1.
            this.fechaEnvio = new DateTime();
            this.isDestinatario = 0;
            this.mensajePersonal = String.Empty;
            this.isRemitente = 0;
            this.estadoNotificacion = new EstadoNotificacion();
            this.mensaje = new Mensaje();
            this.persona = new Persona();
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR NotificacionPersona
        //-------------------------------------------------------------------------
        public NotificacionPersona()
        {
            this.Init();
        }

        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idNotificacion { get; set; }
        public DateTime fechaEnvio { get; set; }
        /// <summary>
        /// These flags are short rather than bool, so the JSON carries numbers for them; both start
        /// at 0.
        /// </summary>
        public short isDestinatario { get; set; }
        public short isRemitente { get; set; }
        public string mensajePersonal { get; set; }
        public EstadoNotificacion estadoNotificacion { get; set; }
        public Mensaje mensaje { get; set; }
        public Persona persona { get; set; }
    }
}

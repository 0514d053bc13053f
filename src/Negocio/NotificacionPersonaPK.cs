/*
 * A two-part key made of a message notification id and a notified rut held as a string. They start
 * at 0 and empty.
 */
using System;

namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE NotificacionPersonaPK
    //-------------------------------------------------------------------------
    public class NotificacionPersonaPK
    {
        private void Init()
        {
            this.idMensajeNotificacion = 0;
            this.rutNotificado = String.Empty;
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR NotificacionPersonaPK
        //-------------------------------------------------------------------------
        public NotificacionPersonaPK()
        {
            this.Init();
        }

        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idMensajeNotificacion { get; set; }
        /// <summary>
        /// Unlike the int rut fields in the other key classes, this one is a string, so it can hold
        /// any text and starts empty rather than 0.
        /// </summary>
        public string rutNotificado { get; set; }
    }
}

/*
 * Names one notification state and lists the person notifications in it. Init starts the id at 0,
 * the name empty and the list empty. There is no JSON helper here.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE EstadoNotificacion
    //-------------------------------------------------------------------------
    public class EstadoNotificacion
    {
        private void Init()
        {
            this.idEstadoNotificacion = 0;
            this.nombre = String.Empty;
            // Each instance gets its own list, so states built by the constructor never share one
            // notification list, and items can be added without a null check.
            this.notificacionPersona = new List<NotificacionPersona>();
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR EstadoNotificacion
        //-------------------------------------------------------------------------
        public EstadoNotificacion()
        {
            this.Init();
        }


        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idEstadoNotificacion { get; set; }
        public string nombre { get; set; }
        public List<NotificacionPersona> notificacionPersona { get; set; }
    }
}

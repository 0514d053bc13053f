/*
 * Represents a message with its text, company, message type and the person notifications sent from
 * it. Init creates all of these empty, and Serializar writes the whole graph with Json.NET
 * defaults.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
    //-------------------------------------------------------------------------
    //--CLASE MENSAJE
    //-------------------------------------------------------------------------
    public class Mensaje
    {
        private void Init()
        {
            this.idMensaje = 0;
            this.mensaje = String.Empty;
            // Each new message builds its own Empresa, which in turn builds seven empty lists, so
            // creating many messages allocates that whole tree every time.
            this.empresa = new Empresa();
            this.tipoMensaje = new TipoMensaje();
            this.notificacionPersonas = new List<NotificacionPersona>();
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR MENSAJE
        //-------------------------------------------------------------------------
        public Mensaje()
        {
            this.Init();
        }

        //-------------------------------------------------------------------------
        //--FUNCIONES
        //-------------------------------------------------------------------------
        public string Serializar()
        {
            // No date converter is passed, so dates inside the nested company and notifications
            // use Json.NET's default ISO form. A notification whose mensaje points back to this
            // instance forms a loop that makes Json.NET throw.
            return JsonConvert.SerializeObject(this);
        }


        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idMensaje { get; set; }
        public string mensaje { get; set; }
        public Empresa empresa { get; set; }
        public TipoMensaje tipoMensaje { get; set; }
        public List<NotificacionPersona> notificacionPersonas { get; set; }
    }
}

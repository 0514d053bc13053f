/*
 * Message category record whose constructor sets id 0, an empty name and an empty Mensaje list, so
 * callers can add to it without a null check.
 */
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
    public class TipoMensaje
    {
        public int idTipoMensaje { get; set; }
        public string nombre { get; set; }
        public List<Mensaje> mensajes { get; set; }
        public TipoMensaje()
        {

            idTipoMensaje = 0;
            nombre = string.Empty ;
            mensajes = new List<Mensaje>();
        }
    }
}

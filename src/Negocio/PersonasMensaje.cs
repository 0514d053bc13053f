/*
 * Pairs a notification text with the people it goes to; Init starts the list empty and the text as
 * an empty string.
 */
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
    public class PersonasMensaje
    {
        public List<Negocio.Persona> personas { get; set; }
        public string textoNotificacion { get; set; }

        public PersonasMensaje()
        {
            Init();
        }

        void Init()
        {
            personas = new List<Negocio.Persona>();
            textoNotificacion = string.Empty;
        }
    }
}

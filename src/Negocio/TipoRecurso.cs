/*
 * Resource category record that defaults through Init to id 0, an empty name and an empty
 * RecursoCompromiso list. Its text form is just its name.
 */
using System;
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
    public class TipoRecurso
    {
        public int idTipoRecurso { get; set; }
        public string nombre { get; set; }
        public List<RecursoCompromiso> recursoCompromisos { get; set; }
        public TipoRecurso()
        {
            Init();
        }
        private void Init()
        {
            idTipoRecurso = 0;
            nombre = string.Empty ;
            recursoCompromisos = new List<RecursoCompromiso>();
        }
        public override string ToString()
        {
            // Shows an empty string until nombre is set.
            return String.Format("{0}", this.nombre);
        }
    }
}

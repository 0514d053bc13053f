/*
 * Groups an objective's id, name, nullable end date and type with one linked ObjetivoPersona, with
 * no behavior.
 */
using System;

namespace ALRIREL.Negocio
{
    public class ObjetivoGrilla
    {
        public int idObjetivo { get; set; }
        public string nombre { get; set; }
        public DateTime? fechaTermino { get; set; }
        public TipoObjetivo tipoObjetivo { get; set; }
        public ObjetivoPersona objetivoPersona { get; set; }

    }
}

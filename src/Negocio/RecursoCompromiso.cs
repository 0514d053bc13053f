/*
 * Holds a quantity of some resource type tied to a commitment, and can write itself out as JSON.
 */
using Newtonsoft.Json;

namespace ALRIREL.Negocio
{
	/// <summary>
	/// Definicion de la clase <c>RecursoCompromiso</c> el cual se mapeara con la tabla RecursoCompromiso.
	/// </summary>
	/// <version>2017/07/10-11:20</version>
	public class RecursoCompromiso
    {
        public int idRecursoCompromiso { get; set; }
        public int cantidad { get; set; }
        public TipoRecurso tipoRecurso { get; set; }
        public Compromiso compromiso { get; set; }

        public RecursoCompromiso()
        {
            Init();
        }

        void Init()
        {
            idRecursoCompromiso = 0;
            cantidad = 0;
            tipoRecurso = new TipoRecurso();
            compromiso = new Compromiso();
        }

        /// <summary>
        /// Serialización de la clase misma.
        /// </summary>
        /// <returns>Retorna el objeto de la clase serializada.</returns>
        /// <version>2017/07/10-11:20</version>
        public string Serializar()
        {
            // Uses Newtonsoft's default settings, so any dates are written in its default ISO
            // format rather than the month-first format the Persona JSON constructor reads;
            // because Init fills tipoRecurso and compromiso, a default-built instance writes both
            // nested objects in full.
            return JsonConvert.SerializeObject(this);
        }
    }
}

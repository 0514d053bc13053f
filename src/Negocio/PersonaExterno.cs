/*
 * Holds an outside evaluator's identifier, contact details, linked evaluations, company and
 * person, with every field set by Init so none is null after construction.
 */
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
	/// <summary>
	/// Definicion de la clase <c>PersonaExterno</c> misma que mapea a tabla persona_externo
	/// </summary>
	/// <version>2017/07/13-09:10</version>
	public class PersonaExterno
    {
        public int rutExterno { get; set; }
        public string correo { get; set; }
        public string nombre { get; set; }
        public string telefono { get; set; }
        public List<EvaluacionPersona> evaluacionPersonas { get; set; }
        public Empresa empresa { get; set; }
        public Persona persona { get; set; }

        public PersonaExterno()
        {
            Init();
        }

        void Init()
        {
            rutExterno = 0;
            correo = string.Empty;
            nombre = string.Empty;
            telefono = string.Empty;
            evaluacionPersonas = new List<EvaluacionPersona>();
            // Both related objects are created here, so building one PersonaExterno also runs the
            // Persona constructor and its Init, creating all of that person's lists.
            empresa = new Empresa();
            persona = new Persona();
        }


    }
}

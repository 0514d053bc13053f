/*
 * Holds one answer value together with the question it answers and the evaluation record it
 * belongs to.
 */
namespace ALRIREL.Negocio
{
	/// <summary>
	/// Definicion de la clase <c>Respuesta</c> la cual contendra toda la información respectiva con la tabla Respuesta.
	/// </summary>
	/// <version>2017/07/10-09:10</version>
	public class Respuesta
    {
        public int idRespuesta { get; set; }
        public string valor { get; set; }
        public EvaluacionPersonaEvaluado evaluacionPersonaEvaluado { get; set; }
        public Pregunta pregunta { get; set; }

        public Respuesta()
        {
            Init();
        }

        void Init()
        {
            // Init creates both related objects, so they are non-null after construction, and a
            // new answer starts with a zero id and an empty value.
            idRespuesta = 0;
            valor = string.Empty;
            evaluacionPersonaEvaluado = new EvaluacionPersonaEvaluado();
            pregunta = new Pregunta();
        }
    }
}

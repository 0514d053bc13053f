/*
 * Names one goal state, keeps the person goals that carry it, and serializes itself with Json.NET
 * defaults and no date converter.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ALRIREL.Negocio
{
    /// <summary>
    /// Each ObjetivoPersona in objetivoPersonas also holds an EstadoObjetivo. If that nested state
    /// is this same instance, the graph forms a loop.
    /// </summary>
    public class EstadoObjetivo
    {
        private void Init()
        {
            this.idEstadoObjetivo = 0;
            this.nombre = String.Empty;
            this.objetivoPersonas = new List<ObjetivoPersona>();
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR EstadoObjetivo
        //-------------------------------------------------------------------------
        public EstadoObjetivo()
        {
            this.Init();
        }

        //-------------------------------------------------------------------------
        //--FUNCIONES
        //-------------------------------------------------------------------------
        public string Serializar()
        {
            // Under Json.NET's default loop handling, such a loop makes this call throw. Dates
            // inside nested goals are written in the default ISO form.
            string o = JsonConvert.SerializeObject(this);
            return o;
        }

        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public int idEstadoObjetivo { get; set; }
        public string nombre { get; set; }
        public List<ObjetivoPersona> objetivoPersonas { get; set; }
    }
}

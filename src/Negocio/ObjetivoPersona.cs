/*
 * Links one goal to one person under a composite key, with its state, objections and measured
 * targets. Init creates every part, so nothing starts null, and Serializar writes the whole graph
 * with default settings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ALRIREL.Negocio
{
    public class ObjetivoPersona
    {
        private void Init()
        {
            
            this.id = new ObjetivoPersonaPK();
            this.objecions = new List<Objecion>();
            this.estadoObjetivo = new EstadoObjetivo();
            // Objetivo.Init creates only an empty list of ObjetivoPersona, so this does not
            // recurse. Serializing fails on a loop only if that goal's list is made to hold this
            // same instance.
            this.objetivo = new Objetivo();
            this.persona = new Persona();
            this.metas = new List<Meta>();
        }

        //-------------------------------------------------------------------------
        //--CONSTRUCTOR ObjetivoPersona
        //-------------------------------------------------------------------------
        public ObjetivoPersona()
        {
            this.Init();
        }

        //-------------------------------------------------------------------------
        //--FUNCIONES
        //-------------------------------------------------------------------------
        public string Serializar()
        {   
            // No date converter is passed, so the nested goal dates are written in Json.NET's ISO
            // form.
            string o = JsonConvert.SerializeObject(this);
            return o;
        }

        //-------------------------------------------------------------------------
        //--PROPIEDADES
        //-------------------------------------------------------------------------
        public ObjetivoPersonaPK id { get; set; }
        public List<Objecion> objecions { get; set; }
        public EstadoObjetivo estadoObjetivo { get; set; }
        public Objetivo objetivo { get; set; }
        public Persona persona { get; set; }
        public List<Meta> metas { get; set; }
    }
}

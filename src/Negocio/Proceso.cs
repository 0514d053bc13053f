/*
 * Holds a review period's identifier, name, start and end dates, its evaluations and its company,
 * with Init giving each field a non-null starting value.
 */
using System;
using System.Collections.Generic;

namespace ALRIREL.Negocio
{
	/// <summary>
	/// Definición de la clase <c>Proceso</c> la cual es usada para el mapeo de la estructura relacional de swagger (PROCESO) a la clase.
	/// </summary>
	/// <version>2017/07/10-09:10</version>
	public class Proceso
    {
        public int idProceso { get; set; }
        public System.DateTime fechaInicioProceso { get; set; }
        public System.DateTime fechaTerminoProceso { get; set; }
        public string nombre { get; set; }
        public List<Evaluacion> evaluacions { get; set; }
        public Empresa empresa { get; set; }

        public Proceso()
        {
            Init();
        }

        void Init()
        {
            idProceso = 0;
            // new DateTime() is DateTime.MinValue, so both dates start equal, and a period whose
            // dates were never filled in still holds that value.
            fechaInicioProceso = new DateTime();
            fechaTerminoProceso = new DateTime();
            nombre = string.Empty;
            evaluacions = new List<Evaluacion>();
            empresa = new Empresa();
        }

		public override string ToString()
		{
            return string.Format("{0}", nombre);
		}

	}
}

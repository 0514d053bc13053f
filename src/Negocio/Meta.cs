/*
 * Holds a target amount and an achieved amount for a person's goal, measured in a unit, and
 * converts them to and from JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace ALRIREL.Negocio
{
    public class Meta
    {
        private void Init()
        {
            this.idMeta = 0;
            this.objetivoPersona = new ObjetivoPersona();
            this.unidadMedida = new UnidadMedida();
        }

        public Meta()
        {
            this.Init();
        }

        /// <summary>
        /// Parses with the 24-hour month-first converter and copies all five properties. Meta has
        /// no dates of its own, so the converter only acts on dates inside the nested
        /// objetivoPersona.
        /// </summary>
        public Meta(string json)
        {
            var des =
                JsonConvert.DeserializeObject<Meta>(json,
                    new JsonConverter[] { new IsoDateTimeConverter { DateTimeFormat = "MM-dd-yyyy HH:mm:ss" } });
            this.idMeta = des.idMeta;
            this.objetivoPersona = des.objetivoPersona;
            this.unidadMedida = des.unidadMedida;
            this.cantidadLograda = des.cantidadLograda;
            this.cantidadObjetivo = des.cantidadObjetivo;

        }
        public string Serializar()
        {
            // Written without a date converter, so nested goal dates use Json.NET's ISO form, not
            // the pattern the string constructor reads.
            string o = JsonConvert.SerializeObject(this);
            return o;
        }

        public int idMeta { get; set; }
        /// <summary>
        /// The amounts are 64-bit, so values above 2,147,483,647 fit. Init does not set them, and
        /// they start at 0.
        /// </summary>
        public Int64 cantidadLograda { get; set; }
        public Int64 cantidadObjetivo { get; set; }

        public ObjetivoPersona objetivoPersona { get; set; }
        public UnidadMedida unidadMedida { get; set; }
    }
}

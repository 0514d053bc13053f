/*
 * Builds a point chart of the ages of four hard-coded people when the page is constructed. The
 * constructor loads the XAML, gets chart entries from GraficoDefecto and hands them to the Grafico
 * chart view. If building the entries throws, an alert appears and the chart gets a single zero
 * point instead.
 */
using Microcharts;
using Microcharts.Forms;
using ALRIREL.Negocio;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Entry = Microcharts.Entry;

namespace ALRIREL.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GraficoReporte : ContentPage
    {
        public GraficoReporte()
        {
            // This has to run before Grafico is used, because it creates that XAML view.
            InitializeComponent();

            List<Entry> entries = GraficoDefecto();
            Grafico.Chart = new PointChart { Entries = entries, LabelTextSize = 30 };

        }

        private List<Entry> GraficoDefecto()
        {
            try {
                Persona p1 = new Negocio.Persona { nombres = "Ana M.", fechaNacimiento = new DateTime(1993, 12, 22) };
                Persona p2 = new Negocio.Persona { nombres = "Luis R.", fechaNacimiento = new DateTime(1995, 01, 13) };
                Persona p3 = new Negocio.Persona { nombres = "Carla T.", fechaNacimiento = new DateTime(1993, 02, 08) };
                Persona p4 = new Negocio.Persona { nombres = "Pedro S.", fechaNacimiento = new DateTime(1997, 06, 28) };
                List<Persona> listaPrueba = new List<Persona> { p1, p2, p3, p4 };

                List<Entry> entries = new List<Entry>();
                foreach (Persona persona in listaPrueba)
                {
                    // The year difference alone can be one too high when this year's birthday is
                    // still ahead.
                    int edad = DateTime.Now.Year - persona.fechaNacimiento.Value.Year;
                    // Worked example: someone born December 22 in year Y, checked on June 1 of
                    // Y+30, starts at 30. Their birth date is later than today minus 30 years, so
                    // the age drops to 29.
                    if (persona.fechaNacimiento.Value.Date > DateTime.Now.Date.AddYears(-edad))
                        edad--;
                    // Each point's height is the age, and its label shows the name with the age
                    // printed as its value.
                    Entry entry = new Entry(edad)
                    {
                        Label = persona.nombres,
                        ValueLabel = edad.ToString()
                    };

                    entries.Add(entry);
                }
                return entries;
            }
            catch(Exception e)
            {
                // The alert does not stop the method, so the chart still receives entries.
                DisplayAlert("Error", e.Message, "OK");

                // This one placeholder entry keeps the chart from being left empty.
                Entry error = new Entry(0)
                {
                    Label = "N/A", ValueLabel = "0"
                };
                List<Entry> entries = new List<Entry> { error };
                return entries;
            }
        }
    }
}

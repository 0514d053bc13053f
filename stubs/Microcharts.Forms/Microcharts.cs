/*
 * Stand-in for the Microcharts and Microcharts.Forms packages (not served by the NuGet here): a point
 * chart drawn with plain Xamarin.Forms views, no SkiaSharp renderer. Only the members the app sets.
 * ChartView shows one point per entry, lifted from the bottom in proportion to its value, with the
 * entry's value label above it and its label below.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Microcharts
{
    public class Entry
    {
        public Entry(float value)
        {
            Value = value;
        }

        public float Value { get; }
        public string Label { get; set; }
        public string ValueLabel { get; set; }
    }

    public class PointChart
    {
        public IEnumerable<Entry> Entries { get; set; } = new Entry[0];
        public float LabelTextSize { get; set; } = 16;
    }
}

namespace Microcharts.Forms
{
    public class ChartView : ContentView
    {
        PointChart chart;

        public bool EnableTouchEvents { get; set; }

        public PointChart Chart
        {
            get { return chart; }
            set { chart = value; Dibujar(); }
        }

        void Dibujar()
        {
            List<Entry> entradas = chart?.Entries?.ToList() ?? new List<Entry>();
            double alto = HeightRequest > 0 ? HeightRequest : 300;
            double alturaPuntos = alto - 2 * (chart?.LabelTextSize ?? 16) - 20;
            float min = entradas.Count == 0 ? 0 : entradas.Min(e => e.Value);
            float max = entradas.Count == 0 ? 0 : entradas.Max(e => e.Value);
            Grid grilla = new Grid { ColumnSpacing = 0 };
            for (int i = 0; i < entradas.Count; i++)
            {
                Entry entrada = entradas[i];
                double proporcion = max > min ? (entrada.Value - min) / (max - min) : 0.5;
                grilla.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                StackLayout columna = new StackLayout { VerticalOptions = LayoutOptions.End };
                columna.Children.Add(new Label { Text = entrada.ValueLabel, FontSize = chart.LabelTextSize / 2, HorizontalOptions = LayoutOptions.Center });
                columna.Children.Add(new BoxView
                {
                    WidthRequest = 10, HeightRequest = 10, CornerRadius = 5, Color = Color.Black,
                    HorizontalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 0, proporcion * alturaPuntos),
                });
                columna.Children.Add(new Label { Text = entrada.Label, FontSize = chart.LabelTextSize / 2, HorizontalOptions = LayoutOptions.Center });
                grilla.Children.Add(columna, i, 0);
            }
            Content = grilla;
        }
    }
}

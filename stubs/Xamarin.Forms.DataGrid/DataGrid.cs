/*
 * Stand-in for the Xamarin.Forms.DataGrid package (not served by the NuGet here): a table built from
 * plain Xamarin.Forms views. Only the members the app sets or calls. It shows a header row with each
 * column's title and one row per item of ItemsSource, each cell the value at its column's property
 * path (dotted paths allowed) formatted with StringFormat, rows coloured from the palette in turn;
 * a tap on a row selects its item and raises ItemSelected when selection is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Xamarin.Forms;

namespace Xamarin.Forms.DataGrid
{
    public static class DataGridComponent
    {
        /// <summary>En el paquete real sólo asegura que el ensamblado se cargue; aquí no hay más que hacer.</summary>
        public static void Init()
        {
        }
    }

    public class PaletteCollection : List<Color>
    {
    }

    public class ColumnCollection : List<DataGridColumn>
    {
    }

    public class DataGridColumn
    {
        public string Title { get; set; }
        public string PropertyName { get; set; }
        public GridLength Width { get; set; } = GridLength.Star;
        public string StringFormat { get; set; }
        public LayoutOptions HorizontalContentAlignment { get; set; } = LayoutOptions.Center;
        public LayoutOptions VerticalContentAlignment { get; set; } = LayoutOptions.Center;

        /// <summary>Texto de la celda: el valor en la ruta PropertyName del item, con StringFormat.</summary>
        public string Texto(object item)
        {
            object valor = item;
            foreach (string nombre in (PropertyName ?? "").Split('.'))
            {
                if (valor == null || nombre.Length == 0)
                    break;
                PropertyInfo prop = valor.GetType().GetRuntimeProperty(nombre);
                FieldInfo campo = prop == null ? valor.GetType().GetRuntimeField(nombre) : null;
                valor = prop != null ? prop.GetValue(valor) : campo?.GetValue(valor);
            }
            if (valor == null)
                return "";
            return string.IsNullOrEmpty(StringFormat) ? valor.ToString() : string.Format(StringFormat, valor);
        }
    }

    public class DataGrid : StackLayout
    {
        IEnumerable itemsSource;
        object selectedItem;
        readonly List<Xamarin.Forms.Grid> filas = new List<Xamarin.Forms.Grid>();

        public DataGrid() : this(ListViewCachingStrategy.RetainElement)
        {
        }

        public DataGrid(ListViewCachingStrategy cachingStrategy)
        {
            Spacing = 0;
        }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        public ColumnCollection Columns { get; set; } = new ColumnCollection();
        public PaletteCollection RowsBackgroundColorPalette { get; set; } = new PaletteCollection();
        public bool SelectionEnabled { get; set; } = true;
        public double RowHeight { get; set; } = 40;
        public double HeaderHeight { get; set; } = 40;
        public Color HeaderTextColor { get; set; } = Color.Black;
        public Color HeaderBackground { get; set; } = Color.White;
        public double HeaderFontSize { get; set; } = 14;
        public bool HeaderBordersVisible { get; set; } = true;
        public string FontFamily { get; set; }
        public Color BorderColor { get; set; } = Color.Black;

        /// <summary>Filas de datos ya dibujadas, en el orden de ItemsSource.</summary>
        public IReadOnlyList<Xamarin.Forms.Grid> Filas => filas;

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set { itemsSource = value; Dibujar(); }
        }

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (!SelectionEnabled)
                    return;
                selectedItem = value;
                int indice = -1, i = 0;
                foreach (object item in itemsSource ?? new object[0])
                {
                    if (Equals(item, value)) { indice = i; break; }
                    i++;
                }
                ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value, indice));
            }
        }

        void Dibujar()
        {
            Children.Clear();
            filas.Clear();
            Children.Add(Fila(null, HeaderBackground, HeaderHeight));
            int i = 0;
            foreach (object item in itemsSource ?? new object[0])
            {
                Color fondo = RowsBackgroundColorPalette.Count == 0 ? Color.Default
                    : RowsBackgroundColorPalette[i++ % RowsBackgroundColorPalette.Count];
                Xamarin.Forms.Grid fila = Fila(item, fondo, RowHeight);
                TapGestureRecognizer toque = new TapGestureRecognizer();
                toque.Tapped += (s, e) => SelectedItem = item;
                fila.GestureRecognizers.Add(toque);
                filas.Add(fila);
                Children.Add(fila);
            }
        }

        Xamarin.Forms.Grid Fila(object item, Color fondo, double alto)
        {
            Xamarin.Forms.Grid fila = new Xamarin.Forms.Grid { BackgroundColor = fondo, HeightRequest = alto, ColumnSpacing = 0 };
            for (int c = 0; c < Columns.Count; c++)
            {
                DataGridColumn columna = Columns[c];
                fila.ColumnDefinitions.Add(new ColumnDefinition { Width = columna.Width });
                Label celda = new Label
                {
                    Text = item == null ? columna.Title : columna.Texto(item),
                    HorizontalOptions = columna.HorizontalContentAlignment,
                    VerticalOptions = columna.VerticalContentAlignment,
                };
                if (item == null)
                {
                    celda.TextColor = HeaderTextColor;
                    celda.FontSize = HeaderFontSize;
                }
                if (FontFamily != null)
                    celda.FontFamily = FontFamily;
                fila.Children.Add(celda, c, 0);
            }
            return fila;
        }
    }
}

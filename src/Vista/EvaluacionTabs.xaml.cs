/*
 * Switches one content area among three page views from a row of three buttons, showing the
 * Content of a newly built Objetivo, Evaluacion or Compromiso page. Each handler first resets all
 * tab texts, then colors its own tab and swaps the content, while the constructor shows the
 * content of a newly built Evaluacion, kept in the static eval field.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ALRIREL.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EvaluacionTabs : ContentPage
    {
        public static Evaluacion eval;
        public EvaluacionTabs()
        {
            InitializeComponent();
            tabEval.TextColor = Verde;
            eval = new Evaluacion();
            PlaceHolderTab.Content = eval.Content;
        }
        private void DesabilitarTabs(bool isEnabled)
        {
            tabEval.IsEnabled = isEnabled;
            tabObje.IsEnabled = isEnabled;
            tabCompro.IsEnabled = isEnabled;
        }
        /// <summary>
        /// Field initializers run before the constructor body, so Verde is already set when the
        /// constructor colors tabEval.
        /// </summary>
        Color Verde = Color.FromHex("#13ce67");
        Color Plomo = Color.FromHex("#798699");
        /// <summary>
        /// Each tap builds a fresh Objetivo, so nothing from the previous view carries over.
        /// </summary>
        void action_obje(object sender, EventArgs e)
        {
            ReturnColors();
            tabObje.TextColor = Verde;
            Objetivo o = new Objetivo();
            PlaceHolderTab.Content = o.Content;
            tabObje.BackgroundColor = Color.Transparent;

        }
        void action_eval(object sender, EventArgs e)
        {
            ReturnColors();
            tabEval.TextColor = Verde;
            Evaluacion o = new Evaluacion();
            tabEval.BackgroundColor = Color.Transparent;
            PlaceHolderTab.Content = o.Content;
        }
        void action_compro(object sender, EventArgs e)
        {
            ReturnColors();
            tabCompro.TextColor = Verde;
            Compromiso o = new Compromiso();
            tabCompro.BackgroundColor = Color.Transparent;
            PlaceHolderTab.Content = o.Content;
        }
        void ReturnColors()
        {
            tabEval.TextColor = Color.Black;
            tabCompro.TextColor = Color.Black;
            tabObje.TextColor = Color.Black;
        }
    }
}

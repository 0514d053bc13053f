/*
 * Switches the page between two sections by moving the Content of a freshly built
 * GestionEvaluaciones or GestionObjetivo page into PlaceHolderTab. Each tap first turns both tab
 * buttons black through ReturnColor, then turns the tapped one green. The constructor shows the
 * evaluation section first.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ALRIREL.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GestionTabs : ContentPage
    {
        GestionEvaluaciones evalGest = new GestionEvaluaciones();
        Color verde = Color.FromHex("#13ce67");
        public GestionTabs()
        {
            InitializeComponent();
            tabGestEval.TextColor = verde;

            PlaceHolderTab.Content = evalGest.Content;
        }

        void action_gestEval(Object sender, EventArgs e)
        {
            // Resetting before recoloring leaves exactly one tab green.
            ReturnColor();
            // A new instance on every tap loads the section again, so earlier state is not kept.
            GestionEvaluaciones gestEva = new GestionEvaluaciones();
            tabGestEval.TextColor = verde;
            gestEva.BackgroundColor = Color.Transparent;
            PlaceHolderTab.Content = gestEva.Content;

        }

        void action_gestObj(Object sender, EventArgs e)
        {
            ReturnColor();
            GestionObjetivo gestObj = new GestionObjetivo();
            tabGestObjet.TextColor = verde;
            PlaceHolderTab.Content = gestObj.Content;
        }

        void ReturnColor()
        {
            tabGestEval.TextColor = Color.Black;
            tabGestObjet.TextColor = Color.Black;
        }
    }
}

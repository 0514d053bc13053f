/*
 * Area-selection popup where a master switch sets or clears the four area switches together.
 * "Siguiente" shows a confirmation alert and then closes the popup, and "Volver" closes it without
 * any alert. The chosen areas exist only as the states of the switches.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;

namespace ALRIREL.Vista.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SeleccionarArea : PopupPage
    {
        public SeleccionarArea()
        {
            InitializeComponent();
            CargarArea();
        }

        void CargarArea()
        {
        }

        /// <summary>
        /// Copies the master switch's new state onto every area switch, so turning it off also
        /// clears any areas the user picked one by one.
        /// </summary>
        private void Click_TodasAreas(object sender, ToggledEventArgs e)
        {
            if (swTodasAreas.IsToggled)
            {
                swFinanzas.IsToggled = true;
                swGerencia.IsToggled = true;
                swMarketing.IsToggled = true;
                swOperaciones.IsToggled = true;
            }
            else
            {
                swFinanzas.IsToggled = false;
                swGerencia.IsToggled = false;
                swMarketing.IsToggled = false;
                swOperaciones.IsToggled = false;
            }
        }

        private void Click_Area(object sender, SelectedItemChangedEventArgs e)
        {
            if (swTodasAreas.IsToggled)
            {
                swTodasAreas.IsToggled = false;
            }
            else
            {
                if (swFinanzas.IsToggled && swGerencia.IsToggled && swMarketing.IsToggled && swOperaciones.IsToggled)
                {
                    swTodasAreas.IsToggled = true;
                }
            }
        }

        async void Click_Siguente(object sender, EventArgs e)
        {
            // The pop waits until the alert is dismissed, so the popup stays on screen while the
            // alert is open.
            await DisplayAlert("Realizadó", "Se envió una notificación a los participantes", "Aceptar");
            await Navigation.PopPopupAsync();
        }

        void OnClose(object sender, EventArgs e)
        {
            // Pops the top popup without showing the alert, so no notification message appears.
            Navigation.PopPopupAsync();
        }
    }
}

/*
 * Shows a caller-supplied message in a popup page and removes the top popup from the popup
 * navigation stack when the accept handler runs.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ALRIREL.Vista.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MensajeUsuario : PopupPage
    {
        public MensajeUsuario(string mensaje)
        {
            InitializeComponent();
            // lblMensaje is created by InitializeComponent from the XAML, so it must be set after
            // that call.
            lblMensaje.Text = mensaje;
        }

        private void Click_Aceptar(object sender, EventArgs e)
        {
            // The returned task is not awaited, so the handler returns before the close finishes.
            Navigation.PopPopupAsync();
        }
    }
}

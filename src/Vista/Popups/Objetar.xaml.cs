/*
 * Shows an editor in a popup: sending copies its text into a static field and then closes the
 * popup, while cancelling closes it without touching that field.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using System.Threading.Tasks;

namespace ALRIREL.Vista.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Objetar : PopupPage
    {
        /// <summary>
        /// Shared by every instance, so read it after the popup closes; after a cancel it still
        /// holds the previously sent objection.
        /// </summary>
        public static string objecionDescripcion;
        public Objetar()
        {
            InitializeComponent();
           
        }

        private async void Click_Cancelar(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
        }

        private async void Click_Aceptar(object sender, EventArgs e)
        {
            objecionDescripcion = txtObjecion.Text;
            await Navigation.PopPopupAsync();
        }
    }
}

/*
 * Fetches the logged-in user's notifications for the current company and shows them in a grid, or
 * a no-results label when the list is empty, with a spinner visible while loading.
 */
using Microcharts;
using ALRIREL.Negocio;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.DataGrid;
using Xamarin.Forms.Xaml;

namespace ALRIREL.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BandejaMensajes : ContentPage
    {
        List<NotificacionPersona> lstNotifPersonas = new List<NotificacionPersona>();
        Negocio.Service ser = new Negocio.Service();
        /// <summary>
        /// Built once when the page is created, so Login.user and Login.emp must already be set;
        /// the doubled braces produce literal JSON braces.
        /// </summary>
        string jsonRutIdEmpresa = string.Format("{{ \"rut\": \"{0}\" , \"idEmpresa\" : \"{1}\" }}", Login.user.rut, Login.emp.id);

        public BandejaMensajes()
        {
            InitializeComponent();
            // Not awaited, so the constructor returns while the load continues.
            GetMensajes();
        }

        public async Task GetMensajes()
        {
            ActivitiSpinner.IsVisible = true;
            lstNotifPersonas = await ser.getNotificacionPersona(jsonRutIdEmpresa);
            // An empty result hides the grid instead of binding it.
            if (lstNotifPersonas.Count > 0)
            {
                dgMensajes.ItemsSource = lstNotifPersonas;
            }
            else
            {
                dgMensajes.IsVisible = false;
                lblNoEvalua.IsVisible = true;
            }
            ActivitiSpinner.IsVisible = false;
        }
    }
}

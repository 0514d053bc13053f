/*
 * Loads the signed-in manager's subordinate evaluation report from Service, fills in a full name
 * and a completion percentage for each row, and binds the list to the grid. An empty list shows
 * the no-subordinates message and disables the alert button instead. The alert button sends the
 * rut and company id as JSON to Service and shows a popup with the outcome. Both flows show the
 * activity indicator during the call and hide it afterwards.
 */
using ALRIREL.Negocio;
using ALRIREL.Vista.Popups;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ALRIREL.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GestionEvaluaciones : ContentPage
	{
        Service service = new Service();
        /// <summary>
        /// Built once, when the page is created, from the logged-in user and company.
        /// </summary>
        string jsonRutIdEmpresa = string.Format("{{ \"rut\": \"{0}\" , \"idEmpresa\" : \"{1}\" }}", Login.user.rut, Login.emp.id);

        public GestionEvaluaciones ()
		{
			InitializeComponent ();
            // Starts the load; the constructor returns before the data arrives.
            GestEval();
        }
        public async Task GestEval()
        {
            indicator.IsRunning = true;
            indicator.IsVisible = true;
            try
            {
                idEmpresaRutPersonaAno idEmpresaRutPersona = new idEmpresaRutPersonaAno();
                idEmpresaRutPersona.rutPersona = Login.user.rut;
                idEmpresaRutPersona.idEmpresa = Login.emp.id;
                List<ReportGestionEval> lstGestEvals = await service.getGestionEval(service.Serializar(idEmpresaRutPersona));
                if (lstGestEvals.Count > 0)
                {
                    foreach (var item in lstGestEvals)
                    {
                        // Overwrites nombres because the grid's Trabajador column binds to
                        // per.nombres.
                        item.per.nombres = item.per.nombres + " " + item.per.apPaterno + " " + item.per.apMaterno;
                        if (item.cantNoContestadas == 0)
                        {
                            item.porcCumplimiento = 0;
                        }
                        else
                        {
                            // cantNoContestadas feeds the Asig column, so it serves as the assigned
                            // count; 3 answered of 4 assigned gives 300 / 4 = 75.
                            item.porcCumplimiento = decimal.Round(((item.cantContestadas * 100) / item.cantNoContestadas), 2);
                        }
                    
                    }
                    dgGestEval.ItemsSource = lstGestEvals;
                    indicator.IsRunning = false;
                    indicator.IsVisible = false;
                }
                else
                {
                    mensaje.IsVisible = true;
                    btn_Alerta.IsEnabled = false;
                    indicator.IsRunning = false;
                    indicator.IsVisible = false;
                }
            }
            catch (Exception)
            {
                indicator.IsRunning = false;
                indicator.IsVisible = false;
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new MensajeUsuario("Ocurrio un error al cargar la gestión de evaluaciones"), true);
            }
        }

        async void Click_Alerta(object sender, EventArgs e)
        {
            indicator.IsRunning = true;
            indicator.IsVisible = true;
            // Blocks repeat sends while waiting; only a failure re-enables it, so a success allows
            // one alert per page.
            btn_Alerta.IsEnabled = false;
            bool resp = false;
            try
            {
                resp = await service.alertaSubordinados(jsonRutIdEmpresa);
            }
            catch (Exception)
            {
                // Sin respuesta del servicio: se avisa como cualquier error al notificar.
            }
            if (resp)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new MensajeUsuario("Tus trabajadores han sido notificados!"), true);
            }
            else
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new MensajeUsuario("Ocurrio un error al notificar"), true);
                btn_Alerta.IsEnabled = true;
            }
            indicator.IsRunning = false;
            indicator.IsVisible = false;
        }
    }
}

/*
 * Loads the manager's subordinates into the picker, then fetches every subordinate's goals once
 * and caches them. Picking a person filters that cached list into the grid without another service
 * call. Both service calls send the same JSON, built from the logged-in user's rut and company id.
 * The alert button sends the typed text to the whole picker list at once.
 */
using System;
using System.Collections.Generic;
using ALRIREL.Negocio;
using System.Threading.Tasks;
using ALRIREL.Vista.Popups;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ALRIREL.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GestionObjetivo : ContentPage
    {
        Service srv = new Service();

        List<ObjetivoMetaLogroPersonaCentrocosto> lstObjetivoMetaLogroPersonaCentrocosto = new List<ObjetivoMetaLogroPersonaCentrocosto>();

        /// <summary>
        /// This runs as the page is constructed, so Login.user and Login.emp must already be set
        /// before the page is created.
        /// </summary>
        string jsonRutIdEmpresa = String.Format("{{ \"rut\": \"{0}\" , \"idEmpresa\" : \"{1}\" }}", Login.user.rut, Login.emp.id);

        public GestionObjetivo()
        {
            InitializeComponent();
            // CargarPicker is not awaited, so the constructor returns while loading continues.
            // Until the goal cache fills, a selection shows no rows.
            CargarPicker();
        }

        private async Task CargarGrillaGestionObjetivo() {
            try
            {
                // On failure the cache keeps its previous content, empty at first, so later
                // selections show no rows.
                lstObjetivoMetaLogroPersonaCentrocosto = await srv.getGestionObjetivo(jsonRutIdEmpresa);
            }
            catch (Exception ex)
            {
                await PopupNavigation.PushAsync(new MensajeUsuario("Ocurrio un error al obtener los objetivos de tus subordinados"));
            }
        }

        void Click_Subordinado(System.Object sender, System.EventArgs e)
        {

            indicator.IsVisible = true;
            indicator.IsRunning = true;

            Persona per = (Persona)pickerTrabajadores.SelectedItem;

            // Matches on rut exactly. A person with no goals yields an empty list, which clears
            // the grid.
            List<ObjetivoMetaLogroPersonaCentrocosto> subordinado = lstObjetivoMetaLogroPersonaCentrocosto.FindAll(x => x.rutInvolucradoObjetivo == per.rut);

            dgObjetivosMetas.ItemsSource = subordinado;
                       

            indicator.IsVisible = false;
            indicator.IsRunning = false;
            
            
        }

        private async Task CargarPicker() { 
            
            indicator.IsVisible = true;
            indicator.IsRunning = true;

            try
            {
                List<Persona> trabajadores = await srv.listaSubOrdinados(jsonRutIdEmpresa);

                // The goal cache loads only when subordinates were returned; otherwise the picker
                // stays empty.
                if(trabajadores != null)
                {
                    pickerTrabajadores.ItemsSource = trabajadores;
                    await CargarGrillaGestionObjetivo();
                }
                else
                {
                    await PopupNavigation.PushAsync(new MensajeUsuario("No posees subordinados al cual gestionar sus objetivos"));
                }
            }
            catch (Exception)
            {
                await PopupNavigation.PushAsync(new MensajeUsuario("Ocurrio un error al obtener tus subordinados"));
            }
                 
            indicator.IsVisible = false;
            indicator.IsRunning = false;
                        
        }

        async void Click_Alerta(System.Object sender, System.EventArgs e)
        {

            if (!string.IsNullOrEmpty(inputNotif.Text)){

                if(pickerTrabajadores.ItemsSource != null)
                {
                    PersonasMensaje pmensaje = new PersonasMensaje();
                    // Uses the same list the picker shows, so every loaded subordinate is
                    // notified, not only the selected one.
                    pmensaje.personas = (List<Persona>)pickerTrabajadores.ItemsSource;
                    pmensaje.textoNotificacion = inputNotif.Text;

                    bool notificados = false;
                    try
                    {
                        notificados = await srv.NotificarPersonasParametrico(srv.Serializar(pmensaje));
                    }
                    catch (Exception)
                    {
                        // Sin respuesta del servicio: se avisa como cualquier error al notificar.
                    }
                    await PopupNavigation.PushAsync(new MensajeUsuario(notificados ? "Tus subordinados han sido notificados!" : "Ocurrio un error al notificar"));
                }
            }
            else
            {
                await PopupNavigation.PushAsync(new MensajeUsuario("Debe ingresar un texto para alertar"));
            }
        }

    }
}

/*
 * Shows the signed-in user's full name and company on a profile page, loading the person record
 * asynchronously as the page is built.
 */
using ALRIREL.Negocio;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ALRIREL.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPerfil : ContentPage
    {
        Service sv = new Service();
        public MyPerfil()
        {
            InitializeComponent();
            // Not awaited, since a constructor cannot be async, so the page appears before the
            // name is filled in.
            CargarInformacion();
        }

        private async Task CargarInformacion()
        {
            try
            {
                Persona per = await sv.getPersonaByRut(sv.Serializar(Login.user));
                nombrePersona.Text = per.nombres + " " + per.apPaterno + " " + per.apMaterno;
                empresaPersona.Text = Login.emp.nombre;
            }
            catch (Exception)
            {
                // Any failure in the try block ends up here, including a null person record.
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new Popups.MensajeUsuario("Ocurrio un error al cargar tu perfil"), true);
            }
        }
    }
}

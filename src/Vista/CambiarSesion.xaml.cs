/*
 * Lets the signed-in user switch to another company chosen from a picker filled with Login's
 * company list. On the button click it sends the user's rut and the chosen company id to
 * Service.PerfilPersona, stores the company in Login.emp, opens the menu page for the returned
 * profile, and saves the rut, session token and company id to the local SQLite database.
 * VistaPerfilada is not awaited, so the save runs as soon as the navigation reaches its first
 * await.
 */
using System;
using System.Threading.Tasks;
using ALRIREL.Negocio;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ALRIREL.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CambiarSesion : ContentPage
    {

        Empresa empCambSesion = new Empresa();
        Perfil perfilPersona = new Perfil();
        Service serv = new Service();
        public CambiarSesion()
        {
            InitializeComponent();
            pickerEmpresa.ItemsSource = Login.empresasUser;
            
        }

        private void SelectedItem(object sender, EventArgs sel)
        {

        }

        async void clickCambioSesion(object sender, System.EventArgs o)
        {
            // If no company is chosen, the click does nothing.
            if (pickerEmpresa.SelectedItem == null)
                return;
            empCambSesion = (Empresa)pickerEmpresa.SelectedItem;
            // Doubled braces produce literal braces, and the values go in unquoted: rut 12345678
            // and id 3 give { "rut": 12345678 , "idEmpresa" : 3 }.
            string jsonRutIdEmpresa = string.Format("{{ \"rut\": {0} , \"idEmpresa\" : {1} }}", Login.user.rut, empCambSesion.id);
            
            perfilPersona = await serv.PerfilPersona(jsonRutIdEmpresa);
            Login.emp = empCambSesion;
            VistaPerfilada();
            Credenciales credenciales = new Credenciales()
            {
                user = Login.user.rut,
                tokenSesion = Login.user.tokenSesion,
                idEmpresa = empCambSesion.id
            };

            using (SQLite.SQLiteConnection conn = new SQLite.SQLiteConnection(App.DB_PATH))
            {
                // CreateTable creates the table only when it is absent, so the insert also works
                // on first run.
                conn.CreateTable<Credenciales>();
                conn.InsertOrReplace(credenciales);
                conn.Dispose();
            }
        }


        async void VistaPerfilada()
        {

            // Gerente and RRHH both open NavigationBottom, and an id that matches no case leaves
            // this page open. Each branch removes this page after the push, so going back skips
            // it.
            switch (perfilPersona.idPerfil)
            {
                case (int)Login.PerfilEnum.Gerente:

                    NavigationBottom vistaGerente = new NavigationBottom();
                    await Navigation.PushAsync(vistaGerente);
                    Navigation.RemovePage(this);

                    break;

                case (int)Login.PerfilEnum.Jefe:
                    MenuJefe menuJefe = new MenuJefe();
                    await Navigation.PushAsync(menuJefe);
                    Navigation.RemovePage(this);

                    break;

                case (int)Login.PerfilEnum.Trabajador:
                    MenuTrabajador menuTrabajador = new MenuTrabajador();
                    await Navigation.PushAsync(menuTrabajador);
                    Navigation.RemovePage(this);

                    break;
                case (int)Login.PerfilEnum.RRHH:
                    NavigationBottom vistaGerente2 = new NavigationBottom();
                    await Navigation.PushAsync(vistaGerente2);
                    Navigation.RemovePage(this);

                    break;

            }
        }
    }
}

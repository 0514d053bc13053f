/*
 * Worker menu page that shows one section at a time by copying the Content of a newly built
 * BandejaMensajes or EvaluacionTabs page into PlaceHolder, and marks the matching area green. The
 * constructor opens on the message tray and colours the shared NavigationPage bar. Logging out
 * deletes the last stored Credenciales row before pushing Login, and the hardware back button asks
 * for confirmation before ending the process.
 */
using SQLite;
using System;
using System.Diagnostics;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ALRIREL.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuTrabajador : ContentPage
    {
        Color Verde = Color.FromHex("#13ce67");
        Color Plomo = Color.FromHex("#798699");
        public MenuTrabajador()
        {
            InitializeComponent();
            ValidarEmpresas();
            areaBandeja.BackgroundColor = Verde;
            BandejaMensajes BandejaPage = new BandejaMensajes();
            // Only the view tree is reused; the BandejaMensajes page itself is never pushed.
            PlaceHolder.Content = BandejaPage.Content;
            (Application.Current.MainPage as NavigationPage).BarBackgroundColor = Verde;
            (Application.Current.MainPage as NavigationPage).BarTextColor = Color.Black;

            // With the back arrow hidden, the bar gives no way back to the pages that led here.
            NavigationPage.SetHasBackButton(this, false);
        }
        void ValidarEmpresas()
        {
            // The switch button is added only when Login.empresasUser holds more than one entry;
            // with zero or one there is no toolbar item.
            if (Login.empresasUser.Count > 1)
            {
                var toolCambEmpre = new ToolbarItem("toolCambEmpre", "icons8_cambio_48.png", Click_CambiarSesión, ToolbarItemOrder.Primary, 0);
                this.ToolbarItems.Add(toolCambEmpre);
            }
        }

        void Click_CambiarSesión()
        {
            var CambiarSesión = new CambiarSesion();
            Navigation.PushAsync(CambiarSesión);
            // Removing this page after the push leaves CambiarSesion in its place, whereas the
            // overload at the end of the class keeps the menu underneath.
            Navigation.RemovePage(this);
        }

        void Click_Perfil(object sender, EventArgs e)
        {
            var PerfilPage = new MyPerfil();
            Navigation.PushAsync(PerfilPage);
        }

        void Icono1_tapped(object sender, EventArgs e)
        {
            // Both areas are reset first so that only the tapped one stays green.
            ReturnColors();
            areaBandeja.BackgroundColor = Verde;
            var BandejaPage = new BandejaMensajes();
            PlaceHolder.Content = BandejaPage.Content;
        }

        void Icono3_tapped(object sender, EventArgs e)
        {
            ReturnColors();
            areaEval.BackgroundColor = Verde;
            var EvaluacionPage = new EvaluacionTabs();
            PlaceHolder.Content = EvaluacionPage.Content;
        }

        void ReturnColors()
        {
            areaBandeja.BackgroundColor = Color.FromHex("#f4f6f9"); 
            areaEval.BackgroundColor = Color.FromHex("#f4f6f9");
        }

        void Click_CerrarSesion(object sender, EventArgs e)
        {
            using (SQLiteConnection conn = new SQLiteConnection(App.DB_PATH))
            {
                // CreateTable makes sure the table exists before it is queried.
                conn.CreateTable<Credenciales>();

                // Last() takes the final row of the list and throws InvalidOperationException when
                // the table is empty.
                var Credenciales = conn.Table<Credenciales>().ToList().Last();

                conn.Delete(Credenciales);
                conn.Dispose();
            }
            var Login = new Login();
            Navigation.PushAsync(Login);
            Navigation.RemovePage(this);
        }

        void Click_CambiarSesión(object sender, EventArgs e)
        {
            var CambiarSesión = new CambiarSesion();
            Navigation.PushAsync(CambiarSesión);
        }

        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () => {
                var result = await DisplayAlert("Aviso", "¿Esta seguro quesea salir?", "Si", "No");
                if (result)
                    Process.GetCurrentProcess().Kill();
            });
            // Returning true consumes the press, so the page stays put while the dialog decides.
            return true;
        }
    }
}

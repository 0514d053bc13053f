/*
 * Shows one of three sub-pages inside a single placeholder and marks the tapped tab area green
 * after resetting all three. The constructor opens on the message inbox, colors the navigation bar
 * and hides the back button. The switch-company item appears only for users with several
 * companies. Logging out deletes the newest stored credentials row before swapping this page for
 * the login page.
 */
using Newtonsoft.Json;
using SQLite;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ALRIREL.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuJefe : ContentPage
    {
        /// <summary>
        /// Highlight color for the selected tab area and for the navigation bar.
        /// </summary>
        Color Verde = Color.FromHex("#13ce67");
        Color Plomo = Color.FromHex("#798699");

        public MenuJefe()
        {
            InitializeComponent();
            ValidarEmpresas();
            areaBandeja.BackgroundColor = Verde;
            BandejaMensajes ventana = new BandejaMensajes();
            // Only the sub-page's Content view is borrowed and shown here; the sub-page itself is
            // never pushed.
            PlaceHolder.Content = ventana.Content;

            //Color Barra navegacion
            ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarBackgroundColor = Verde;
            ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).BarTextColor = Color.Black;
            NavigationPage.SetHasBackButton(this, false);
        }

        void ValidarEmpresas() {
            // With zero or one company there is nothing to switch to, so no toolbar item is added.
            if(Login.empresasUser.Count > 1){
                ToolbarItems.Add(new ToolbarItem("toolCambEmpre", "icons8_cambio_48.png", () => Click_CambiarSesión(), ToolbarItemOrder.Primary, 0));
            }
        }

        void Click_Perfil(Object sender, EventArgs e) {
            MyPerfil ventana = new MyPerfil();
            Navigation.PushAsync(ventana);
        }
        
        void Click_CambiarSesión(){
            CambiarSesion ventana = new CambiarSesion();
            Navigation.PushAsync(ventana);
            // Removing this page after the push keeps the menu off the stack, so going back from
            // the switch page cannot return here.
            Navigation.RemovePage(this);
        }

        void Icono1_tapped(Object sender, EventArgs e) {
            ReturnColors();
            areaBandeja.BackgroundColor = Verde;
            BandejaMensajes ventana = new BandejaMensajes();
            PlaceHolder.Content = ventana.Content;
        }

        void Icono2_tapped(Object sender, EventArgs e)
        {
            ReturnColors();
            areaGest.BackgroundColor = Verde;
            GestionTabs ventana = new GestionTabs();
            PlaceHolder.Content = ventana.Content;
        }

        void Icono3_tapped(Object sender, EventArgs e)
        {
            ReturnColors();
            areaEval.BackgroundColor = Verde;
            EvaluacionTabs ventana = new EvaluacionTabs();
            PlaceHolder.Content = ventana.Content;
        }

        /// <summary>
        /// Resets all three areas so that only the one colored right after this call stays green.
        /// </summary>
        void ReturnColors()
        {
            areaBandeja.BackgroundColor = Color.FromHex("#f4f6f9");
            areaGest.BackgroundColor = Color.FromHex("#f4f6f9");
            areaEval.BackgroundColor = Color.FromHex("#f4f6f9");
        }

        void Click_CerrarSesion(Object sender, EventArgs e)
        {
            using (SQLiteConnection conn = new SQLiteConnection(App.DB_PATH))
            {
                // CreateTable leaves an existing table in place, so the read below works on a
                // fresh database too.
                conn.CreateTable<Credenciales>();
                var list = conn.Table<Credenciales>().ToList();

                // Only the most recently inserted row is removed, and Last() requires at least one
                // stored row.
                Credenciales ultimo = list.Last();
                conn.Delete(ultimo);
                conn.Dispose();
            }
            Login ventana = new Login();
            Navigation.PushAsync(ventana);
            Navigation.RemovePage(this);
        }

        protected override bool OnBackButtonPressed() //method to override
        {
            Device.BeginInvokeOnMainThread(async () => {
                var result = await DisplayAlert("Aviso", "¿Esta seguro quesea salir?", "Si", "No");
                if (result)
                {
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            });
            // Returning true consumes the back press, while the confirmation runs asynchronously
            // on the main thread.
            return true;
        }
    }
}

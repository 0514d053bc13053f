/*
 * The page is a shell with a bottom bar of four tappable areas. Each tap resets all four
 * backgrounds to gray, highlights the chosen area in green, builds a new page and shows only that
 * page's Content inside PlaceHolder. The constructor opens on the message inbox and styles the
 * app's main bar, so Application.Current.MainPage must be a NavigationPage or the casts throw.
 * Logging out deletes the last stored credential row and replaces this page with Login. Leaving
 * the app asks for confirmation before killing the process.
 */
using System;
using System.Diagnostics;
using System.Linq;
using SQLite;
using Xamarin.Forms;

namespace ALRIREL.Vista
{
    public partial class NavigationBottom : ContentPage
    {
        // Propiedad que inicializa los colores primarios de la app
        Color Verde = Color.FromHex("#13ce67");
        Color Plomo = Color.FromHex("#798699");

        // Constructor de la Clase NavigationBottom
        public NavigationBottom()
        {
            InitializeComponent();
            // Adds the switch icon only for users with more than one company.
            ValidarEmpresas();
            // Matches the highlight state that Icono1_tapped would set, since the inbox is shown
            // first.
            areaBandeja.BackgroundColor = Verde;
            BandejaMensajes msj = new BandejaMensajes();
            PlaceHolder.Content = msj.Content;
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Verde;
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.Black;
            // Hides the back arrow so the user cannot step back to the previous page from here.
            NavigationPage.SetHasBackButton(this, false);

        }
        private void ValidarEmpresas()
        {
            if (Login.empresasUser.Count > 1)
            {

                // Wires the parameterless overload, not the event-handler overload further down.
                this.ToolbarItems.Add(new ToolbarItem("toolCambEmpre", "icons8_cambio_48.png", Click_CambiarSesión, order: ToolbarItemOrder.Primary, priority: 0));

             }
        }
        // Metodo con el que damos click sobre la opcion de cambiar sesion
        void Click_CambiarSesión()
        {
            // Unlike the event-handler overload, this keeps the current page on the stack, so
            // going back returns here.
            CambiarSesion CS = new CambiarSesion();
            Navigation.PushAsync(CS);
        }

        /// <summary>
        /// Metodo que muestra nuestro perfil
        /// </summary>
        void Click_Perfil(object sender, EventArgs e)
        {
            MyPerfil MP = new MyPerfil();
            Navigation.PushAsync(MP);
        }
        void Icono1_tapped(object sender, EventArgs e)
        {
            // Clearing every area first leaves exactly one area green after each tap.
            ReturnColors();

            areaBandeja.BackgroundColor = Verde;

            BandejaMensajes msj = new BandejaMensajes();
            // Only the Content is reused; the new page itself is never pushed onto the navigation
            // stack.
            PlaceHolder.Content = msj.Content;
        }
        void Icono2_tapped(object sender, EventArgs e)
        {
            ReturnColors();

            areaGest.BackgroundColor = Verde;

            GestionTabs GE = new GestionTabs();
            PlaceHolder.Content = GE.Content;
        }
        void Icono3_tapped(object sender, EventArgs e)
        {
            ReturnColors();

            areaEval.BackgroundColor = Verde;

            EvaluacionTabs ET = new EvaluacionTabs();
            PlaceHolder.Content = ET.Content;
        }

        void Icono4_tapped(object sender, EventArgs e)
        {
            ReturnColors();

            areaReport.BackgroundColor = Verde;

            ReporteGerencial RG = new ReporteGerencial();
            RG.Title = "Reporte Gerencial";
            PlaceHolder.Content = RG.Content;
        }
        void ReturnColors()
        {
            areaBandeja.BackgroundColor = Color.FromHex("#f4f6f9");
            areaGest.BackgroundColor = Color.FromHex("#f4f6f9");
            areaEval.BackgroundColor = Color.FromHex("#f4f6f9");
            areaReport.BackgroundColor = Color.FromHex("#f4f6f9");
        }
        /// <summary>
        /// Metodo que nos permite cerrar la sesion actual
        /// </summary>
        void Click_CerrarSesion(object sender, EventArgs e)
        {
            using (SQLiteConnection conection = new SQLiteConnection(App.DB_PATH))
            {
                // Creates the table if it does not exist yet, so the query below works on a first
                // run.
                conection.CreateTable<Credenciales>();
                var resultado = conection.Table<Credenciales>().ToList();
                // Takes the last row read; on an empty table Last throws
                // InvalidOperationException.
                var delete = resultado.Last<Credenciales>();
                conection.Delete(delete);
                conection.Dispose();

            }
            Login _login = new Login();
            // Login is pushed before this page is removed, so the navigation stack is never empty.
            Navigation.PushAsync(_login, true);
            Navigation.RemovePage(this);//Removemos la página de navegación para que no permita regresarse
        }

        void Click_CambiarSesión(object sender, EventArgs e)
        {
            CambiarSesion CambioSesión = new CambiarSesion();
            Navigation.PushAsync(CambioSesión);
            Navigation.RemovePage(this);//Removemos la página de navegación para que no permita regresarse
        }

        async void Click_return(object sender, EventArgs e)
        {
            // Choosing "Salir" ends the process at once; "Cancelar" changes nothing.
            if (await DisplayAlert("Aviso", "Esta seguro de salir(se perderan todos los datos no guardados)", "Salir","Cancelar"))
                Process.GetCurrentProcess().Kill();
        }

        // metudo para mostrar el mensaje de confirmacion al quere salir de la app
        protected override bool OnBackButtonPressed()
        {
            // The override must return synchronously, so the awaited dialog is queued on the main
            // thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = await DisplayAlert("Aviso", "¿Esta seguro quesea salir?", "Si", "No");
                if (result)
                    Process.GetCurrentProcess().Kill();
            });

            // Returning true always cancels the default back navigation; only the dialog can close
            // the app.
            return true;
        }
    }
}

/*
 * Sets the app's root page to a navigation stack that opens on the login screen. There are two
 * start paths: one also prepares the data-grid tables, and the other stores the database path in
 * the shared static DB_PATH first. The start, sleep and resume handlers do nothing.
 */
using ALRIREL.Negocio;
using ALRIREL.Vista;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.DataGrid;
using Xamarin.Forms.Xaml;

namespace ALRIREL
{
    public partial class App : Application
    {
        public static Size ScreenSize;
        private Service serv = new Service();
        public static string DB_PATH = string.Empty;

        public App()
        {
            MainPage = new NavigationPage(new Login());

            //inicializa los componentes
            InitializeComponent();
            
            //inicializa el componente de tablas DataGrid
            DataGridComponent.Init();
        }

        /// <summary>
        /// Only this constructor assigns DB_PATH. The parameterless one leaves it empty and skips
        /// DataGridComponent.Init.
        /// </summary>
        public App(string bd_path)
        {
            InitializeComponent();

            DB_PATH = bd_path;
            MainPage = new NavigationPage(new Login());
        }
        
        protected override async void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}

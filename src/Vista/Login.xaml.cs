/*
 * Signs a user in, or resumes a saved session, and then opens a menu page chosen by the profile
 * id. On construction the page reads the last Credenciales row from the local SQLite database. If
 * the service accepts that row, the page loads the profile, the company list and the company into
 * the static fields and calls VistaPerfilada. Otherwise it deletes the row and shows the login
 * form. A manual login parses the RUT, hashes the password and validates the user; with one
 * company it loads the profile, navigates and saves credentials, and otherwise it opens
 * CambiarSesion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Newtonsoft.Json;
using ALRIREL.Negocio;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;
using System.Diagnostics;

namespace ALRIREL.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        /// <summary>
        /// Static session state that other pages can read; each resume or login reassigns it, so
        /// readers see whatever the latest flow stored.
        /// </summary>
        public static Persona user = new Persona();
        public static Empresa emp = new Empresa();
        public static Perfil perfilPersona = new Perfil();
        public static List<Empresa> empresasUser;
        public static string TokenMovil;
        // Perfiles de usuario: los id que VistaPerfilada distingue
        public enum PerfilEnum { Gerente = 1, Jefe = 2, Trabajador = 3, RRHH = 4 }
        HttpClient client = new HttpClient();
        Service serv = new Service();

        public Login()
        {
            InitializeComponent();
            // ValidarSesion is async void, so the constructor returns before the saved-session
            // check finishes, and the form stays hidden until that check reveals it.
            ValidarSesion();
        }

        private async void ValidarSesion()
        {
            using (var conn = new SQLite.SQLiteConnection(App.DB_PATH))
            {
                // CreateTable makes sure the table exists on a first run before it is queried.
                conn.CreateTable<Credenciales>();

                var lista = conn.Table<Credenciales>().ToList();
                
                if (lista.Count > 0)
                {
                    // Last() takes the most recently inserted row, since each single-company
                    // manual login inserts another one.
                    Credenciales credenciales = lista.Last();
                    
                    if (await serv.validarSesion(serv.Serializar(credenciales)))
                    {
                        // The JSON is built by hand with unquoted numbers: rut 12345678 and
                        // idEmpresa 3 give { "rut": 12345678 , "idEmpresa" : 3 }.
                        string jsonRutIdEmpresa = String.Format("{{ \"rut\": {0} , \"idEmpresa\" : {1} }}", credenciales.user, credenciales.idEmpresa);

                        user.rut = credenciales.user;
                        user.tokenSesion = credenciales.tokenSesion;

                        ActivitiSpinner.IsRunning = true;
                        perfilPersona = await serv.PerfilPersona(jsonRutIdEmpresa);
                        empresasUser = await serv.ObtenerEmpresas(serv.Serializar(user));
                        // The id must be set first, because getEmpresaById receives the serialized
                        // emp and its result replaces emp entirely.
                        emp.id = credenciales.idEmpresa;
                        emp = await serv.getEmpresaById(serv.Serializar(emp));
                        // VistaPerfilada is async void and is not awaited, so the spinner stops as
                        // soon as navigation starts, not when it ends.
                        VistaPerfilada();
                        ActivitiSpinner.IsRunning = false;
                    }
                    else
                    {
                        // Deleting a rejected row means the next launch goes straight to the form
                        // instead of retrying the same credentials.
                        conn.Delete(credenciales);
                        conn.Dispose();
                        StackLogin.IsVisible = true;
                        Cargando.IsVisible = false;
                    }
                }
                else
                {
                    StackLogin.IsVisible = true;
                    Cargando.IsVisible = false;
                }
            }

        }

        /// <summary>
        /// Passing false disables both buttons during a login attempt so repeated taps cannot start
        /// overlapping requests; passing true re-enables them.
        /// </summary>
        private void bloquear(bool isEnabled)
        {
            btnIngresar.IsEnabled = isEnabled;
            btnRecuperarPw.IsEnabled = isEnabled;
        }

        // Metodo del Boton Ingresar, segun la cantidad de empresas, lo dirige a cada Menu Principal
        private async void IngresarMenuPrincipal(object sender, EventArgs e)
        {
            bloquear(false);

            try
            {
                ActivitiSpinner.IsRunning = true;

                // The RUT is expected as number-dash-check digit: "12345678-5" gives posGuion 8,
                // rut 12345678 and dv "5". Without a dash IndexOf returns -1 and Substring throws,
                // which the catch reports as an authentication error.
                int posGuion = entryUser.Text.IndexOf("-");
                user.rut = Convert.ToInt32(entryUser.Text.Substring(0, posGuion));
                user.dv = entryUser.Text.Substring(posGuion + 1, 1);
                user.clave = entryPass.Text;
                // The server receives the lowercase hex MD5 of the typed password; jsonUsuario is
                // serialized from this user before ValidarUsuario replaces it.
                string encriptada = CalculateMD5Hash(user.clave).ToLower();
                user.clave = encriptada;
                string jsonUsuario = serv.Serializar(user);

                // user is replaced by the service response, which supplies the tokenSesion that is
                // saved below.
                user = await serv.ValidarUsuario(jsonUsuario);
                
                if (TokenMovil != null)
                {
                    user.tokenMovil = TokenMovil;
                    await serv.EnviarTokenMovil(serv.Serializar(user));
                }

                // Companies are requested with the JSON built before validation, not with the user
                // the service returned.
                empresasUser = await serv.ObtenerEmpresas(jsonUsuario);

                // With exactly one company the loop runs once, then navigates and saves
                // credentials; zero or several companies lead to CambiarSesion.
                if (empresasUser.Count == 1)
                {
                    foreach (Empresa emp2 in empresasUser)
                    {
                        emp = emp2;
                        string jsonRutIdEmpresa = String.Format("{{ \"rut\": {0} , \"idEmpresa\" : {1} }}", user.rut, emp2.id);
                        perfilPersona = await serv.PerfilPersona(jsonRutIdEmpresa);
                        VistaPerfilada();
                        ActivitiSpinner.IsRunning = false;

                        // These credentials are saved so that ValidarSesion can resume the session
                        // on the next launch.
                        Credenciales credenciales = new Credenciales
                        {
                            user = user.rut,
                            tokenSesion = user.tokenSesion,
                            idEmpresa = emp2.id

                        };

                        using(var conn = new SQLite.SQLiteConnection(App.DB_PATH))
                        {
                            conn.CreateTable<Credenciales>();
                            conn.Insert(credenciales);
                            conn.Dispose();
                        }
                        
                    }
                }
                else
                {
                    await Navigation.PushAsync(new CambiarSesion());
                    Navigation.RemovePage(this);
                }

            }
            catch (Exception exception)
            {
                ActivitiSpinner.IsRunning = false;
                user = new Persona(); // una clave rechazada deja user en null: el siguiente intento parte de cero
                await DisplayAlert("Error", "Error de Autenticación", "Volver");
            }
            bloquear(true);

        }
        // Informar de empresa seleccionada:
        private async void SelectedItem(object sender, EventArgs sel)
        {
            // The picked company becomes the session company, and the profile is reloaded for it
            // before routing.
            emp = (Empresa)pikerEmpresas.SelectedItem;

            string jsonRutIdEmpresa = String.Format("{{ \"rut\": {0} , \"idEmpresa\" : {1} }}", user.rut, emp.id);

            perfilPersona = await serv.PerfilPersona(jsonRutIdEmpresa);
            VistaPerfilada();
        }

        // Metodo del Boton Recuperar, abre la pagina de recuperacion de contraseña
        private void Click_recuperarPw(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri("https://portal.example:8443/mantenedor/inicio.jsf"));
        }


        //Metodo para encriptar en MD5:
        public string CalculateMD5Hash(string input)
        {
            var md5 = System.Security.Cryptography.MD5.Create();
            // Encoding.ASCII turns any character outside ASCII into '?' before hashing.
            var inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
            var hash = md5.ComputeHash(inputBytes);

            var sb = new StringBuilder();

            for (var i = 0; i < hash.Length; i++)
            {
                // "X2" writes each byte as two uppercase hex digits, so the 16-byte hash becomes
                // 32 characters; the caller lowercases them.
                sb.Append(hash[i].ToString("X2"));
            }

            return sb.ToString();
        }

        //---------------------------------------------Funcion para reconocer e  indicar menu navigation(AGREGADO)-----------------------------------------------------------//

        public async void VistaPerfilada()
        {

            // Routing is by profile id, and Gerente and RRHH both open NavigationBottom. Any other
            // id matches no case, so nothing navigates and the login page stays on screen.
            switch (perfilPersona.idPerfil)
            {
                // CASO GERENTE
                case (int)PerfilEnum.Gerente:
                    NavigationBottom vistaGerente = new NavigationBottom();
                    await Navigation.PushAsync(vistaGerente);
                    // Login is removed after the push so that the back button cannot return to it.
                    Navigation.RemovePage(this);
                    break;
                // CASO JEFATURA
                case (int)PerfilEnum.Jefe:
                    MenuJefe menuJefe = new MenuJefe();
                    await Navigation.PushAsync(menuJefe);
                    Navigation.RemovePage(this);
                    break;
                // CASO USUARIO SIMPLE
                case (int)PerfilEnum.Trabajador:
                    MenuTrabajador menuTrabajador = new MenuTrabajador();
                    await Navigation.PushAsync(menuTrabajador);
                    Navigation.RemovePage(this);
                    break;
                // CASO ADMINISTRADOR
                case (int)PerfilEnum.RRHH:
                    NavigationBottom vistaGerenteADM = new NavigationBottom();
                    await Navigation.PushAsync(vistaGerenteADM);
                    Navigation.RemovePage(this);
                    break;
            }

        }

        /// <summary>
        /// Returning true cancels the default back action; the confirmation runs on the main
        /// thread, and answering "Si" ends the process.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = await DisplayAlert("Aviso", "¿Esta seguro quesea salir?", "Si", "No");
                if (result) Process.GetCurrentProcess().Kill();
            });
            return true;
        }
    }
}

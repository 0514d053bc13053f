/*
 * Checks login and session handling. Each profile lands on its own menu, and bad credentials raise
 * an alert. A stored session is reused or dropped depending on the server. Company switching,
 * logout, profile, back-button confirmation and the MD5 password hash are covered too. The saved
 * session is read straight from the app's SQLite file at rutaBD, so assertions see what was
 * persisted rather than what is on screen. One test starts the real app in a separate process so
 * that closing it does not end the test run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ALRIREL.Vista;
using Xunit;

namespace ALRIREL.Tests
{
    public class InicioSesionTests : Escenario
    {
        Credenciales[] Sesiones()
        {
            // CreateTable runs before reading because sqlite-net creates the table only when it is
            // missing. A database with no saved session then reads as an empty array instead of
            // failing.
            using var conn = new SQLite.SQLiteConnection(rutaBD);
            conn.CreateTable<Credenciales>();
            return conn.Table<Credenciales>().ToArray();
        }

        [Theory]
        [InlineData("11111111-1", "gerente1", "NavigationBottom")]
        [InlineData("66666666-6", "jefe6", "MenuJefe")]
        [InlineData("33333333-3", "trabajador3", "MenuTrabajador")]
        [InlineData("44444444-4", "admin4", "NavigationBottom")]
        public void Ingresar_lleva_al_menu_del_perfil_y_guarda_la_sesion(string rut, string clave, string menu)
        {
            Ingresar(rut, clave);
            Assert.Contains("(" + menu + ")", Pantalla);
            // The saved user is the rut number without its check digit: "11111111-1" splits on '-'
            // into 11111111. Single also proves only one session row is kept.
            Assert.Equal(int.Parse(rut.Split('-')[0]), Sesiones().Single().user);
        }

        [Fact]
        public void Credenciales_malas_muestran_el_error_y_luego_se_puede_entrar()
        {
            Abrir();
            // Wrong password, rut without the dash, and a null password. All three must give the
            // same generic alert and leave the login page shown.
            foreach (var (rut, clave) in new[] { ("33333333-3", "otra"), ("333333333", "trabajador3"), ("33333333-3", null) })
            {
                tel.Escribir("entryUser", rut);
                tel.Escribir("entryPass", clave);
                tel.Presionar("btnIngresar");
                Assert.Equal("Error: Error de Autenticación  [Volver]", tel.Alerta);
                tel.ResponderAlerta("Volver");
                Assert.Contains("(Login)", Pantalla);
            }
            // Only the password is typed again: the last loop pass left "33333333-3" in the user
            // entry.
            tel.Escribir("entryPass", "trabajador3");
            tel.Presionar("btnIngresar");
            Assert.Contains("(MenuTrabajador)", Pantalla);
        }

        [Fact]
        public void Al_iniciar_una_sesion_guardada_aceptada_va_directo_al_menu()
        {
            Ingresar("33333333-3", "trabajador3");
            // Reopening the app with the session saved in SQLite skips the form and goes to the
            // profile's menu.
            Abrir();
            Assert.Contains("(MenuTrabajador)", Pantalla);
        }

        [Fact]
        public void Al_iniciar_una_sesion_guardada_rechazada_se_borra_y_se_ve_el_formulario()
        {
            Ingresar("33333333-3", "trabajador3");
            // After the server restarts it rejects the stored session. Startup must then delete it
            // and show the form.
            servidor.Reiniciar();
            Abrir();
            Assert.Contains("Entry entryUser", Pantalla);
            Assert.Empty(Sesiones());
        }

        [Fact]
        public void Con_varias_empresas_se_elige_y_se_cambia_de_empresa()
        {
            Ingresar("22222222-2", "jefe2");
            // A user with more than one company first gets the company picker. The chosen company
            // decides both the menu and the stored idEmpresa.
            Assert.Contains("(CambiarSesion)", Pantalla);
            tel.Elegir("pickerEmpresa", "Servicios Andinos Ltda.");
            tel.Presionar("btnCambioSeSion");
            Assert.Contains("(NavigationBottom)", Pantalla);
            Assert.Equal(2, Sesiones().Single().idEmpresa);

            tel.Presionar("toolCambEmpre");
            tel.Elegir("pickerEmpresa", "Alimentos del Sur S.A.");
            tel.Presionar("btnCambioSeSion");
            Assert.Contains("(MenuJefe)", Pantalla);
            Assert.Equal(1, Sesiones().Single().idEmpresa);

            tel.Presionar("toolLogOut"); // un trabajador con dos empresas
            Ingresar("12121212-9", "trabajador12");
            tel.Elegir("pickerEmpresa", "Alimentos del Sur S.A.");
            tel.Presionar("btnCambioSeSion");
            tel.Presionar("toolCambEmpre");
            // The change-company button must lead back to the picker for a worker as well.
            Assert.Contains("(CambiarSesion)", Pantalla);
        }

        [Fact]
        public void Recuperar_clave_abre_la_direccion_de_recuperacion()
        {
            Abrir();
            tel.Presionar("btnRecuperarPw");
            // Opening the recovery address goes through the phone double, which records the URI
            // instead of opening it.
            Assert.Equal("https://portal.example:8443/mantenedor/inicio.jsf", tel.UriAbierta);
        }

        [Fact]
        public void Cerrar_sesion_borra_la_sesion_y_vuelve_al_login()
        {
            Ingresar("66666666-6", "jefe6");
            tel.Presionar("toolLogOut");
            Assert.Contains("Entry entryUser", Pantalla);
            Assert.Empty(Sesiones());
        }

        [Fact]
        public void Mi_perfil_muestra_nombre_completo_y_empresa()
        {
            Ingresar("33333333-3", "trabajador3");
            tel.Presionar("toolProfile");
            string pantalla = Pantalla;
            Assert.Contains("nombrePersona: Camila Fernanda Soto Díaz", pantalla);
            Assert.Contains("empresaPersona: Alimentos del Sur S.A.", pantalla);
        }

        [Fact]
        public void Atras_en_el_login_y_en_los_menus_pregunta_si_salir()
        {
            Abrir();
            tel.Atras();
            Assert.Equal("Aviso: ¿Esta seguro quesea salir?  [Si]  [No]", tel.Alerta);
            tel.ResponderAlerta("No");
            foreach (var (rut, clave) in new[] { ("11111111-1", "gerente1"), ("66666666-6", "jefe6"), ("33333333-3", "trabajador3") })
            {
                Ingresar(rut, clave);
                tel.Atras();
                Assert.Equal("Aviso: ¿Esta seguro quesea salir?  [Si]  [No]", tel.Alerta);
                tel.ResponderAlerta("No");
                // Logout between users, so each login starts from the form.
                tel.Presionar("toolLogOut");
            }
        }

        [Fact]
        public void Atras_y_Si_cierra_la_app()
        {
            // La app como la arranca iniciar.sh, en su propio proceso: al cerrarse no se lleva las pruebas.
            string dll = Path.Combine(AppContext.BaseDirectory.Replace(Path.Combine("tests", "bin"), Path.Combine("Inicio", "bin")), "ALRIREL.Inicio.dll");
            // Both streams are redirected so the test can type commands and read the output.
            var inicio = new ProcessStartInfo("dotnet", dll) { RedirectStandardInput = true, RedirectStandardOutput = true };
            // A fresh data directory per run keeps this process from reading or leaving a saved
            // session shared with other runs.
            inicio.Environment["XDG_DATA_HOME"] = Path.Combine(Path.GetTempPath(), "alrirel-" + Guid.NewGuid().ToString("N"));
            using var app = Process.Start(inicio);
            // The output is drained with an empty handler so a full pipe cannot block the app
            // before it reads "responder Si".
            app.OutputDataReceived += (s, e) => { };
            app.BeginOutputReadLine();
            app.StandardInput.WriteLine("atras");
            app.StandardInput.WriteLine("responder Si");
            app.StandardInput.Flush();
            bool cerro = app.WaitForExit(30000);
            // A process still running after 30 seconds is killed, so a failed run leaves no app
            // behind.
            if (!cerro) app.Kill();
            Assert.True(cerro, "La app sigue abierta tras responder Si");
        }

        [Fact]
        public void El_hash_MD5_de_la_clave_es_el_conocido()
        {
            Abrir();
            // The expected digest is 32 uppercase hexadecimal characters, which is the format
            // CalculateMD5Hash must return.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", ((Login)tel.Pagina).CalculateMD5Hash("abc"));
        }
    }
}

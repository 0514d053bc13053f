using System.Linq;
using ALRIREL.Vista;
using Xunit;

namespace ALRIREL.Tests
{
    public class InicioSesionTests : Escenario
    {
        [Fact]
        public void Ingresar_lleva_al_menu_del_perfil_y_guarda_la_sesion()
        {
            Ingresar("33333333-3", "trabajador3");
            Assert.Contains("(MenuTrabajador)", Pantalla);
            using var conn = new SQLite.SQLiteConnection(rutaBD);
            Assert.Equal(33333333, conn.Table<Credenciales>().Single().user);
        }
    }
}

/*
 * Drives the app through its scripted phone double `tel` to check the evaluation-management tabs,
 * the managerial area report, the inbox and a few pages and popups opened on their own. Helpers
 * inherited from Escenario log in and read the screen as text, and tests assert on that text. Side
 * effects are confirmed by calling Service directly afterwards, mainly through Mensajes, which
 * reads a person's notifications. Most tests start from a fresh login, so each one rebuilds the
 * state it checks. Tests that set static members (Login.TokenMovil, Objetar.objecionDescripcion)
 * do so in the same process as the app.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ALRIREL.Negocio;
using ALRIREL.Vista;
using ALRIREL.Vista.Popups;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace ALRIREL.Tests
{
    public class GestionTests : Escenario
    {
        /// <summary>
        /// Logs in and then holds until the loading text is gone and the inbox is on screen, so the
        /// next step does not act on a half-loaded page.
        /// </summary>
        void Entrar(string rut, string clave) { Ingresar(rut, clave); Ver("cargando", false); Ver("Bandeja"); }

        /// <summary>
        /// Each tap that loads data is followed by the same wait for the loading text to disappear.
        /// </summary>
        void Tocar(string vista) { tel.Tocar(vista); Ver("cargando", false); }

        /// <summary>
        /// Builds a body such as {"rut":33333333,"idEmpresa":1}, where the doubled braces become
        /// literal braces. It joins every mensajePersonal with newlines so one Contains call can
        /// search all of that person's notifications.
        /// </summary>
        static async Task<string> Mensajes(int rut) => string.Join("\n",
            (await new Service().getNotificacionPersona($"{{\"rut\":{rut},\"idEmpresa\":1}}")).Select(n => n.mensajePersonal));

        /// <summary>
        /// Shared opening for the report tests. It waits for the chosen evaluation to be offered
        /// before picking it, then waits for the Bodega line and returns that screen. Callers then
        /// toggle switches by their row number.
        /// </summary>
        string Reporte(string evaluacion)
        {
            Entrar("11111111-1", "gerente1");
            Tocar("areaReport");
            tel.Elegir("pickerProcesos", "Gestión del Desempeño");
            Ver(evaluacion);
            tel.Elegir("pickerEvaluaciones", evaluacion);
            return Ver("Bodega Cumplió");
        }

        [Fact]
        public void Bandeja_muestra_los_mensajes_o_avisa_que_no_hay()
        {
            // One user has no messages and gets the empty notice without the grid. After logging
            // out, another user gets a numbered row instead.
            Entrar("55555555-5", "trabajador5");
            Assert.Contains("Aún no tienes mensajes en tu bandeja!", Pantalla);
            Assert.DoesNotContain("dgMensajes", Pantalla);
            tel.Presionar("toolLogOut");
            Entrar("33333333-3", "trabajador3");
            string p = Ver("Bienvenida");
            Assert.Contains("1 | Bienvenida al sistema de evaluación de desempeño | 01/03/2024", p);
            Assert.DoesNotContain("Aún no tienes mensajes", p);
        }

        [Fact]
        public async Task Gestion_evaluacion_muestra_avance_de_subordinados_y_los_alerta()
        {
            Entrar("11111111-1", "gerente1");
            Tocar("areaGest");
            string p = Ver("Daniela Espinoza Lagos");
            // Row columns appear to be index, name, completed, assigned and percent: 1 of 4 gives
            // 25, and 0 of 3 gives 0.
            Assert.Contains("1 | Jorge Luis González Pérez | 1 | 4 | 25", p);
            Assert.Contains("2 | Camila Fernanda Soto Díaz | 0 | 3 | 0", p);
            tel.Presionar("btn_Alerta");
            Assert.Contains("Tus trabajadores han sido notificados!", Ver("notificados"));
            // The reminder reaches a subordinate with pending evaluations and repeats their count
            // (3). The second person, checked next, gets no reminder.
            Assert.Contains("Carolina Andrea Muñoz te recuerda que tienes 3 evaluación(es) pendiente(s)", await Mensajes(33333333));
            Assert.DoesNotContain("te recuerda", await Mensajes(44444444));
        }

        [Fact]
        public void Gestion_evaluacion_da_0_sin_asignadas_y_sin_subordinados_no_alerta()
        {
            Entrar("77777777-7", "admin7");
            Tocar("areaGest");
            string p = Ver("Matías");
            // With 0 assigned the percent column shows 0 instead of failing on a division by zero.
            Assert.Contains("1 | Rodrigo Sepúlveda Araya | 0 | 1 | 0", p);
            Assert.Contains("2 | Matías Contreras Silva | 0 | 0 | 0", p);
            tel.Presionar("toolLogOut");
            Entrar("55555555-5", "trabajador5"); // sin subordinados: la pestaña como la vería una jefatura sin personal
            tel.Hacer(() => Application.Current.MainPage.Navigation.PushAsync(new GestionTabs()));
            p = Ver("No posees subordinados para alertar");
            Assert.Contains("No posees subordinados para alertar", p);
            // The screen marks disabled controls with "(deshabilitado)", so this proves the alert
            // button cannot be pressed.
            Assert.Contains("btn_Alerta: [Alertar] (deshabilitado)", p);
            // The objectives tab keeps its own alert button. With text written it can still be
            // pressed, and it reports the notification error.
            tel.Presionar("tabGestObjet");
            Ver("cargando", false);
            tel.Escribir("inputNotif", "Actualicen sus logros");
            tel.Presionar("btn_Alerta");
            Assert.Contains("Ocurrio un error al notificar", Ver("lblMensaje"));
        }

        [Fact]
        public async Task Gestion_objetivo_muestra_metas_del_subordinado_y_alerta_con_texto()
        {
            Entrar("11111111-1", "gerente1");
            Tocar("areaGest");
            tel.Presionar("tabGestObjet");
            Ver("cargando", false);
            // Choosing a subordinate reloads the goals grid. Columns are index, goal, target,
            // achieved, unit and end date.
            tel.Elegir("pickerTrabajadores", "Camila Fernanda Soto");
            string p = Pantalla;
            Assert.Contains("1 | Reducir mermas de bodega | 10 | 0 | Porcentaje | 31/12/2099", p);
            Assert.Contains("2 | Capacitación en seguridad | 40 | 10 | Horas | 31/12/2099", p);
            tel.Elegir("pickerTrabajadores", "Valentina Reyes");
            Assert.Contains("1 | Reducir mermas de bodega | 10 | 4 | Porcentaje", Pantalla);
            // The second choice replaces the first subordinate's rows instead of adding to them.
            Assert.DoesNotContain("Capacitación", Pantalla);
            tel.Escribir("inputNotif", "Actualicen sus logros");
            tel.Presionar("btn_Alerta");
            Assert.Contains("Tus subordinados han sido notificados!", Ver("lblMensaje"));
            // The free text is sent as the notification itself. Only the subordinates shown in
            // this tab receive it.
            Assert.Contains("Actualicen sus logros", await Mensajes(99999999));
            Assert.DoesNotContain("Actualicen sus logros", await Mensajes(44444444));
        }

        [Fact]
        public async Task Gestion_objetivo_sin_texto_no_alerta()
        {
            Entrar("11111111-1", "gerente1");
            Tocar("areaGest");
            tel.Presionar("tabGestObjet");
            Ver("cargando", false);
            tel.Presionar("btn_Alerta");
            Assert.Contains("lblMensaje: Debe ingresar un texto para alertar", Ver("lblMensaje"));
            tel.Tocar("btnOk");
            // An empty string is tried separately from never typing, because clearing the entry
            // can leave it empty rather than null.
            tel.Escribir("inputNotif", ""); // escrito y borrado
            tel.Presionar("btn_Alerta");
            Assert.Contains("lblMensaje: Debe ingresar un texto para alertar", Ver("lblMensaje"));
            // The notifications still equal only the initial welcome, so neither refused attempt
            // sent anything.
            Assert.Equal("Bienvenida al sistema de evaluación de desempeño", await Mensajes(33333333));
        }

        [Fact]
        public async Task Reporte_gerencial_muestra_cumplimiento_por_area_y_alerta_las_marcadas()
        {
            string p = Reporte("Evaluación de desempeño");
            Assert.Contains("Gerencia General Cumplió un 50%", p);
            Assert.Contains("Finanzas Cumplió un 100%", p);
            Assert.Contains("Operaciones Cumplió un 0%", p);
            Assert.Contains("Bodega Cumplió un 0%", p);
            // Alternar takes the row number shown in the "Label n" and "Switch n" lines. Rows 2
            // and 4 are marked here.
            tel.Alternar("2");
            tel.Alternar("4");
            tel.Tocar("Alertar áreas");
            Assert.Contains("Las áreas seleccionadas han sido alertadas", Ver("lblMensaje"));
            Assert.Contains("Alerta gerencial: el área Finanzas", await Mensajes(99999999));
            Assert.Contains("Alerta gerencial: el área Bodega", await Mensajes(55555555));
            // An area that was not marked gets no managerial alert.
            Assert.DoesNotContain("Alerta gerencial", await Mensajes(33333333));
        }

        [Fact]
        public void Reporte_gerencial_colorea_segun_el_50_y_sin_areas_marcadas_avisa_error()
        {
            string p = Reporte("Evaluación de desempeño");
            // Each area line is preceded by its background color. In the shown cases 50% is
            // LightYellow, 100% LightGreen and 0% IndianRed.
            Assert.Contains("fondo LightYellow\nLabel 1: Gerencia General Cumplió un 50%", p);
            Assert.Contains("fondo LightGreen\nLabel 2: Finanzas Cumplió un 100%", p);
            Assert.Contains("fondo IndianRed\nLabel 3: Operaciones Cumplió un 0%", p);
            Assert.Contains("fondo IndianRed\nLabel 4: Bodega Cumplió un 0%", p); // 0 de 0
            // Pressing the alert with no switch marked is reported with the same error text used
            // when the server fails.
            tel.Tocar("Alertar áreas");
            Assert.Contains("Ocurrió error al alertar las áreas", Ver("lblMensaje"));
        }

        [Fact]
        public async Task Reporte_gerencial_al_cambiar_evaluacion_alerta_solo_las_areas_marcadas()
        {
            Reporte("Evaluación de desempeño");
            tel.Alternar("2");
            // Switching evaluation rebuilds the area rows, so the earlier mark on row 2 must not
            // survive.
            tel.Elegir("pickerEvaluaciones", "Encuesta de clima laboral");
            string p = Ver("Finanzas Cumplió un 0%");
            Assert.Contains("fondo IndianRed\nLabel 2: Finanzas Cumplió un 0%\nSwitch 2: no", p);
            // Exactly one "Label 2:" line proves the rows were replaced and not appended.
            Assert.Single(p.Split('\n'), l => l.StartsWith("Label 2:"));
            tel.Alternar("4");
            tel.Tocar("Alertar áreas");
            Ver("lblMensaje");
            Assert.Contains("Alerta gerencial: el área Bodega", await Mensajes(55555555));
            // Only the area marked after the change (row 4) is alerted. The mark set before the
            // change sends nothing.
            Assert.DoesNotContain("Alerta gerencial", await Mensajes(99999999));
        }

        [Fact]
        public void Sin_conexion_reporte_y_gestion_avisan_el_error()
        {
            Reporte("Evaluación de desempeño");
            tel.Alternar("2");
            // Every action inside this block meets an unreachable server. btnOk closes each error
            // window so the next action can be reached.
            SinServidor(() =>
            {
                tel.Tocar("Alertar áreas");
                Assert.Contains("Ocurrió error al alertar las áreas", Ver("lblMensaje"));
                tel.Tocar("btnOk");
                tel.Tocar("areaGest");
                Assert.Contains("Ocurrio un error al cargar la gestión de evaluaciones", Ver("lblMensaje"));
                tel.Tocar("btnOk");
                tel.Presionar("btn_Alerta");
                Assert.Contains("Ocurrio un error al notificar", Ver("lblMensaje"));
            });
        }

        /// <summary>
        /// Whole years since the given birth date. One is subtracted while today's (month, day) is
        /// still before the birthday; tuples compare month first, then day. With a birthday of (12,
        /// 22), birth year 1993 and today (6, 1) of year Y, the result is Y - 1993 - 1. On the
        /// birthday itself CompareTo gives 0, so the year counts.
        /// </summary>
        static int Edad(int anio, int mes, int dia) =>
            DateTime.Today.Year - anio - ((DateTime.Today.Month, DateTime.Today.Day).CompareTo((mes, dia)) < 0 ? 1 : 0);

        [Fact]
        public void Pantallas_sueltas_grafico_de_edades_MainPage_y_Grid()
        {
            Abrir();
            tel.Hacer(() => Application.Current.MainPage.Navigation.PushAsync(new GraficoReporte()));
            string p = Pantalla;
            // The chart page shows ages that change over time, so the expected label is computed
            // with Edad instead of fixed.
            Assert.Contains($"Label: {Edad(1993, 12, 22)}\nLabel: Ana M.", p);
            Assert.Contains($"Label: {Edad(1997, 6, 28)}\nLabel: Pedro S.", p);
            tel.Hacer(() => Application.Current.MainPage.Navigation.PushAsync(new MainPage()));
            // MainPage and Grid only need to open and become the current page.
            Assert.IsType<MainPage>(tel.Pagina);
            tel.Hacer(() => Application.Current.MainPage.Navigation.PushAsync(new Vista.Grid()));
            Assert.IsType<Vista.Grid>(tel.Pagina);
        }

        [Fact]
        public void Ventanas_sueltas_SeleccionarArea_Objetar_y_PestanaCarga()
        {
            Abrir();
            tel.Hacer(() => PopupNavigation.PushAsync(new SeleccionarArea()));
            tel.Alternar("swTodasAreas");
            // The all-areas switch turns on all five area switches, and turning it off clears
            // them.
            Assert.Equal(5, Pantalla.Split('\n').Count(l => l.EndsWith(": sí")));
            tel.Alternar("swTodasAreas");
            Assert.DoesNotContain(": sí", Pantalla);
            tel.Presionar("Siguiente");
            Assert.Equal("Realizadó: Se envió una notificación a los participantes  [Aceptar]", tel.Alerta);
            tel.ResponderAlerta("Aceptar");
            // Accepting the notice closes the popup too, leaving no popup on the stack.
            Assert.Empty(PopupNavigation.PopupStack);

            tel.Hacer(() => PopupNavigation.PushAsync(new Objetar()));
            tel.Escribir("txtObjecion", "No corresponde");
            tel.Presionar("Enviar Objecion");
            tel.Hacer(() => PopupNavigation.PushAsync(new Objetar()));
            tel.Escribir("txtObjecion", "otra");
            tel.Presionar("Cancelar");
            // The canceled second objection does not overwrite the static text saved by the one
            // that was sent.
            Assert.Equal("No corresponde", Objetar.objecionDescripcion);
            Assert.Empty(PopupNavigation.PopupStack);

            var carga = new PestanaCarga();
            tel.Hacer(() => PopupNavigation.PushAsync(carga));
            Assert.Contains("Cargando...!", Pantalla);
            tel.Hacer(carga.Cerrar);
            Assert.Empty(PopupNavigation.PopupStack);
        }

        [Fact]
        public async Task Servicio_responde_las_demas_llamadas_y_guarda_el_token_movil()
        {
            // The token is static, so it is reset in finally to keep it out of later tests even if
            // the login fails.
            Login.TokenMovil = tel.TokenPush;
            try { Entrar("33333333-3", "trabajador3"); }
            finally { Login.TokenMovil = null; }
            Assert.Contains("(MenuTrabajador)", Pantalla);
            var s = new Service();
            var ult = await s.getUltEvalPersona("{\"rut\":33333333}");
            Assert.Equal((2, 33333333), (ult.idEvaluacionPersonaEvaluados, ult.rutEvaluadorEvaluacion));
            var evaluador = await s.getPersonaByEvaluacionPersonaEvaluado("{\"id\":{\"idEvaluacionPersonaEvaluados\":1,\"rutEvaluadoEvaluacion\":33333333}}");
            Assert.Equal("Jorge Luis", evaluador.nombres);
            var evals = await s.EvaluacionesPersonaEmpresa("{\"rut\":33333333,\"idEmpresa\":1}");
            Assert.Equal(new[] { "Evaluación de desempeño", "Encuesta de clima laboral", "Autoevaluación 2019" }, evals.Select(e => e.nombre));
            Assert.Equal(3, await s.getEvaluacionPersonaEvaluadoByProceso("{\"idProceso\":1,\"rut\":22222222}"));
            var otraVez = await s.ValidarUsuario("{\"rut\":33333333,\"dv\":\"3\",\"clave\":\"8bf5f39fa587f8d0f2b3a349b61ca486\"}");
            // Validating again returns the push token stored at the earlier login. The password is
            // sent as a hash, as the app does.
            Assert.Equal(tel.TokenPush, otraVez.tokenMovil);
        }
    }
}

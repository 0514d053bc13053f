/*
 * End-to-end tests of the Evaluar area, driven through the app's own controls. Each test logs in
 * as a seeded user, touches, picks and types by control name, and reads the screen back as text
 * through Ver, which polls for up to 10 seconds because pages load asynchronously. Escenario
 * resets the server to its seed and gives every test a new database, so row numbers and ids such
 * as "1 | Completar curso" are the same every run. Some steps run inside SinServidor to check the
 * error popups, and one test queries Service directly to confirm what was stored.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ALRIREL.Negocio;
using Xunit;

namespace ALRIREL.Tests
{
    public class EvaluacionTests : Escenario
    {
        const string Desempeno = "Evaluación de desempeño", Clima = "Encuesta de clima laboral", Enviada = "Evaluación enviada correctamente!";

        /// <summary>
        /// Returns the screen as it was before btnOk dismisses the popup, so callers can still
        /// assert on the full message, such as the list of validation reasons.
        /// </summary>
        string Popup(string texto)
        {
            string p = Ver(texto);
            tel.Tocar("btnOk");
            return p;
        }

        /// <summary>Trabajador 33333333 en Evaluar -> pestaña (página nueva) Evaluación o Compromiso.</summary>
        void Pestana(string tab)
        {
            // Ver waits for areaEval to appear, because navigation after login finishes
            // asynchronously and touching earlier would miss the control.
            Ingresar("33333333-3", "trabajador3");
            Ver("areaEval");
            tel.Tocar("areaEval");
            tel.Presionar(tab);
        }

        void ElegirProceso()
        {
            // The picker fills after an asynchronous load, so it waits for the process name before
            // choosing it.
            Ver("Gestión del Desempeño");
            tel.Elegir("pickerProcesos", "Gestión del Desempeño");
        }

        void AbrirEvaluacion(int fila)
        {
            tel.Fila("grid", fila);
            // The send button's text confirms that the evaluation page has replaced the list.
            Ver("[Enviar Respuestas]");
        }

        void LlenarCompromiso(string desc)
        {
            // The evaluation picker is filled only after a process is chosen, hence the wait for
            // its first entry.
            ElegirProceso();
            Ver("1) " + Desempeno);
            tel.Elegir("pickerEvaluaciones", Desempeno);
            tel.Escribir("inputDesc", desc);
        }

        [Fact]
        public void Responder_evaluacion_la_envia_y_ya_no_queda_abierta()
        {
            Pestana("tabEval");
            Assert.Contains("{1) Gestión del Desempeño}", Ver("Gestión del Desempeño")); // "Proceso 2019": su única evaluación venció
            ElegirProceso();
            Ver("1 | " + Desempeno + " | Gestión del Desempeño | Jorge Luis González Pérez | 31/12/2099");
            Ver("2 | " + Clima);
            AbrirEvaluacion(1);
            Assert.Contains("Estas evaluando a Jorge Luis González Pérez", Ver("Cumple los plazos comprometidos"));
            // One answer of each kind: a scale value, a yes/no and free text.
            tel.Elegir("respuesta 1", "4");
            tel.Elegir("respuesta2", "Si");
            tel.Escribir("respuesta3", "Cumple con todo");
            tel.Presionar("btnSig");
            Popup(Enviada);
            // After sending, the list reloads and Clima moves up to row 1. Reopening the tab and
            // choosing the process again shows the removal came from the server, not just from the
            // page.
            Assert.DoesNotContain(Desempeno, Ver("1 | " + Clima));
            tel.Presionar("tabEval");
            ElegirProceso();
            Assert.DoesNotContain(Desempeno, Ver("1 | " + Clima));
        }

        [Fact]
        public void Enviar_con_una_pregunta_sin_responder_avisa_y_no_guarda()
        {
            Pestana("tabEval");
            ElegirProceso();
            Ver("1 | " + Desempeno);
            AbrirEvaluacion(1);
            tel.Elegir("respuesta 1", "3");
            tel.Escribir("respuesta3", "Bien");
            tel.Presionar("btnSig"); // sin el sí/no
            Popup("Recuerda que todas las respuestas deben ser respondidas!");
            tel.Elegir("respuesta2", "No");
            // Clearing the text checks that an empty string counts as unanswered, just like an
            // unset picker.
            tel.Escribir("respuesta3", "");
            tel.Presionar("btnSig"); // sin el texto
            Popup("Recuerda que todas las respuestas deben ser respondidas!");
            tel.Presionar("tabEval");
            ElegirProceso();
            // The evaluation is still listed, so neither failed send stored anything.
            Ver("1 | " + Desempeno);
        }

        [Fact]
        public void Volver_y_responder_otra_deja_abiertas_las_demas_del_proceso()
        {
            Pestana("tabEval");
            ElegirProceso();
            Ver("1 | " + Desempeno);
            AbrirEvaluacion(1);
            // Going back without answering must not close Desempeno; it stays row 1 after Clima is
            // sent.
            tel.Presionar("btnVolver");
            Ver("2 | " + Clima);
            AbrirEvaluacion(2);
            tel.Elegir("respuesta 4", "5");
            tel.Elegir("respuesta5", "Si");
            tel.Escribir("respuesta6", "Más pausas");
            tel.Presionar("btnSig");
            Popup(Enviada);
            Assert.DoesNotContain(Clima, Ver("1 | " + Desempeno));
        }

        [Fact]
        public void Evaluar_muestra_los_procesos_de_quien_entro_despues()
        {
            Pestana("tabObje");
            // Another user logs in within the same app process, so the list must come from the new
            // login, not from the worker's.
            tel.Presionar("toolLogOut");
            Ingresar("66666666-6", "jefe6");
            Ver("areaEval");
            tel.Tocar("areaEval");
            Assert.Contains("{1) Evaluación Anual}", Ver("Evaluación Anual"));
        }

        [Fact]
        public void Sin_conexion_evaluar_y_compromisos_avisan_el_error()
        {
            Pestana("tabEval");
            ElegirProceso();
            AbrirEvaluacion(1);
            SinServidor(() =>
            {
                // Going back starts two loads, evaluations of the process and then processes. Each
                // fails with its own popup, dismissed in that order.
                tel.Presionar("btnVolver");
                Popup("Ocurrio un error al cargar evaluaciones del proceso!");
                Popup("Ocurrio un error al cargar procesos");
                tel.Presionar("tabEval");
                Popup("Ocurrio un error al cargar procesos");
            });
            tel.Presionar("tabCompro");
            Ver("1 | Completar curso");
            // Only the row tap runs without the server. The popup remains on screen after the
            // restart, so it is checked outside.
            SinServidor(() => tel.Fila("dgCompromisos", 1));
            Popup("Error al cargar el compromiso");
        }

        [Fact]
        public void Compromisos_se_listan_con_su_recurso_y_se_abren_solo_lectura()
        {
            Pestana("tabCompro");
            Ver("1 | Completar curso de seguridad industrial | Capacitación | 31/12/2099");
            tel.Fila("dgCompromisos", 1);
            // "(deshabilitado)" and the missing btnFinalizar show that an existing compromiso
            // opens read-only.
            string p = Ver("inputCant: \"1\" (deshabilitado)");
            Assert.Contains("input_periodo: \"Gestión del Desempeño\"", p);
            Assert.Contains("inputcategoria: \"" + Desempeno + "\"", p);
            Assert.Contains("inputDesc: \"Completar curso de seguridad industrial\" (deshabilitado)", p);
            Assert.Contains("pickerTipoRec: Capacitación", p);
            Assert.DoesNotContain("btnFinalizar", p);
        }

        [Fact]
        public async Task Crear_compromiso_economico_involucra_superiores_y_avisa_al_admin_de_recursos()
        {
            Pestana("tabCompro");
            Ver("1 | Completar curso");
            tel.Tocar("btn_Agregar");
            tel.Elegir("pickerProcesos", "Proceso 2019"); // y luego otro proceso sin elegir evaluación
            Ver("1) Autoevaluación 2019");
            LlenarCompromiso("Curso de Excel avanzado");
            // This date appears as 30/06/2099 in the new row below.
            tel.PonerFecha("PickerVenc", new DateTime(2099, 6, 30));
            tel.Alternar("swRec");
            Ver("4) Económico");
            tel.Elegir("pickerTipoRec", "Económico");
            tel.Escribir("inputCant", "150000");
            tel.Presionar("btnInvolucrados");
            Ver("Jorge Luis González"); // los superiores vienen ya elegidos
            tel.Presionar("btnFinalizar");
            // Two presses are needed before the confirmation popup appears.
            tel.Presionar("btnFinalizar");
            Popup("Tu compromiso se envió correctamente");
            Ver("2 | Curso de Excel avanzado | Económico | 30/06/2099");
            tel.Tocar("btn_Agregar"); // otro en la misma visita, sin tocar el switch: el formulario nuevo parte sin recurso
            LlenarCompromiso("Visitar clientes en regiones");
            tel.Presionar("btnInvolucrados");
            Ver("Jorge Luis González");
            tel.Presionar("btnFinalizar");
            tel.Presionar("btnFinalizar");
            Popup("Tu compromiso se envió correctamente");
            // With no resource, the row's resource cell is empty.
            Ver("3 | Visitar clientes en regiones |  | ");
            // Seed data holds compromiso 1, so ids above 1 are the two just created. Each must
            // involve exactly the superiors 11111111 and 22222222, compared after sorting.
            var creados = (await new Service().CompromisosPersonaInvolucrada("{ \"rut\": \"33333333\", \"idEmpresa\": \"1\" }")).Where(c => c.idCompromiso > 1);
            Assert.Equal(2, creados.Count());
            Assert.All(creados, c => Assert.Equal(new[] { 11111111, 22222222 }, c.personas.Select(x => x.rut).OrderBy(x => x)));
            tel.Presionar("toolLogOut");
            Ingresar("44444444-4", "admin4");
            // The administrator's first notification is the request for the economic resource.
            Ver("1 | Se solicitó un recurso económico para un compromiso en Alimentos del Sur");
        }

        [Fact]
        public void Crear_compromiso_invalido_muestra_cada_motivo_y_no_lo_guarda()
        {
            Pestana("tabCompro");
            Ver("1 | Completar curso");
            tel.Tocar("btn_Agregar");
            // Yesterday's date and the non-numeric amount "mil" each add their own line to a
            // single error popup, along with the three empty fields.
            tel.PonerFecha("PickerVenc", DateTime.Today.AddDays(-1));
            tel.Alternar("swRec");
            tel.Escribir("inputCant", "mil");
            tel.Presionar("btnFinalizar");
            string p = Popup("Error al crear compromiso!");
            Assert.Contains("-Debe seleccionar proceso", p);
            Assert.Contains("-Debe seleccionar evaluación", p);
            Assert.Contains("-Debe ingresar descripción de compromiso", p);
            Assert.Contains("-La fecha de compromiso debe ser mayor o igual a hoy", p);
            Assert.Contains("-La Cantidad ingresada debe ser numero entero menor a 2147483647", p);

            // 201 characters is one over the limit. The other fields are now valid, so only the
            // length reason remains.
            LlenarCompromiso(new string('x', 201));
            tel.PonerFecha("PickerVenc", DateTime.Today);
            tel.Escribir("inputCant", "5");
            tel.Presionar("btnFinalizar");
            p = Popup("-La Descripción no debe superar los 200 caracteres");
            Assert.DoesNotContain("-Debe", p);
            Assert.DoesNotContain("-La fecha", p);
            Assert.DoesNotContain("-La Cantidad", p);

            // Exactly 200 characters is accepted, so validation moves on to the next rule, at
            // least one involucrado.
            tel.Escribir("inputDesc", new string('x', 200));
            tel.Presionar("btnFinalizar");
            Popup("Debes agregar al menos un involucrado!");
            tel.Presionar("tabCompro");
            // Reloading the tab shows no row 2, confirming that no invalid attempt was saved.
            Assert.DoesNotContain("2 |", Ver("1 | Completar curso"));
        }
    }
}

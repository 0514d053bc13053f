/*
 * Exercises the goals and commitments screens: listing, creating goals with targets and involved
 * people, form validation, and accepting, rejecting or objecting to goals. It also covers sending
 * achievements and choosing involved people. Helpers chain into each other: Objetivos logs in and
 * opens the goals tab, Formulario fills the new-goal form, and Crear delivers the involved list
 * and submits. Outcomes are checked on screen and, through Asignado, against what the server
 * stored for each person. The static involved list is reset for every test because it outlives a
 * single test.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using ALRIREL.Negocio;
using ALRIREL.Vista;
using Xunit;

namespace ALRIREL.Tests
{
    public class ObjetivoTests : Escenario
    {
        // Un proceso nuevo de la app parte con esta lista vacía (ver Segundo_objetivo_...).
        public ObjetivoTests() => Vista.Objetivo.lstInvolucrados = new();

        /// <summary>
        /// Waits for the evaluation area before tapping it, then opens the requested tab and waits
        /// until loading ends.
        /// </summary>
        void Evaluar(string pestana = "tabObje")
        {
            Ver("areaEval");
            tel.Tocar("areaEval");
            tel.Presionar(pestana);
            Ver("cargando", false);
        }

        void Objetivos(string rut, string clave)
        {
            Ingresar(rut, clave);
            Evaluar();
        }

        void Formulario(string nombre)
        {
            // Waiting for the finalize button makes sure the form has loaded before any entry is
            // written.
            tel.Tocar("btn_Agregar");
            Ver("btn_Finalizar");
            tel.Escribir("input_nameObjetivo", nombre);
            tel.Escribir("editDesc", "Subir las ventas");
            // Fills the main target with 5. Callers add or change the other fields before
            // submitting.
            tel.Escribir("entryMeta", "5");
        }

        // Abre Involucrados y espera a quien (por omisión, una subordinada del gerente).
        string Involucrados(string quien = "33333333: Camila Fernanda Soto")
        {
            tel.Presionar("btn_Involucrados");
            return Ver(quien);
        }

        // Entrega todos los subordinados y crea el objetivo.
        void Crear(string quien = "33333333: Camila Fernanda Soto")
        {
            Involucrados(quien);
            // btnFinalizar closes the involved-people window and hands its list to the form.
            // btn_Finalizar, on the form, then submits the goal.
            tel.Presionar("btnFinalizar");
            tel.Presionar("btn_Finalizar");
            Assert.Contains("Objetivo creado correctamente!", Mensaje());
        }

        // Espera la ventana de mensaje y la cierra.
        string Mensaje()
        {
            string p = Ver("lblMensaje");
            tel.Tocar("btnOk");
            return p;
        }

        void Responder(string boton)
        {
            // Opens the first grid row and waits for the answer button to appear before pressing
            // it.
            tel.Fila("grid", 1);
            Ver(boton);
            tel.Presionar(boton);
        }

        string[] Motivos()
        {
            tel.Presionar("btn_Finalizar");
            // Keeps only the trimmed lines beginning with "-", which are the validation reasons,
            // in the order shown.
            return Mensaje().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("-")).ToArray();
        }

        // Lo guardado en el servidor para la asignación de ese objetivo a rut, o null.
        static string Asignado(int rut, string nombre)
        {
            var ser = new Service();
            // .Result blocks until each service call ends. Blocking is accepted because the test
            // needs the stored values synchronously.
            var ob = ser.ObjetivosPersonaInvolucrada("{\"rut\":" + rut + ",\"idEmpresa\":" + Login.emp.id + "}").Result
                .SingleOrDefault(o => o.nombre == nombre);
            if (ob == null) return null;
            // An assignment is keyed by both the goal id and the person's rut.
            string id = "{\"id\":{\"idObjetivoPersona\":" + ob.idObjetivo + ",\"rutInvolucradoObjetivo\":" + rut + "}}";
            // Targets become "quantity unit" strings and are sorted, so the output does not depend
            // on server order, as in "5 Horas, 7 Pesos".
            var metas = ser.listarMetasByCompromiso(id).Result.Select(m => m.cantidadObjetivo + " " + m.unidadMedida.nombre).OrderBy(m => m);
            // Joins state, type, end date, description, condition and targets with " | ". A null
            // end date leaves its slot empty.
            return string.Join(" | ", ser.ObjetivoPersonaByObjetivoPersona(id).Result.estadoObjetivo.nombre, ob.tipoObjetivo.nombre,
                ob.fechaTermino?.ToString("dd/MM/yyyy"), ob.descripcion, ob.condicion, string.Join(", ", metas));
        }

        [Fact]
        public void Lista_con_tipo_estado_y_vencimiento_sin_agregar_para_trabajador()
        {
            Objetivos("33333333-3", "trabajador3");
            string p = Ver("1 | Reducir mermas de bodega | Desempeño | Pendiente | 31/12/2099");
            Assert.Contains("2 | Capacitación en seguridad | Desarrollo | Aceptado | 31/12/2099", p);
            // The add icon is missing for a worker, so no goal can be created from this list.
            Assert.DoesNotContain("icons8_mas_50.png", p);
        }

        [Fact]
        public void Crear_objetivo_guarda_metas_condicion_e_involucrados()
        {
            Objetivos("11111111-1", "gerente1");
            Formulario("Vender más");
            tel.Elegir("pickerUM", "Horas");
            tel.PonerFecha("dpFechaObje", new DateTime(2030, 6, 30));
            // The two new targets become rows "2" and "3" (the main one is 1). After removing 2,
            // the next one added is "4", and 3 gets 7 Pesos.
            tel.Presionar("Agregar Meta");
            tel.Presionar("Agregar Meta");
            tel.Presionar("2"); // Quitar la primera meta agregada: la siguiente no repite el número de la otra
            tel.Presionar("Agregar Meta");
            tel.Escribir("3", "7");
            tel.Elegir("3", "Pesos");
            tel.Presionar("4"); // Quitar la última meta agregada, que quedó vacía
            tel.Escribir("editDescCondi", "Con stock");
            Involucrados();
            tel.Presionar("btnFinalizar");
            tel.Escribir("input_nameObjetivo", " "); // el servidor lo rechaza; se corrige y se reintenta
            tel.Presionar("btn_Finalizar");
            Assert.Contains("Error al crear objetivo", Mensaje());
            tel.Escribir("input_nameObjetivo", "Vender más");
            Crear();
            const string guardado = "Pendiente | Desempeño | 30/06/2030 | Subir las ventas | Con stock | 5 Horas, 7 Pesos";
            Assert.Equal(guardado, Asignado(33333333, "Vender más"));
            // Each subordinate given by Involucrados gets the same stored assignment.
            Assert.Equal(guardado, Asignado(99999999, "Vender más"));
        }

        [Fact]
        public void Gerente_crea_objetivo_gerencial_que_nace_aceptado()
        {
            Objetivos("11111111-1", "gerente1");
            Formulario("Meta gerencial");
            Assert.Contains("{1) Desempeño | 2) Gerencial | 3) Desarrollo}", Pantalla);
            tel.Elegir("pikerObje", "Gerencial");
            Crear();
            // A managerial goal is stored as accepted from the start, with no acceptance step.
            Assert.StartsWith("Aceptado | Gerencial", Asignado(55555555, "Meta gerencial"));
        }

        [Fact]
        public void Tipo_gerencial_no_se_ofrece_al_jefe_y_si_al_administrador()
        {
            Objetivos("66666666-6", "jefe6");
            tel.Tocar("btn_Agregar");
            Ver("Objetivos = Comercial  {1) Comercial | 2) Desarrollo}");
            tel.Presionar("toolLogOut");
            Objetivos("77777777-7", "admin7");
            tel.Tocar("btn_Agregar");
            // The goal types offered depend on the profile: the boss sees two, the administrator
            // three.
            Ver("{1) Comercial | 2) Estratégico | 3) Desarrollo}");
        }

        [Fact]
        public void Formulario_explica_cada_dato_invalido()
        {
            Objetivos("11111111-1", "gerente1");
            tel.Tocar("btn_Agregar");
            Ver("btn_Finalizar");
            // A date of yesterday and a condition of 46 characters each sit one past their limits.
            tel.PonerFecha("dpFechaObje", DateTime.Today.AddDays(-1));
            tel.Escribir("editDescCondi", new string('c', 46));
            tel.Presionar("Agregar Meta"); // meta 2: sin cantidad ni U.M.
            // The six reasons come in form order. The last two belong to the empty added target.
            Assert.Equal(new[] { "-Nombre objetivo es obligatorio", "-Descripción objetivo es obligatorio",
                "-Fecha termino debe ser mayor o igual a hoy", "-Condición no debe superar los 45 caracteres",
                "-Cantidad de meta obligatoria", "-Selección de U.M es obligatoria" }, Motivos());

            tel.Escribir("input_nameObjetivo", new string('n', 46));
            tel.Escribir("editDesc", new string('d', 101));
            // Today and exactly 45 characters are accepted, so those reasons disappear in this
            // round.
            tel.PonerFecha("dpFechaObje", DateTime.Today);
            tel.Escribir("editDescCondi", new string('c', 45));
            tel.Escribir("entryMeta", "-1");
            tel.Elegir("2", "Horas");
            Assert.Equal(new[] { "-Nombre objetivo deben ser solo 45 caracteres", "-Descrición no debe superar los 100 caracteres",
                "-La meta ingresada debe ser mayor o igual a 0" }, Motivos());
            tel.Escribir("entryMeta", "1-2");
            // A value that does not parse as a number is reported as exceeding the maximum.
            Assert.Contains("-El numero ingresado en meta supera el máximo", Motivos());
            tel.Escribir("entryMeta", "2.5"); // la meta se guarda como número entero
            Assert.Contains("-El numero ingresado en meta supera el máximo", Motivos());

            tel.Escribir("input_nameObjetivo", new string('n', 45));
            tel.Escribir("editDesc", new string('d', 100));
            tel.Escribir("entryMeta", "5");
            tel.Presionar("Agregar Meta");
            tel.Presionar("Agregar Meta");
            tel.Escribir("3", "1-2");
            tel.Elegir("3", "Horas");
            tel.Escribir("4", "-3");
            tel.Elegir("4", "Horas");
            // Target 2 has a unit but no quantity, target 3 has "1-2" and target 4 has -3. That
            // gives one reason each, in row order.
            Assert.Equal(new[] { "-Cantidad de meta obligatoria", "-El numero ingresado en meta supera el máximo",
                "-La meta ingresada debe ser mayor o igual a 0" }, Motivos());

            tel.Presionar("2");
            tel.Presionar("3");
            tel.Presionar("4");
            // With every field valid and the extra targets removed, the only remaining complaint
            // is the missing involved people.
            tel.Presionar("btn_Finalizar");
            Assert.Contains("recuerda agregar involucrados!", Mensaje());
        }

        [Fact]
        public void Cancelar_involucrados_no_entrega_la_lista_al_formulario()
        {
            Objetivos("11111111-1", "gerente1");
            Formulario("Sin gente");
            Involucrados();
            tel.Presionar("btnCancelar");
            tel.Presionar("btn_Finalizar");
            Assert.Contains("recuerda agregar involucrados!", Mensaje());
            // Nothing reached the server for that subordinate because the goal was never created.
            Assert.Null(Asignado(33333333, "Sin gente"));
        }

        [Fact]
        public void Segundo_objetivo_de_la_sesion_vuelve_a_ofrecer_subordinados()
        {
            Objetivos("11111111-1", "gerente1");
            Formulario("Primero");
            Crear();
            Formulario("Segundo");
            // Involucrados waits for the subordinate, so the test fails if the list is still empty
            // after the first goal.
            Involucrados();
        }

        [Fact]
        public void Aceptar_objetivo_pendiente_lo_deja_aceptado()
        {
            Objetivos("33333333-3", "trabajador3");
            Responder("btn_Aceptar");
            Assert.Contains("Objetivo Aceptado!", Mensaje());
            // The first row's state on screen changes to accepted after the answer.
            Ver("1 | Reducir mermas de bodega | Desempeño | Aceptado");
        }

        [Fact]
        public void Rechazar_objetivo_pendiente_lo_deja_rechazado()
        {
            Objetivos("66666666-6", "jefe6");
            Formulario("Visitas"); // haber creado uno no esconde Rechazar
            Crear("88888888: Matías Contreras");
            Responder("btn_Cancelar");
            Assert.Contains("Objetivo Rechazado!", Mensaje());
            Ver("1 | Mejorar atención a clientes | Comercial | Rechazado");
            Formulario("Otra"); // el formulario nuevo trae su meta principal y no las del objetivo visto
            Assert.DoesNotContain("Meta_1", Pantalla);
        }

        [Fact]
        public void Objetar_exige_texto_de_menos_de_255_caracteres()
        {
            Objetivos("33333333-3", "trabajador3");
            Responder("btn_Objetar");
            tel.Presionar("btn_enviar_objecion");
            Assert.Contains("recuerda ingresar un texto en la objeción", Mensaje());
            tel.Escribir("txtObjecion", new string('x', 255));
            tel.Presionar("btn_enviar_objecion");
            Assert.Contains("la objeción no debe superar los 255 caracteres", Mensaje());
            // 255 characters is refused and the goal stays pending, so the limit is under 255.
            Assert.StartsWith("Pendiente |", Asignado(33333333, "Reducir mermas de bodega"));
            tel.Escribir("txtObjecion", new string('x', 254));
            tel.Presionar("btn_enviar_objecion");
            Assert.Contains("Objeción enviada correctamente", Mensaje());
            Ver("1 | Reducir mermas de bodega | Desempeño | Objetado");
        }

        [Fact]
        public void Enviar_logros_de_objetivo_aceptado_vigente()
        {
            Objetivos("33333333-3", "trabajador3");
            tel.Fila("grid", 2);
            Ver("Ingresar Metas Logradas");
            tel.Escribir("3", "25");
            tel.Presionar("Enviar Logros");
            Assert.Contains("Logros Actualizados!", Mensaje());
            Ver("2 | Capacitación en seguridad");
            tel.Fila("grid", 2);
            // Reopening the row shows the 25 that was sent, so the achievement came back from the
            // server.
            Ver("Entry 3: \"25\"");
        }

        [Fact]
        public void Objetivo_vencido_muestra_logros_sin_poder_enviarlos()
        {
            Ingresar("22222222-2", "jefe2");
            Ver("Alimentos del Sur S.A.");
            tel.Elegir("pickerEmpresa", "Alimentos del Sur S.A.");
            tel.Presionar("btnCambioSeSion");
            Evaluar();
            tel.Fila("grid", 1);
            string p = Ver("Label: Metas Logradas");
            // An expired goal shows its recorded achievement in a disabled entry, with no send
            // button.
            Assert.Contains("Entry 4: \"850000\" (deshabilitado)", p);
            Assert.DoesNotContain("Enviar Logros", p);
        }

        [Fact]
        public void Involucrados_de_objetivo_quitar_buscar_y_asignar()
        {
            Objetivos("11111111-1", "gerente1");
            Formulario("Con Daniela");
            string p = Involucrados();
            foreach (string s in new[] { "22222222: Jorge Luis González", "55555555: Valentina Reyes", "99999999: Daniela Espinoza" })
                Assert.Contains(s, p);
            Assert.DoesNotContain("Patricio", p); // administrador: no es subordinado del gerente
            // Pressing a rut's button takes that person out of the list. That is why 22222222 ends
            // with no assignment.
            tel.Presionar("22222222");
            Ver("Jorge Luis González Pérez |");
            tel.Presionar("99999999");
            Ver("Daniela Espinoza Lagos |");
            // The search is made in lowercase. Found people start marked and each tap on the row
            // toggles the mark, and Guardar adds the marked ones back.
            tel.Escribir("sbInvolucrados", "daniela");
            tel.Buscar("sbInvolucrados");
            Assert.Contains("1 | Daniela Espinoza Lagos | sí", Ver("1 | Daniela Espinoza Lagos |")); // parten marcados
            tel.Fila("LWinvolucradosBuscador", 1);
            Ver("1 | Daniela Espinoza Lagos | no");
            tel.Fila("LWinvolucradosBuscador", 1);
            Ver("1 | Daniela Espinoza Lagos | sí");
            tel.Presionar("btnGuardar");
            Assert.Contains("99999999: Daniela Espinoza", Pantalla);
            tel.Presionar("btnFinalizar");
            tel.Presionar("btn_Finalizar");
            Assert.Contains("Objetivo creado correctamente!", Mensaje());
            Assert.NotNull(Asignado(55555555, "Con Daniela"));
            Assert.NotNull(Asignado(99999999, "Con Daniela"));
            // The final list holds 55555555 and 99999999 but not the removed 22222222.
            Assert.Null(Asignado(22222222, "Con Daniela"));
        }

        [Fact]
        public void Involucrados_de_compromiso_son_superiores_y_cancelar_cierra()
        {
            Ingresar("33333333-3", "trabajador3");
            Evaluar("tabCompro");
            tel.Tocar("btn_Agregar");
            Ver("btnInvolucrados");
            tel.Presionar("btnInvolucrados");
            string p = Ver("11111111: Carolina Andrea Muñoz");
            // For a commitment the involved people offered are the worker's superiors, not the
            // worker's peers.
            Assert.Contains("22222222: Jorge Luis González", p);
            Assert.DoesNotContain("Valentina", p);
            tel.Presionar("btnCancelar");
            p = Pantalla;
            // Cancel closes the popup and leaves the commitment form with its button still on
            // screen.
            Assert.DoesNotContain("(ventana emergente", p);
            Assert.Contains("btnInvolucrados", p);
        }
    }
}

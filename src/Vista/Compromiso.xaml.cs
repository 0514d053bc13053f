/*
 * Shows the commitments the logged-in user is involved in, lets the user create a new one, and
 * lets the user open an existing one read-only. The constructor loads the commitment grid and the
 * user's processes. Click_Agregar clears and opens the form, Click_Proceso fills the evaluations
 * for the chosen process, and Click_Evaluacion stores the chosen evaluation. Click_Finalizar
 * validates the form, creates the commitment, optionally its resource, and then its involved
 * people, which the Involucrados popup leaves in a static list. GridVisible then goes back to the
 * reloaded grid, and Click_item fills the same form read-only from a tapped grid row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ALRIREL.Negocio;
using ALRIREL.Vista.Popups;
using Rg.Plugins.Popup.Services;

namespace ALRIREL.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Compromiso : ContentPage
    {
        /// <summary>
        /// Service client used for every server request on this page.
        /// </summary>
        private Service ser = new Service();
        /// <summary>
        /// One instance is reused for every submit. Click_Finalizar writes into its persona and
        /// evaluacionPersona.id objects directly, so a null there throws and shows the generic
        /// creation error.
        /// </summary>
        private Negocio.Compromiso comp = new Negocio.Compromiso();
        private List<Proceso> lstProcesos = new List<Proceso>();
        private Proceso procesoSeleccionado;
        /// <summary>
        /// Evaluation-person rows for the selected process, deduplicated by evaluation id in
        /// Click_Proceso. Click_Finalizar reads the evaluator rut from this list.
        /// </summary>
        private List<EvaluacionPersonaEvaluado> lstEvalPerEval = new List<EvaluacionPersonaEvaluado>();
        private List<Persona> lstInvolucrado = new List<Persona>();
        /// <summary>
        /// Set by Click_Evaluacion and replaced with an empty Evaluacion by LimpiarFormulario.
        /// </summary>
        private Negocio.Evaluacion evaluacionSelecionada;
        private EvaluacionPersonaEvaluado epe = new EvaluacionPersonaEvaluado();
        /// <summary>
        /// Built once when the page is constructed from the static Login.user and Login.emp, so
        /// both must be set before this page is created. For company id 5 the body is { "rut":
        /// "&lt;rut&gt;" , "idEmpresa" : "5" }.
        /// </summary>
        String jsonRutIdEmpresa = String.Format("{{ \"rut\": \"{0}\" , \"idEmpresa\" : \"{1}\" }}", Login.user.rut, Login.emp.id);
        /// <summary>
        /// Filled by ValidarFormulario and shown by Click_Finalizar when validation fails.
        /// </summary>
        String MensajeError = string.Empty;


        /// <summary>
        /// Static, so it outlives the page instance. It is handed to the Involucrados popup and
        /// replaced with the popup's static list when the user submits.
        /// </summary>
        public static List<Persona> lstInvol = new List<Persona>();
        public Compromiso()
        {
            InitializeComponent();
            // Both loaders start here without await. Each one binds its own control when its
            // server call returns.
            CargarCompromisos();
            CargarProcesos();


        }

        /// <summary>
        /// Evaluations bound to pickerEvaluaciones, with one entry per deduplicated row in
        /// lstEvalPerEval.
        /// </summary>
        private List<Negocio.Evaluacion> lstEval = new List<Negocio.Evaluacion>();

        /// <summary>
        /// If the service call throws, lstProcesos keeps its previous value (initially an empty
        /// list), and that value is still bound to the picker after the error popup.
        /// </summary>
        private async Task CargarProcesos()
        {
            //Cargamos procesos del evaluado-evaluador
            try
            {
                lstProcesos = await ser.getProcesosByEmpresaEvaluado(jsonRutIdEmpresa);
                if (lstProcesos == null || lstProcesos.Count == 0)
                {
                    //Equivalente a desaparecer
                    this.areaReport.IsVisible = false;
                }
                else
                {
                    this.areaReport.IsVisible = true;
                }

            }
            catch (Exception)
            {
                await PopupNavigation.PushAsync(new MensajeUsuario("Ocurrio un error al cargar procesos"));
            }

            pickerProcesos.ItemsSource = lstProcesos;
        }

        /// <summary>
        /// Shows the resource fields while the switch is on and hides them when it is off.
        /// </summary>
        private void Click_swRec(object sender, ToggledEventArgs e)
        {
            if (e.Value == false)
            {
                stackRec.IsVisible = false;
            }
            else
            {
                stackRec.IsVisible = true;
            }

        }

        /// <summary>
        /// Makes one request for the commitments and then one request per commitment for its
        /// resource, so 4 commitments cost 5 calls. A resource is attached only when the result is
        /// not null. If a later call fails, the list is still bound, with resources only on the
        /// items processed before the failure.
        /// </summary>
        public async Task CargarCompromisos()
        {
            ActivitiSpinner.IsVisible = true;
            List<Negocio.Compromiso> lst = new List<Negocio.Compromiso>();
            try
            {
                lst = await ser.CompromisosPersonaInvolucrada(jsonRutIdEmpresa);
                foreach (var item in lst)
                {
                    Negocio.RecursoCompromiso tmpRC = await ser.getRecursosCompromisoByCompromisoId(ser.Serializar(item));
                    if (tmpRC != null)
                    {
                        item.recCompromiso = tmpRC;
                    }
                }
            }
            catch (Exception)
            {
                await PopupNavigation.PushAsync(new MensajeUsuario("Error al cargar compromisos"));
            }

            dgCompromisos.ItemsSource = lst;
            ActivitiSpinner.IsVisible = false;

        }



        /// <summary>
        /// On failure, an empty list is bound, so the picker shows no types.
        /// </summary>
        public async Task GetTipoRecursos()
        {
            List<TipoRecurso> lst = new List<TipoRecurso>();

            try
            {
                lst = await ser.getTipoRecursos();
            }
            catch (Exception)
            {
                await PopupNavigation.PushAsync(new MensajeUsuario("Error al cargar tipo de recursos"));
            }
            pickerTipoRec.ItemsSource = lst;

        }

        /// <summary>
        /// Steps run in order: form validation, involved-people check, commitment creation,
        /// optional resource creation, then linking the involved people. The spinner and buttons
        /// are restored at the end on every path.
        /// </summary>
        private async void Click_Finalizar(object sender, EventArgs e)
        {
            ActivitiSpinner.IsVisible = true;
            buttonsEnabled(false);
            try
            {
                if (ValidarFormulario())
                {
                    // Takes the selection the Involucrados popup stored in its static list.
                    lstInvol = Popups.Involucrados.lstInvolucrados;

                    if (ValidarInvolucrados(lstInvol))
                    {
                        comp.fechaVencimiento = PickerVenc.Date;
                        comp.descripcion = inputDesc.Text;
                        comp.persona.rut = Login.user.rut;
                        comp.evaluacionPersona.id.idEvaluacionPersona = evaluacionSelecionada.idEvaluacion;

                        // First throws when no row has the selected evaluation id, and the catch
                        // then shows the generic error. Because lstEval is built from these same
                        // rows, a match normally exists.
                        EvaluacionPersonaEvaluado epeTMP = lstEvalPerEval.First(x => x.id.idEvaluacionPersonaEvaluados == evaluacionSelecionada.idEvaluacion);
                        comp.evaluacionPersona.id.rutEvaluador = epeTMP.id.rutEvaluadorEvaluacion;

                        var JsonCompromiso = ser.Serializar(comp);

                        int idCompromisoCreado = await ser.CrearCompromiso(JsonCompromiso);

                        // An id of 0 or -1 means creation failed. The throw sends control to the
                        // catch and its generic message.
                        if (idCompromisoCreado == 0 || idCompromisoCreado == -1) { throw new Exception(); }

                        if (swRec.IsToggled)
                        {
                            RecursoCompromiso rc = new RecursoCompromiso();
                            // SelectedItem is cast directly. LimpiarFormulario sets index 0, so an
                            // item is selected once the types have loaded.
                            TipoRecurso tipoReq = (TipoRecurso)pickerTipoRec.SelectedItem;
                            rc.tipoRecurso.idTipoRecurso = tipoReq.idTipoRecurso;

                            // Gives the reused commitment the new id so the resource refers to the
                            // commitment just created.
                            comp.idCompromiso = idCompromisoCreado;
                            rc.compromiso = comp;
                            // A blank quantity is sent as 0. Non-blank text was already checked
                            // with TryParse in ValidarFormulario, so the Convert here parses a
                            // valid integer.
                            if (inputCant.Text.Trim() == string.Empty || inputCant.Text.Trim() == null)
                            {
                                inputCant.Text = "0";
                            }
                            rc.cantidad = Convert.ToInt32(inputCant.Text);
                            int idRecursoCompromiso = await ser.crearRecursoCompromiso(ser.Serializar(rc));
                            if (idRecursoCompromiso == 0 || idRecursoCompromiso == -1) { throw new Exception(); }

                            // Resource type id 4 also sends a notification carrying the company id
                            // and a null recComp. The call is awaited, but its result is not used.
                            if (rc.tipoRecurso.idTipoRecurso == 4)
                            {
                                IdEmpresaRecCompromiso idEmpresaRecComp = new IdEmpresaRecCompromiso();
                                idEmpresaRecComp.idEmpresa = Login.emp.id;
                                idEmpresaRecComp.recComp = null;
                                await ser.notificarRecursoCompromiso(ser.Serializar(idEmpresaRecComp));
                            }
                        }


                        // Links the new commitment id and the company to the selected people. The
                        // request serializes itself instead of going through ser.Serializar.
                        IdCompromisoRutsPersona req = new IdCompromisoRutsPersona();
                        req.idCompromiso = idCompromisoCreado;
                        req.idEmpresa = Login.emp.id;
                        req.personas = lstInvol;
                        var jsonInvol = req.Serializar();
                        bool paso = await ser.insertInvolucradosCompromiso(jsonInvol);
                        if (paso)
                        {
                            // Switches back to the grid and starts the reload. On this path the
                            // spinner and buttons are reset by the closing lines of the method.
                            GridVisible();
                            await PopupNavigation.PushAsync(new MensajeUsuario("Tu compromiso se envió correctamente"));
                        }
                        else
                        {
                            ActivitiSpinner.IsVisible = false;
                            buttonsEnabled(true);
                            await PopupNavigation.PushAsync(new MensajeUsuario("Ocurrió un error al involucrar personas"));
                        }
                    }
                    else
                    {
                        ActivitiSpinner.IsVisible = false;
                        buttonsEnabled(true);
                        await PopupNavigation.PushAsync(new MensajeUsuario("Debes agregar al menos un involucrado!"));
                    }
                }
                else
                {
                    ActivitiSpinner.IsVisible = false;
                    buttonsEnabled(true);
                    await PopupNavigation.PushAsync(new MensajeUsuario(MensajeError));
                }


            }
            catch (Exception)
            {
                ActivitiSpinner.IsVisible = false;
                buttonsEnabled(true);
                await PopupNavigation.PushAsync(new MensajeUsuario("Error al crear compromiso!"));
            }
            ActivitiSpinner.IsVisible = false;
            buttonsEnabled(true);
        }

        /// <summary>
        /// Returns true only for a non-null list with at least one person.
        /// </summary>
        private bool ValidarInvolucrados(List<Persona> lstInvol)
        {

            if (lstInvol == null || lstInvol.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The popup receives the current static list. Its own static lstInvolucrados is what
        /// Click_Finalizar reads later.
        /// </summary>
        private async void Click_Involucrados(object sender, EventArgs e)
        {
            await PopupNavigation.PushAsync(new Popups.Involucrados("Compromiso", lstInvol));

        }

        /// <summary>
        /// Involved people are reset both before and inside the branch. Process and evaluation
        /// state is reset only when a process is currently selected.
        /// </summary>
        private void LimpiarFormulario()
        {
            inputcategoria.Text = "";
            inputCant.Text = "";
            inputDesc.Text = "";
            inputOtro.Text = "";
            input_periodo.Text = "";
            evaluacionSelecionada = new Negocio.Evaluacion();
            Popups.Involucrados.lstInvolucrados = new List<Persona>();
            lstInvol = new List<Persona>();
            if (pickerProcesos.SelectedIndex > -1)
            {
                pickerEvaluaciones.ItemsSource = null;
                pickerEvaluaciones.SelectedIndex = -1;
                inputcategoria.Text = "";
                input_periodo.Text = "";
                lstEvalPerEval = new List<EvaluacionPersonaEvaluado>();
                lstEval = new List<Negocio.Evaluacion>();
                pickerProcesos.SelectedIndex = -1;


                lstInvol = new List<Persona>();
                Popups.Involucrados.lstInvolucrados = new List<Persona>();

            }
            // Selects the first resource type. That list is filled by GetTipoRecursos, which
            // Click_Agregar starts just before this call without await.
            pickerTipoRec.SelectedIndex = 0;
            swRec.IsToggled = false;
            PickerVenc.Date = DateTime.Now;
        }
        /// <summary>
        /// Starts from a fixed header and appends one line per failed check. With no process and no
        /// evaluation selected, the header is followed by the two "Debe seleccionar" lines and the
        /// method returns false.
        /// </summary>
        private bool ValidarFormulario()
        {
            MensajeError = "Error al crear compromiso!\nMotivos:\n";
            List<String> lstErr = new List<string>();
            if (pickerProcesos.SelectedIndex == -1)
            {
                string MensajeProceso = "-Debe seleccionar proceso\n";
                lstErr.Add(MensajeProceso);
            }
            if (pickerEvaluaciones.SelectedIndex == -1)
            {
                string MensajeEvaluacion = "-Debe seleccionar evaluación\n";
                lstErr.Add(MensajeEvaluacion);

            }
            // Only the exact empty string counts as missing. Text of 200 characters passes, while
            // 201 characters adds the length error.
            if (inputDesc.Text == string.Empty)
            {
                string MensajeCompromiso = "-Debe ingresar descripción de compromiso\n";
                lstErr.Add(MensajeCompromiso);
            }
            else
            {
                if (inputDesc.Text.Length > 200)
                {
                    string MensajeCompromiso2 = "-La Descripción no debe superar los 200 caracteres\n";
                    lstErr.Add(MensajeCompromiso2);
                }
            }
            // Compares against today's date, so today passes and yesterday fails.
            if (PickerVenc.Date < DateTime.Now.Date)
            {
                string MensajeFecha = "-La fecha de compromiso debe ser mayor o igual a hoy \n";
                lstErr.Add(MensajeFecha);
            }

            // An empty quantity is allowed. Non-empty text must parse as Int32, so "2147483648" or
            // "abc" adds the quantity error.
            if (inputCant.Text.Length > 0)
            {
                int cantidad;
                bool convertion = Int32.TryParse(inputCant.Text, out cantidad);

                if (convertion == false)
                {
                    string MensajeCantidad = "-La Cantidad ingresada debe ser numero entero menor a 2147483647";
                    lstErr.Add(MensajeCantidad);
                }
            }


            if (lstErr.Count > 0)
            {
                foreach (var item in lstErr)
                {
                    MensajeError += item;
                }
                return false;
            }

            return true;

        }

        /// <summary>
        /// Clears the grid source and starts a fresh load without awaiting it. It then hides every
        /// form section and shows the grid and report area.
        /// </summary>
        private async Task GridVisible()
        {
            dgCompromisos.ItemsSource = null;
            CargarCompromisos();

            dgCompromisos.IsVisible = true;
            stackCopromiso.IsVisible = false;
            stackRec.IsVisible = false;
            pickerProcesos.IsVisible = false;
            pickerEvaluaciones.IsVisible = false;
            StackSwRec.IsVisible = false;
            stackbotones.IsVisible = false;
            areaReport.IsVisible = true;
        }

        /// <summary>
        /// The loads and form changes below run synchronously except GetTipoRecursos, so the
        /// spinner is hidden again before the resource types arrive.
        /// </summary>
        private void Click_Agregar(object sender, EventArgs e)
        {
            //Spinner visible
            ActivitiSpinner.IsVisible = true;
            buttonsEnabled(false);

            //Método para cargar tipos de recursos
            GetTipoRecursos();
            //Método para limpiar campos del formulario
            LimpiarFormulario();
            //Método para mostrar campos del formulario
            FormularioVisible();
            // Método para bloquear campos del formulario
            FormularioSoloLectura(true);

            areaReport.IsVisible = false;

            ActivitiSpinner.IsVisible = false;
            buttonsEnabled(true);

        }

        /// <summary>
        /// Shows the form with its process pickers. The resource fields stay hidden until the
        /// switch is turned on, and Cancel is always hidden here.
        /// </summary>
        private void FormularioVisible()
        {
            dgCompromisos.IsVisible = false;
            stackCopromiso.IsVisible = true;
            stackbotones.IsVisible = true;
            btnCancelar.IsVisible = false;
            areaReport.IsVisible = false;

            stackProceso.IsVisible = true;
            pickerProcesos.IsVisible = true;
            pickerEvaluaciones.IsVisible = true;

            stackRec.IsVisible = false;
            StackSwRec.IsVisible = true;




        }

        /// <summary>
        /// True makes the form editable and shows the Finalizar and Involucrados buttons, while
        /// false locks the fields for viewing a commitment. Despite the method's name, the
        /// parameter means "enabled".
        /// </summary>
        private void FormularioSoloLectura(Boolean isEnabled)
        {
            pickerTipoRec.IsEnabled = isEnabled;
            PickerVenc.IsEnabled = isEnabled;
            inputCant.IsEnabled = isEnabled;
            StackSwRec.IsEnabled = isEnabled;
            btnInvolucrados.IsVisible = isEnabled;
            btnFinalizar.IsVisible = isEnabled;
            inputOtro.IsEnabled = isEnabled;
            lblDescripcion.IsVisible = isEnabled;
            inputDesc.IsEnabled = isEnabled;

        }

        /// <summary>
        /// Used to block repeated taps and grid selection while an asynchronous operation runs.
        /// </summary>
        private void buttonsEnabled(bool enable)
        {
            btnFinalizar.IsEnabled = enable;
            btnInvolucrados.IsEnabled = enable;
            dgCompromisos.IsEnabled = enable;
            btn_Agregar.IsEnabled = enable;
        }

        /// <summary>
        /// Fetches the commitment's evaluation to show its process and evaluation names, then
        /// fetches the commitment's resource. It finally shows the form read-only with the process
        /// pickers hidden and the resource fields visible.
        /// </summary>
        private async void Click_item(object sender, SelectedItemChangedEventArgs e)
        {
            //Valido que el item seleccionado NO sea null: al recargar la lista la selección se limpia.
            if (e.SelectedItem == null) return;
            //Spinner visible
            ActivitiSpinner.IsVisible = true;
            buttonsEnabled(false);

            try
            {
                // This local shadows the field comp, so viewing a commitment leaves the instance
                // used by Click_Finalizar untouched.
                Negocio.Compromiso comp = (Negocio.Compromiso)e.SelectedItem;


                Negocio.Evaluacion evalComp = new Negocio.Evaluacion();
                evalComp.idEvaluacion = comp.evaluacionPersona.id.idEvaluacionPersona;

                evalComp = await ser.EvaluacionById(ser.Serializar(evalComp));

                input_periodo.Text = evalComp.proceso.nombre;
                inputcategoria.Text = evalComp.nombre;
                inputDesc.Text = comp.descripcion;
                // The cast throws when fechaVencimiento is null, and the catch then shows the
                // loading error.
                PickerVenc.Date = (DateTime)comp.fechaVencimiento;


                var rc = await ser.getRecursosCompromisoByCompromisoId(ser.Serializar(comp));
                if (rc == null)
                {

                    pickerTipoRec.SelectedIndex = 0;
                    inputCant.Text = "";
                }
                else
                {
                    // Shows the resource type name through the picker title without changing the
                    // picker's selected index.
                    pickerTipoRec.Title = rc.tipoRecurso.nombre;
                    inputCant.Text = rc.cantidad.ToString();
                }

                FormularioVisible();

                //Solo lectura.
                FormularioSoloLectura(false);

                stackProceso.IsVisible = false;
                stackRec.IsVisible = true;
            }
            catch (Exception)
            {
                await PopupNavigation.PushAsync(new MensajeUsuario("Error al cargar el compromiso"));
            }
            ActivitiSpinner.IsVisible = false;
            buttonsEnabled(true);
        }

        /// <summary>
        /// If an evaluation was already chosen, the previous evaluation data is cleared first. Rows
        /// for the process and user are then fetched and deduplicated, and each remaining row costs
        /// one EvaluacionById request.
        /// </summary>
        private async void Click_Proceso(object sender, EventArgs e)
        {
            //Spinner visible
            ActivitiSpinner.IsVisible = true;
            buttonsEnabled(false);

            try
            {
                //Valido que el item seleccionado NO sea null, provocaba errores al eliminar evaluaciones.
                if (pickerProcesos.SelectedItem != null)
                {
                    //Valido si selecciono un proceso distinto
                    if (pickerEvaluaciones.SelectedIndex > -1)
                    {
                        pickerEvaluaciones.ItemsSource = null;
                        pickerEvaluaciones.SelectedIndex = -1;
                        inputcategoria.Text = "";
                        lstEvalPerEval = new List<EvaluacionPersonaEvaluado>();
                        lstEval = new List<Negocio.Evaluacion>();
                    }

                    procesoSeleccionado = (Proceso)pickerProcesos.SelectedItem;

                    //Obtengo evaluaciones del proceso seleccionado evaluado
                    string jsonIdProcesoRutPersona = String.Format("{{ \"idProceso\": \"{0}\" , \"rut\" : \"{1}\" }}", procesoSeleccionado.idProceso, Login.user.rut);
                    lstEvalPerEval = await ser.getEvaluacionesProcesoEvaluado(jsonIdProcesoRutPersona);
                    // Keeps the first row for each evaluation id. For example, rows with ids 7, 7
                    // and 9 become two rows, which yields two picker entries.
                    lstEvalPerEval = lstEvalPerEval.GroupBy(u => u.id.idEvaluacionPersonaEvaluados).Select(grd => grd.First()).ToList();
                    lstEval = new List<Negocio.Evaluacion>();
                    foreach (var item in lstEvalPerEval)
                    {
                        Negocio.Evaluacion evalTMP = new Negocio.Evaluacion();
                        evalTMP.idEvaluacion = item.id.idEvaluacionPersonaEvaluados;
                        evalTMP = await ser.EvaluacionById(ser.Serializar(evalTMP));
                        lstEval.Add(evalTMP);

                    }

                    input_periodo.Text = procesoSeleccionado.nombre;
                    pickerEvaluaciones.ItemsSource = lstEval;

                }
                else
                {
                    // Reached when the selection becomes null, for example after the item source
                    // is reset, and it leaves the picker with no selection.
                    pickerProcesos.SelectedIndex = -1;
                }

            }
            catch (Exception)
            {
                await PopupNavigation.PushAsync(new MensajeUsuario("Ocurrio un error al cargar evaluaciones del proceso!"));
            }
            ActivitiSpinner.IsVisible = false;
            buttonsEnabled(true);
        }

        /// <summary>
        /// Stores the chosen evaluation for Click_Finalizar and shows its name in the category
        /// field.
        /// </summary>
        private async void Click_Evaluacion(object sender, EventArgs e)
        {
            try
            {
                if (pickerEvaluaciones.SelectedItem != null)
                {
                    evaluacionSelecionada = (Negocio.Evaluacion)pickerEvaluaciones.SelectedItem;
                    inputcategoria.Text = evaluacionSelecionada.nombre;
                }
                else
                {
                    pickerEvaluaciones.SelectedIndex = -1;
                }
            }
            catch (Exception)
            {
                await PopupNavigation.PushAsync(new MensajeUsuario("Ocurrio un error al cargar evaluaciones del proceso!"));
            }
        }
    }
}

/*
 * Drives a Xamarin.Forms page where the logged-in user answers evaluations. It loads the company's
 * processes, lists the evaluations of a chosen process, builds an answer form from the server's
 * items and questions, and posts the answers. Control goes from CargarProcesos filling
 * pickerProcesos, to Click_Proceso storing jsonIdProcesoRutPersona and filling grid through
 * CargarEvaluaciones, to Click_item building stackEvaluacion. From there ClickSig or click_Volver
 * tears the form down and returns to the list through VisibleEvaluacion. Answer controls are
 * gathered in lstEditor and lstPickers while the form is built, and ClickSig reads them back,
 * taking each question id from the control's ClassId.
 */
using ALRIREL.Negocio;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ALRIREL.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Evaluacion : ContentPage
    {

        /// <summary>
        /// Set by Click_Proceso from pickerProcesos; its idProceso goes into
        /// jsonIdProcesoRutPersona.
        /// </summary>
        ALRIREL.Negocio.Proceso procesoSeleccionado;
        Negocio.Service ser = new Negocio.Service();
        /// <summary>
        /// Request body holding the selected process id and the user's rut. It is built in
        /// Click_Proceso and reused by VisibleEvaluacion and ClickSig to reload the evaluation
        /// list, so it stays null until a process has been chosen.
        /// </summary>
        string jsonIdProcesoRutPersona;
        /// <summary>
        /// Built once when the page is created, so Login.user and Login.emp must already be set.
        /// With rut 123 and company 4 it reads { "rut": "123" , "idEmpresa" : "4" }.
        /// </summary>
        string jsonRutIdEmpresa = string.Format(@"{{ ""rut"": ""{0}"" , ""idEmpresa"" : ""{1}"" }}", Login.user.rut, Login.emp.id);
        /// <summary>
        /// Editors for open-text questions (type 2) of the form on screen. Click_item fills it,
        /// ClickSig reads it and VisibleEvaluacion clears it.
        /// </summary>
        List<Editor> lstEditor = new List<Editor>();
        /// <summary>
        /// Pickers for score (type 1) and yes/no (type 3) questions, with the same fill, read and
        /// clear cycle as lstEditor.
        /// </summary>
        List<Picker> lstPickers = new List<Picker>();
        List<Negocio.Evaluacion> lstEval = new List<Negocio.Evaluacion>();
        /// <summary>
        /// Evaluation whose form is on screen; ClickSig copies its id and its
        /// evaluacionPersonaEvaluado ruts into every answer.
        /// </summary>
        ALRIREL.Negocio.Evaluacion Eval = new Negocio.Evaluacion();
        /// <summary>
        /// One container reused for every form. Click_item fills and inserts it, and ClickSig or
        /// click_Volver empty and detach it.
        /// </summary>
        StackLayout stackEvaluacion = new StackLayout();
        List<ALRIREL.Negocio.Proceso> lstProcesos = new List<ALRIREL.Negocio.Proceso>();
        ALRIREL.Negocio.EvaluacionPersonaEvaluado epe = new ALRIREL.Negocio.EvaluacionPersonaEvaluado();
        /// <summary>
        /// Title label that Click_item adds to stackProceso and that is removed again when leaving
        /// the form.
        /// </summary>
        Label tituloEvaluacion;
        /// <summary>
        /// Set when the form holds at least one type-1 question, which shows stackValoraciones;
        /// VisibleEvaluacion resets it.
        /// </summary>
        bool hayPreguntasPuntaje = false;

        public Evaluacion()
        {
            InitializeComponent();
            // The returned task is not awaited, so the constructor finishes before the processes
            // arrive; the spinner and disabled controls cover the wait.
            CargarProcesos();
        }

        /// <summary>
        /// Fills pickerProcesos with the company's processes, keeping only those that have at least
        /// one evaluation open right now. For each process it fetches the user's assignments, loads
        /// each evaluation by id and keeps it if the current time lies inside its start and end
        /// dates. A process with none kept is dropped. Any exception hides the spinner, re-enables
        /// the controls and shows an error popup.
        /// </summary>
        private async Task CargarProcesos()
        {
            var lstProcesoEliminar = new List<Proceso>();
            MostrarSpinner(true);
            EnableButtons(false);

            try
            {
                List<ALRIREL.Negocio.Proceso> lstProces = await ser.getProcesosByEmpresa(jsonRutIdEmpresa);
                // With no processes at all, the main stack is hidden and the no-evaluations label
                // is shown instead; the loops below then do nothing.
                if (lstProces.Count == 0)
                {
                    StackPrincipal.IsVisible = false;
                    lblNoEvalua.IsVisible = true;
                }
                foreach (var item in lstProces)
                {
                    // Same shape as jsonIdProcesoRutPersona, built for each process in turn.
                    string jsonProceso = string.Format(@"{{ ""idProceso"": ""{0}"" , ""rut"" : ""{1}"" }}", item.idProceso, Login.user.rut);
                    List<ALRIREL.Negocio.EvaluacionPersonaEvaluado> evalsPerEval = await ser.getEvaluacionesProceso(jsonProceso);
                    List<ALRIREL.Negocio.Evaluacion> lstEvalsTmp = new List<Negocio.Evaluacion>();
                    foreach (var eval in evalsPerEval)
                    {
                        var evalTMP = new ALRIREL.Negocio.Evaluacion();
                        evalTMP.idEvaluacion = eval.id.idEvaluacionPersonaEvaluados;
                        // The server reply replaces evalTMP, so only the id set on the line above
                        // is sent.
                        evalTMP = await ser.EvaluacionById(ser.Serializar(evalTMP));
                        // Both bounds are inclusive, so an evaluation whose fechaTermino equals
                        // the current instant still counts as open.
                        if (evalTMP.fechaInicio <= DateTime.Now && evalTMP.fechaTermino >= DateTime.Now)
                        {
                            evalTMP.personaEvaluada = await ser.getPersonaByRut(string.Format(@"{{ ""rut"": ""{0}""}}", eval.id.rutEvaluadoEvaluacion));
                            // Joins the first names and both surnames with spaces into nombres;
                            // for example "Ana", "Rojas" and "Soto" become "Ana Rojas Soto".
                            evalTMP.personaEvaluada.nombres = evalTMP.personaEvaluada.nombres + " " + evalTMP.personaEvaluada.apPaterno + " " + evalTMP.personaEvaluada.apMaterno;
                            lstEvalsTmp.Add(evalTMP);
                        }
                    }
                    // Only the count matters here; CargarEvaluaciones loads the evaluations again
                    // once a process is picked.
                    if (lstEvalsTmp.Count <= 0)
                    {
                        lstProcesoEliminar.Add(item);
                    }
                }
                // Removal happens after the main loop because lstProces is enumerated there and
                // cannot be changed while iterating.
                foreach (var item in lstProcesoEliminar)
                {
                    var find = lstProcesoEliminar.Find(x => x.idProceso == item.idProceso);
                    if (find != null)
                    {
                        lstProces.Remove(find);
                    }
                }
                MostrarSpinner(false);
                EnableButtons(true);
                // The processes are bound only on success; after an exception the picker keeps
                // whatever list it had.
                pickerProcesos.ItemsSource = lstProces;
            }
            catch (Exception)
            {
                MostrarSpinner(false);
                EnableButtons(true);
                await PopupNavigation.PushAsync(new Popups.MensajeUsuario("Ocurrio un error al cargar procesos"), true);
            }
        }

        /// <summary>
        /// Shows and runs the activity indicator together, or hides and stops it together.
        /// </summary>
        private void MostrarSpinner(bool v)
        {
            ActivitiSpinner.IsVisible = v;
            ActivitiSpinner.IsRunning = v;
        }

        /// <summary>
        /// Toggles both buttons, the evaluation list and the process picker together, so no second
        /// action can start during a server call.
        /// </summary>
        private void EnableButtons(bool enabled)
        {
            btnSig.IsEnabled = enabled;
            btnVolver.IsEnabled = enabled;
            grid.IsEnabled = enabled;
            pickerProcesos.IsEnabled = enabled;
        }

        /// <summary>
        /// Builds the answer form for the evaluation tapped in grid. It loads the evaluation's
        /// items and adds a heading label for each item. For each item it then fetches the
        /// questions and adds a row whose control depends on tipoPregunta: 1 is a score picker from
        /// 1 to 5, 2 is a multi-line editor and 3 is a yes/no picker. Each answer control goes into
        /// lstEditor or lstPickers, tagged through ClassId with the question id so ClickSig can
        /// match answers to questions.
        /// </summary>
        async void Click_item(object sender, SelectedItemChangedEventArgs e)
        {
            MostrarSpinner(true);

            pickerProcesos.IsVisible = false;
            // The selected item is one of the objects CargarEvaluaciones put in grid, so it
            // already carries personaEvaluada and evaluacionPersonaEvaluado.
            Eval = (ALRIREL.Negocio.Evaluacion)e.SelectedItem;
            grid.IsVisible = false;

            string jsonEval = ser.Serializar(Eval);
            List<Negocio.ItemPregunta> ItemsPregunta = await ser.getItemPreguntasByIdEvaluacion(jsonEval);

            // Score options. ClickSig stores SelectedIndex + 1, so choosing "3" (index 2) sends
            // "3".
            List<string> pikerValues = new List<string>
            {
                "1",
                "2",
                "3",
                "4",
                "5"
            };

            // Yes/no options. Under the same SelectedIndex + 1 rule, "Si " is sent as "1" and "No"
            // as "2".
            List<string> pikerValuesCerrada = new List<string>
            {
                "Si ",
                "No"
            };

            tituloEvaluacion = new Label()
            {
                ClassId = Eval.idEvaluacion.ToString(),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 15,
                TextColor = Color.Black,
                FontFamily = (string)Application.Current.Resources["CintaRegular"],
                Margin = 10
            };
            // Type 1 titles the form with the evaluated person's full name, built in
            // CargarEvaluaciones; any other type uses the evaluation's name.
            switch (Eval.tipoEvaluacion.idTipoEvaluacion)
            {
                case 1:
                    {
                        tituloEvaluacion.Text = "Estas evaluando a " + Eval.personaEvaluada.nombres;
                        break;
                    }
                default:
                    {
                        tituloEvaluacion.Text = Eval.nombre;
                        break;
                    }
            }

            stackProceso.Children.Add(tituloEvaluacion);

            foreach (Negocio.ItemPregunta itemsPreg in ItemsPregunta)
            {
                var ItemPreguntas = new StackLayout
                {
                    Children =
                    {
                        new Label
                        {   ClassId = itemsPreg.nombre,
                            Text = itemsPreg.nombre,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center,
                            FontSize = 20,
                            TextColor = Color.Black,
                            IsVisible = true,
                        }
                    }
                };

                stackEvaluacion.Children.Add(ItemPreguntas);

                var evalItem = new ALRIREL.Negocio.IdEvaluacionItemPregunta();
                evalItem.idEvaluacion = Eval.idEvaluacion;
                evalItem.idItemPregunta = itemsPreg.idItemPregunta;

                // Questions are requested for each item using the evaluation id and the item id
                // together, so there is one server call per item.
                var lstPregItem = await ser.getPreguntasbyItem(ser.Serializar(evalItem));

                foreach (var item in lstPregItem)
                {
                    switch (item.tipoPregunta.idTipoPregunta)
                    {
                        case 1:
                            {
                                // Only this question type turns on the stackValoraciones panel.
                                hayPreguntasPuntaje = true;

                                // ClassId "respuesta " has ten characters before the id.
                                // ClickSig's Substring(9) therefore leaves a leading space, for
                                // example " 12", which Convert.ToInt32 accepts.
                                Picker pickerRespuestaCuantitativa = new Picker
                                {
                                    ClassId = "respuesta " + item.idPregunta.ToString(),
                                    ItemsSource = pikerValues,
                                    Title = "Puntaje",
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    IsVisible = true
                                };

                                lstPickers.Add(pickerRespuestaCuantitativa);

                                var PreguntasItem = new StackLayout
                                {
                                    Children =
                                    {
                                        new  Label
                                        {
                                            // The question label keeps the bare id as its ClassId;
                                            // only the answer control carries the "respuesta"
                                            // prefix that ClickSig parses.
                                            ClassId = item.idPregunta.ToString(),
                                            Text = item.texto,
                                            HorizontalOptions = LayoutOptions.FillAndExpand,
                                            VerticalOptions = LayoutOptions.Center,
                                            FontFamily = (string)Application.Current.Resources["CintaRegular"],
                                            IsVisible = true
                                        }, pickerRespuestaCuantitativa
                                    },
                                    BackgroundColor = Color.FromHex("#f4f6f9"),
                                    Orientation = StackOrientation.Horizontal,
                                    Padding = new Thickness(20),
                                    IsVisible = true
                                };

                                stackEvaluacion.Children.Add(PreguntasItem);

                                break;
                            }
                        case 2:
                            {
                                // Here ClassId is "respuesta" followed directly by the id, so
                                // Substring(9) yields exactly the id; for example "respuesta12"
                                // gives "12".
                                Editor edit = new Editor
                                {
                                    ClassId = "respuesta" + item.idPregunta.ToString(),
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    FontFamily = (string)Application.Current.Resources["CintaRegular"],
                                    HeightRequest = 100,
                                    IsVisible = true,
                                };

                                lstEditor.Add(edit);

                                var preguntaItem2 = new StackLayout
                                {
                                    Children =
                                    {
                                        new  Label
                                        {
                                            ClassId = item.idPregunta.ToString(),
                                            Text = item.texto,
                                            HorizontalOptions = LayoutOptions.FillAndExpand,
                                            FontFamily = (string)Application.Current.Resources["CintaRegular"],
                                            IsVisible = true
                                        }, edit
                                    },
                                    BackgroundColor = Color.FromHex("#f4f6f9"),
                                    Orientation = StackOrientation.Vertical,
                                    Padding = new Thickness(20),
                                    IsVisible = true
                                };

                                stackEvaluacion.Children.Add(preguntaItem2);

                                break;
                            }
                        case 3:
                            {
                                // Stored with the score pickers, so ClickSig handles both kinds
                                // the same way and sends 1 or 2 for this question.
                                Picker pickerRespuestaCerrada = new Picker
                                {
                                    ClassId = "respuesta" + item.idPregunta.ToString(),
                                    ItemsSource = pikerValuesCerrada,
                                    Title = "Puntaje",
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    IsVisible = true
                                };

                                lstPickers.Add(pickerRespuestaCerrada);
                                var preguntaItem3 = new StackLayout
                                {
                                    Children =
                                    {
                                        new  Label
                                        {
                                            ClassId = item.idPregunta.ToString(),
                                            Text = item.texto,
                                            VerticalOptions = LayoutOptions.Center,
                                            HorizontalOptions = LayoutOptions.FillAndExpand,
                                            FontFamily = (string)Application.Current.Resources["CintaRegular"],
                                            IsVisible = true
                                        }, pickerRespuestaCerrada
                                    },
                                    BackgroundColor = Color.FromHex("#f4f6f9"),
                                    Orientation = StackOrientation.Horizontal,
                                    Padding = new Thickness(20),
                                    IsVisible = true
                                };
                                stackEvaluacion.Children.Add(preguntaItem3);
                                break;
                            }
                    }
                }
            }

            // Index 2 puts the form at a fixed position among StackPrincipal's children, so
            // StackPrincipal must already hold at least two children.
            StackPrincipal.Children.Insert(2, stackEvaluacion);
            stackEvaluacion.IsVisible = true;
            StackBotones.IsVisible = true;

            if (hayPreguntasPuntaje)
            {
                stackValoraciones.IsVisible = true;
            }
            else
            {
                stackValoraciones.IsVisible = false;
            }

            MostrarSpinner(false);
        }

        /// <summary>
        /// Collects every answer of the open form and posts them in one list. Editor text is sent
        /// as typed; a picker answer is SelectedIndex + 1, so an unselected picker (index -1) gives
        /// "0". A blank editor, an unselected picker or a non-zero reply from insertRespuestasList
        /// throws. The single catch then shows the reminder that every question must be answered
        /// and leaves the form in place.
        /// </summary>
        async void ClickSig(object sender, EventArgs e)
        {
            MostrarSpinner(true);
            EnableButtons(false);

            var lstRespuestas = new ALRIREL.Negocio.RespuestaCollection();
            try
            {
                foreach (Editor item in lstEditor)
                {
                    var rsp = new ALRIREL.Negocio.Respuesta();
                    rsp.valor = item.Text;

                    // A blank or whitespace-only answer fails this check and stops the whole send.
                    if (rsp.valor.Trim() != null && rsp.valor.Trim() != string.Empty)
                    {
                        // Substring(9) drops the "respuesta" prefix from ClassId to recover the
                        // question id.
                        rsp.pregunta.idPregunta = Convert.ToInt32(item.ClassId.Substring(9));
                        // Every answer carries the evaluation id and both ruts from
                        // Eval.evaluacionPersonaEvaluado, which CargarEvaluaciones attached.
                        rsp.evaluacionPersonaEvaluado.id.idEvaluacionPersonaEvaluados = this.Eval.idEvaluacion;
                        rsp.evaluacionPersonaEvaluado.id.rutEvaluadoEvaluacion = this.Eval.evaluacionPersonaEvaluado.id.rutEvaluadoEvaluacion;
                        rsp.evaluacionPersonaEvaluado.id.rutEvaluadorEvaluacion = this.Eval.evaluacionPersonaEvaluado.id.rutEvaluadorEvaluacion;

                        rsp.pregunta.evaluacion.idEvaluacion = this.Eval.idEvaluacion;
                        lstRespuestas.Add(rsp);
                    }
                    else
                    {
                        // Throwing stops at the first blank answer, so nothing is sent.
                        throw new Exception();
                    }
                }

                foreach (Picker pickers in lstPickers)
                {
                    var rsPicker = new ALRIREL.Negocio.Respuesta();
                    // With no selection SelectedIndex is -1, so valor becomes "0".
                    rsPicker.valor = (pickers.SelectedIndex + 1).ToString();

                    if (rsPicker.valor != "0")
                    {
                        rsPicker.pregunta.idPregunta = Convert.ToInt32(pickers.ClassId.Substring(9));
                        rsPicker.evaluacionPersonaEvaluado.id.idEvaluacionPersonaEvaluados = this.Eval.idEvaluacion;
                        rsPicker.evaluacionPersonaEvaluado.id.rutEvaluadoEvaluacion = this.Eval.evaluacionPersonaEvaluado.id.rutEvaluadoEvaluacion;
                        rsPicker.evaluacionPersonaEvaluado.id.rutEvaluadorEvaluacion = this.Eval.evaluacionPersonaEvaluado.id.rutEvaluadorEvaluacion;
                        rsPicker.pregunta.evaluacion.idEvaluacion = this.Eval.idEvaluacion;

                        lstRespuestas.Add(rsPicker);
                    }
                    else
                    {
                        throw new Exception();
                    }
                }

                // All answers go out in one request after both loops, so a single missing answer
                // means none are stored.
                string jsonREspuestas = lstRespuestas.Serializar();

                var respuestaInsert = await ser.insertRespuestasList(jsonREspuestas);

                // A reply of 0 is taken as success: the form is cleared, the list is reloaded and
                // a confirmation is shown.
                if (respuestaInsert == 0)
                {
                    // ToList takes a copy, so children can be removed while iterating.
                    foreach (var item in stackEvaluacion.Children.ToList())
                    {
                        stackEvaluacion.Children.Remove(item);
                    }
                    StackPrincipal.Children.Remove(stackEvaluacion);

                    // VisibleEvaluacion reloads the same list again right after this.
                    grid.ItemsSource = await CargarEvaluaciones(jsonIdProcesoRutPersona);

                    stackProceso.Children.Remove(tituloEvaluacion);

                    VisibleEvaluacion();
                    await PopupNavigation.PushAsync(new Popups.MensajeUsuario("Evaluación enviada correctamente!"), true);
                }
                else
                {
                    throw new Exception();
                }
            }
            catch (Exception)
            {
                await PopupNavigation.PushAsync(new Popups.MensajeUsuario("Recuerda que todas las respuestas deben ser respondidas!"), true);
            }

            // Reached on both the success path and the error path, so the spinner is hidden and
            // the controls come back either way.
            MostrarSpinner(false);
            EnableButtons(true);
        }

        /// <summary>
        /// Discards the open form without sending. It empties and detaches stackEvaluacion, removes
        /// the title, reloads the processes and then returns to the list view.
        /// </summary>
        async void click_Volver(object sender, EventArgs e)
        {
            MostrarSpinner(true);
            EnableButtons(false);

            foreach (var item in stackEvaluacion.Children.ToList())
            {
                stackEvaluacion.Children.Remove(item);
            }
            stackProceso.Children.Remove(tituloEvaluacion);
            StackPrincipal.Children.Remove(stackEvaluacion);

            // The processes are reloaded so the picker reflects the current date filter before the
            // list is shown again.
            await CargarProcesos();
            VisibleEvaluacion();

            MostrarSpinner(false);
            EnableButtons(true);
        }

        /// <summary>
        /// Returns the page to list mode. It hides the form and buttons, clears the answer-control
        /// lists and the score flag so the next form starts empty, and reloads grid from
        /// jsonIdProcesoRutPersona. Because the method is async void, callers carry on before the
        /// reload finishes.
        /// </summary>
        async void VisibleEvaluacion()
        {
            stackEvaluacion.IsVisible = false;
            StackBotones.IsVisible = false;

            hayPreguntasPuntaje = false;
            lstEditor.Clear();
            lstPickers.Clear();
            stackValoraciones.IsVisible = false;

            grid.IsVisible = true;
            pickerProcesos.IsVisible = true;
            try
            {
                grid.ItemsSource = await CargarEvaluaciones(this.jsonIdProcesoRutPersona);
            }
            catch (Exception)
            {
                // A failed reload leaves grid with its previous items and only shows this popup.
                await PopupNavigation.PushAsync(new Popups.MensajeUsuario("Ocurrio un error al cargar evaluaciones del proceso!"), true);
            }

        }

        /// <summary>
        /// Returns the evaluations of one process that are open now. Each has personaEvaluada
        /// filled with the full name and evaluacionPersonaEvaluado set to its assignment. It also
        /// replaces the lstEval field with the new list. Exceptions from the service calls are left
        /// to the caller.
        /// </summary>
        async Task<List<Negocio.Evaluacion>> CargarEvaluaciones(string json)
        {
            List<ALRIREL.Negocio.EvaluacionPersonaEvaluado> lstEvalPerEval = await ser.getEvaluacionesProceso(json);

            lstEval = new List<Negocio.Evaluacion>();
            foreach (ALRIREL.Negocio.EvaluacionPersonaEvaluado item in lstEvalPerEval)
            {
                var evalTMP = new ALRIREL.Negocio.Evaluacion();
                evalTMP.idEvaluacion = item.id.idEvaluacionPersonaEvaluados;
                evalTMP = await ser.EvaluacionById(ser.Serializar(evalTMP));
                if (evalTMP.fechaInicio <= DateTime.Now && evalTMP.fechaTermino >= DateTime.Now)
                {
                    evalTMP.personaEvaluada = await ser.getPersonaByRut(string.Format(@"{{ ""rut"": ""{0}""}}", item.id.rutEvaluadoEvaluacion));
                    evalTMP.personaEvaluada.nombres = evalTMP.personaEvaluada.nombres + " " + evalTMP.personaEvaluada.apPaterno + " " + evalTMP.personaEvaluada.apMaterno;
                    // Keeping the assignment is what gives ClickSig the evaluated and evaluator
                    // ruts.
                    evalTMP.evaluacionPersonaEvaluado = item;
                    lstEval.Add(evalTMP);
                }
            }
            return lstEval;
        }

        /// <summary>
        /// Runs when a process is chosen: builds jsonIdProcesoRutPersona and shows that process's
        /// open evaluations in grid. With no selection only lstEval is reset, and grid keeps its
        /// previous contents.
        /// </summary>
        async void Click_Proceso(object sender, EventArgs e)
        {
            MostrarSpinner(true);
            EnableButtons(false);

            try
            {
                this.procesoSeleccionado = (ALRIREL.Negocio.Proceso)this.pickerProcesos.SelectedItem;
                if (this.procesoSeleccionado != null)
                {
                    jsonIdProcesoRutPersona = string.Format(@"{{ ""idProceso"": ""{0}"" , ""rut"" : ""{1}"" }}", this.procesoSeleccionado.idProceso, Login.user.rut);
                    grid.ItemsSource = await CargarEvaluaciones(jsonIdProcesoRutPersona);
                    grid.IsVisible = true;
                }
                else
                {
                    this.lstEval = new List<Negocio.Evaluacion>();
                }
            }
            catch (Exception)
            {
                await PopupNavigation.PushAsync(new Popups.MensajeUsuario("Ocurrio un error al cargar evaluaciones del proceso!"), true);
            }

            MostrarSpinner(false);
            EnableButtons(true);
        }
    }
}

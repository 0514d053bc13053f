/*
 * Runs the objectives screen for the logged-in user and company. It loads that user's objectives
 * into a list and lets the user open one to see its goals in read-only form. From there the user
 * can accept, reject or object to it, or record achieved amounts. Users whose profile is not
 * Trabajador can also create an objective with goal rows and involved people. Handlers share the
 * selected objective `ob`, the parallel goal-row lists and the static involved-people list. Every
 * server call is bracketed by MostrarSpinner and buttonsHabilitar, so the UI stays locked while a
 * request runs.
 */
namespace ALRIREL.Vista
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Negocio;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using static ALRIREL.Vista.Login;
    using Rg.Plugins.Popup.Services;
    using ALRIREL.Vista.Popups;


    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Objetivo : ContentPage
    {
        /// <summary>
        /// Client for every server request on this page; each request takes a JSON string built
        /// with ser.Serializar or by hand.
        /// </summary>
        Service ser = new Service();
        string errorValidacion = string.Empty;
        /// <summary>
        /// Objective currently shown or being created. Click_item replaces it with the tapped row,
        /// and Click_Finalizar fills and sends it.
        /// </summary>
        Negocio.Objetivo ob = new Negocio.Objetivo();
        /// <summary>
        /// Units of measure offered by every goal picker built in code. It stays the initial empty
        /// list until Click_Agregar loads it from the server.
        /// </summary>
        List<UnidadMedida> lstUM = new List<UnidadMedida>();
        /// <summary>
        /// Goal-quantity entries. Click_Finalizar pairs this list with lstPickers by index, so both
        /// lists must keep the same order and length.
        /// </summary>
        List<Entry> lstEntry = new List<Entry>();
        List<Picker> lstPickers = new List<Picker>();
        /// <summary>
        /// Achieved-amount entries and their pickers for an accepted objective. ClickEnviarDetalle
        /// links each pair through a shared ClassId holding the goal id.
        /// </summary>
        List<Entry> lstEntryDetalleRealizado = new List<Entry>();
        List<Picker> lstPickersDetalleRealizado = new List<Picker>();
        /// <summary>
        /// Goals sent to the server by Click_Finalizar. It holds one goal per involved person per
        /// goal row.
        /// </summary>
        MetaCollection lstMetas = new MetaCollection();
        StackLayout stackMetaTMP = new StackLayout();
        /// <summary>
        /// Counter for ClassIds of goal rows added in code. Pre-incremented, so the first added row
        /// gets "2".
        /// </summary>
        int idMetaAgregada = 1;
        Perfil perfilUser = new Perfil();
        /// <summary>
        /// Built once, when the page is constructed, from Login.user and Login.emp, so both must be
        /// set before the page is created. The doubled braces are format escapes that produce
        /// literal { and }.
        /// </summary>
        string jsonRutIdEmpresa = String.Format("{{ \"rut\": \"{0}\" , \"idEmpresa\" : \"{1}\" }}",
                                                  Login.user.rut, Login.emp.id);
        bool flagPerfil = false;
        /// <summary>
        /// Static and shared with the Involucrados popup. Click_Finalizar re-reads it from
        /// Popups.Involucrados.lstInvolucrados before use.
        /// </summary>
        public static List<Persona> lstInvolucrados = new List<Persona>();

        public Objetivo()
        {
            InitializeComponent();
            // The Task is not awaited, so the constructor returns before the list has loaded.
            CargarObjetivos();
        }

        private void MostrarSpinner(bool v)
        {
            ActivitiSpinner.IsVisible = v;
            ActivitiSpinner.IsRunning = v;
        }

        /// <summary>
        /// Clears and locks the list, then fetches the user's objectives and profile. It makes one
        /// more request per objective to attach the user's ObjetivoPersona. It also decides whether
        /// the add button is shown. On any exception it shows an error popup, and still binds
        /// whatever was loaded up to that point.
        /// </summary>
        public async Task CargarObjetivos()
        {
            grid.ItemsSource = null;
            MostrarSpinner(true);
            buttonsHabilitar(false);
            

            List<Negocio.Objetivo> lstObj = new List<Negocio.Objetivo>();
            try
            {
                lstObj = await ser.ObjetivosPersonaInvolucrada(jsonRutIdEmpresa);
                perfilUser = await ser.PerfilPersona(jsonRutIdEmpresa);

                // Trabajador profiles cannot create objectives. flagPerfil stores this choice so
                // MostrarGrillaObjetivos can restore the button after it returns to the list.
                if (perfilUser.idPerfil == (int)PerfilEnum.Trabajador)
                {
                    btn_Agregar.IsVisible = false;
                    flagPerfil = false;
                }else
                {
                    btn_Agregar.IsVisible = true;
                    flagPerfil = true;
                }
               
                
                // One request per objective. With five objectives, this loop makes five calls
                // after the two above.
                foreach (Negocio.Objetivo item in lstObj)
                {
                    ObjetivoPersona obPerTMP = new ObjetivoPersona();
                    obPerTMP.id.idObjetivoPersona = item.idObjetivo;
                    obPerTMP.id.rutInvolucradoObjetivo = Login.user.rut;
                    obPerTMP = await ser.ObjetivoPersonaByObjetivoPersona(ser.Serializar(obPerTMP));
                    item.objetivoPersona = obPerTMP;
                }
            }
            catch (Exception e)
            {
                await PopupNavigation.PushAsync(new MensajeUsuario("Error al buscar tus objetivos!"), true);
                MostrarSpinner(false);
                buttonsHabilitar(true);
            }
            MostrarSpinner(false);
            buttonsHabilitar(true);
            grid.ItemsSource = lstObj;
        }

        /// <summary>
        /// Shows the condition label and editor only while the switch is on.
        /// </summary>
        private void Click_switch(object sender, ToggledEventArgs e)
        {
            if (e.Value == false)
            {
                lblDescCondi.IsVisible = false;
                editDescCondi.IsVisible = false;
            }
            
            else
            {
                lblDescCondi.IsVisible = true;
                editDescCondi.IsVisible = true;
            }
                
            
        }
        /// <summary>
        /// Opens the tapped objective. It re-reads the user's ObjetivoPersona to get its current
        /// state, builds the read-only detail, and picks the form layout by state. State 1 gets the
        /// layout with accept, reject and objection buttons. Every other state gets the layout
        /// without objection or reject buttons.
        /// </summary>
        private async void Click_item(object sender, SelectedItemChangedEventArgs e)
        {
            // The event also fires with null when the selection is cleared, which must not open
            // anything.
            if (e.SelectedItem == null) return;
            MostrarSpinner(true);
            buttonsHabilitar(false);
            ob = (Negocio.Objetivo)e.SelectedItem;
            ObjetivoPersona obPer = new ObjetivoPersona();
            obPer.id.idObjetivoPersona = ob.idObjetivo;
            obPer.id.rutInvolucradoObjetivo = Login.user.rut;

            obPer = await ser.obtenerObjetivoPersona(ser.Serializar(obPer));

            if (obPer.estadoObjetivo.idEstadoObjetivo == 1)
            {
                await DetallObjetivoSoloLectura(obPer.estadoObjetivo.idEstadoObjetivo);
                MostrarFormulario();
            }
            else
            if (obPer.estadoObjetivo.idEstadoObjetivo == 2)
            {
                await DetallObjetivoSoloLectura(obPer.estadoObjetivo.idEstadoObjetivo);
                MostrarFormularioEstadoNoPendiente();
            }
            else
            {
                await DetallObjetivoSoloLectura(obPer.estadoObjetivo.idEstadoObjetivo);
                MostrarFormularioEstadoNoPendiente();
            }
            MostrarSpinner(false);
            buttonsHabilitar(true);
        }

        /// <summary>
        /// Rebuilds the detail form for `ob`. Rows built in code are removed from stackMetas, and
        /// one disabled quantity/unit row is added per goal. Every field is locked. For state 2 it
        /// adds an achieved-amount section. That section is editable, with a send button, only
        /// while the end date is still in the future.
        /// </summary>
        private async Task DetallObjetivoSoloLectura(int idEstadoObjetivo)
        {
            Color Verde = Color.FromHex("#13ce67");
            MostrarSpinner(true);
            buttonsHabilitar(false);

            // ToList takes a snapshot, so children can be removed while looping. Only a child
            // whose ClassId is "stackMetas" is kept.
            foreach (var item in stackMetas.Children.ToList())
            {
                if (item.ClassId != "stackMetas")
                {
                    stackMetas.Children.Remove(item);
                }
            }


            ObjetivoPersona objPersona = new ObjetivoPersona();
            objPersona.id.idObjetivoPersona = ob.idObjetivo;
            objPersona.id.rutInvolucradoObjetivo = Login.user.rut;

            // This local list hides the lstMetas field inside this method, so the field used by
            // Click_Finalizar is not touched here.
            List<Meta> lstMetas = await GetMetas(ser.Serializar(objPersona));

            pikerObje.Title = ob.tipoObjetivo.nombre;
            input_nameObjetivo.Text = ob.nombre;
            // A null end date shows as DateTime.MinValue in the picker.
            dpFechaObje.Date = ob.fechaTermino ?? DateTime.MinValue;

            if (lstMetas != null)
            {
                foreach (Meta item in lstMetas)
                {
                    StackLayout stackmetaTMP = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,

                    };

                    Entry metaEntry = new Entry
                    {
                        ClassId = "Meta_" + item.unidadMedida.idUnidadMedida,
                        HorizontalOptions = LayoutOptions.Fill,
                        FontFamily = (string)Application.Current.Resources["CintaRegular"],
                        Text = item.cantidadObjetivo.ToString(),
                        IsEnabled = false,
                        WidthRequest = 100
                    };
                    stackmetaTMP.Children.Add(metaEntry);
                    // The read-only rows are also appended to lstEntry and lstPickers. They stay
                    // there until MostrarGrillaObjetivos or LimpiarControles prunes or replaces
                    // those lists.
                    lstEntry.Add(metaEntry);

                    Picker pickerUM = new Picker
                    {
                        ClassId = "Picker_" + item.unidadMedida.idUnidadMedida,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        ItemsSource = lstUM,
                        Title = item.unidadMedida.nombre,
                        IsEnabled = false,
                        WidthRequest = 120
                    };
                    stackmetaTMP.Children.Add(pickerUM);
                    lstPickers.Add(pickerUM);

                    

                    stackMetas.Children.Add(stackmetaTMP);
                }
                
                
            }
            else
            {
                await PopupNavigation.PushAsync(new MensajeUsuario("Este Objetivo no posee metas!"), true);
            }

            

            editDesc.Text = ob.descripcion;
            editDescCondi.Text = ob.condicion;

            readOnlyControls(false);

            
            if (idEstadoObjetivo == 2 && lstMetas != null)
            {
                // True only when the end date is after today. Ending tomorrow gives an editable
                // section with a send button; ending today, or a null date, gives a read-only
                // "Metas Logradas" section.
                bool flagTieneLogros = ob.fechaTermino > DateTime.Now.Date;

                Label lblTitulo = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    FontFamily = (string)Application.Current.Resources["CintaRegular"],
                    FontSize = 20,
                    TextColor = Color.Black,
                    Text = flagTieneLogros ? "Ingresar Metas Logradas" : "Metas Logradas"
                };
                // This section is appended to StackDetalleObjetivoAceptado. The only clearing of
                // that stack shown here follows a successful send in ClickEnviarDetalle.
                StackDetalleObjetivoAceptado.Children.Add(lblTitulo);

                foreach (Meta item in lstMetas)
                {
                    StackLayout stackDetalleObjetivo = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        IsVisible = true
                    };

                    Entry inputCantLograda = new Entry
                    {
                        ClassId = item.idMeta.ToString(),
                        Keyboard = Keyboard.Numeric,
                        Text = item.cantidadLograda.ToString(),
                        HorizontalOptions = LayoutOptions.Fill,
                        FontFamily = (string)Application.Current.Resources["CintaRegular"],
                        WidthRequest = 100,
                        IsEnabled = flagTieneLogros
                    };
                    lstEntryDetalleRealizado.Add(inputCantLograda);
                    stackDetalleObjetivo.Children.Add(inputCantLograda);

                    Picker ddlUmLograda = new Picker
                    {
                        ClassId = item.idMeta.ToString(),
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        ItemsSource = lstUM,
                        Title = item.unidadMedida.nombre,
                        IsEnabled = false,
                        WidthRequest = 120
                    };
                    lstPickersDetalleRealizado.Add(ddlUmLograda);
                    stackDetalleObjetivo.Children.Add(ddlUmLograda);

                    StackDetalleObjetivoAceptado.Children.Add(stackDetalleObjetivo);
                }

                if (flagTieneLogros)
                {
                    Button btnEnviarDetalle = new Button
                    {

                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        BackgroundColor = Verde,
                        TextColor = Color.Black,
                        Text = "Enviar Logros",
                        FontFamily = (string)Application.Current.Resources["CintaRegular"],
                    };
                    StackDetalleObjetivoAceptado.Children.Add(btnEnviarDetalle);
                    btnEnviarDetalle.Clicked += ClickEnviarDetalle;
                }


            }

            MostrarSpinner(false);
            buttonsHabilitar(true);
        }

        /// <summary>
        /// Builds one Meta per achieved-amount entry and sends all of them in one request. On
        /// success it returns to the list, empties the achieved section and shows a confirmation. A
        /// non-numeric entry such as "12a" makes Convert.ToInt32 throw, which shows the error popup
        /// instead.
        /// </summary>
        private async void ClickEnviarDetalle(object sender, EventArgs e)
        {
            MostrarSpinner(true);
            buttonsHabilitar(false);
            try
            {
                MostrarSpinner(true);
                MetaCollection MetaLograda = new MetaCollection();
                foreach (Entry item in lstEntryDetalleRealizado)
                {
                    Meta mTMP = new Meta();
                    mTMP.idMeta = Convert.ToInt32(item.ClassId);
                    mTMP.cantidadLograda = Convert.ToInt32(item.Text);
                    mTMP.objetivoPersona.id.idObjetivoPersona = ob.idObjetivo;
                    mTMP.objetivoPersona.id.rutInvolucradoObjetivo = Login.user.rut;


                    // The picker with the same ClassId (goal id) as the entry supplies the unit
                    // name. Only its Title is read, because its list of choices may be empty.
                    Picker um = lstPickersDetalleRealizado.Find(x => x.ClassId == item.ClassId);
                    mTMP.unidadMedida.nombre = um.Title;
                    MetaLograda.Add(mTMP);
                }

                // A false result leaves the form as it is with no message; only the finally-style
                // unlock below runs.
                if (await ser.actualizarMetas(ser.Serializar(MetaLograda)))
                {
                    await MostrarGrillaObjetivos();
                    foreach (var item in StackDetalleObjetivoAceptado.Children.ToList())
                    {
                        StackDetalleObjetivoAceptado.Children.Remove(item);
                    }
                    await PopupNavigation.PushAsync(new MensajeUsuario("Logros Actualizados!"), true);
                }


            }
            catch (Exception e2)
            {
                await PopupNavigation.PushAsync(new MensajeUsuario("Error al enviar actualizar tus logros"), true);
                MostrarSpinner(false);
                buttonsHabilitar(true);
            }
            MostrarSpinner(false);
            buttonsHabilitar(true);
        }

        /// <summary>
        /// Layout for a pending objective (state 1). It shows accept, reject and objection buttons
        /// and the people area, and hides the condition switch and the finish button.
        /// </summary>
        private void MostrarFormulario()
        {
            grid.IsVisible = false;
            formObjetivo.IsVisible = true;
            scroll.IsVisible = true;
            btn_Agregar.IsVisible = false;
            stackPersonas.IsVisible = true;
            btn_Objetar.IsVisible = true;
            btn_Involucrados.IsVisible = false;

            btn_Aceptar.IsVisible = true;
            btn_Cancelar.IsVisible = true;
            lblswitch.IsVisible = false;
            switchCondi.IsVisible = false;
            lblDescCondi.IsVisible = true;
            editDescCondi.IsVisible = true;

            btn_Finalizar.IsVisible = false;

        }

        


        /// <summary>
        /// Layout for any non-pending state. Unlike MostrarFormulario, it hides the people area and
        /// the objection button and leaves btn_Cancelar unchanged.
        /// </summary>
        private void MostrarFormularioEstadoNoPendiente()
        {
            grid.IsVisible = false;
            formObjetivo.IsVisible = true;
            scroll.IsVisible = true;
            btn_Agregar.IsVisible = false;
            stackPersonas.IsVisible = false;
            btn_Objetar.IsVisible = false;
            btn_Involucrados.IsVisible = false;

            btn_Aceptar.IsVisible = true;
            lblswitch.IsVisible = false;
            switchCondi.IsVisible = false;
            lblDescCondi.IsVisible = true;
            editDescCondi.IsVisible = true;

            btn_Finalizar.IsVisible = false;

        }

        /// <summary>
        /// Locks or unlocks every action button and the list together, so no second request can
        /// start while one is running.
        /// </summary>
        private void buttonsHabilitar(bool isEnabled)
        {
            btn_Aceptar.IsEnabled = isEnabled;
            btn_Agregar.IsEnabled = isEnabled;
            btn_Cancelar.IsEnabled = isEnabled;
            btnCancelarEnvioObjecion.IsEnabled = isEnabled;
            btn_enviar_objecion.IsEnabled = isEnabled;
            btn_Finalizar.IsEnabled = isEnabled;
            btn_Involucrados.IsEnabled = isEnabled;
            btn_Objetar.IsEnabled = isEnabled;

            grid.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Returns the objective's goals for the given ObjetivoPersona key. If the service throws,
        /// it shows a popup and returns an empty list. A null from the service is passed back as
        /// null, which the caller reads as "no goals".
        /// </summary>
        private async Task<List<Meta>> GetMetas(string jsonIdObjetivoPersona)
        {
            

            List<Meta> lstMestas = new List<Meta>();
            try
            {
                lstMestas = await ser.listarMetasByCompromiso(jsonIdObjetivoPersona);
                
            }
            catch (Exception e)
            {
                await PopupNavigation.PushAsync(new MensajeUsuario("Error al obtener metas de objetivo"), true);
                
            }
            
            return lstMestas;
        }

        private async Task<List<UnidadMedida>> GetUnidadMedida()
        {
            

            // Local list that hides the field; Click_Agregar copies the result into the field.
            List<UnidadMedida> lstUM = new List<UnidadMedida>();
            try
            {
                lstUM = await ser.getUnidadesMedidaAll();
                
            }
            catch (Exception e)
            {
                await PopupNavigation.PushAsync(new MensajeUsuario("Error al obtener Unidades de medidas"), true);

            }
            
            return lstUM;
        }

        /// <summary>
        /// Loads the company's objective types. Type id 2 is removed unless the profile is Gerente
        /// or RRHH. A null result shows an error and is returned as null, leaving the type picker
        /// without items.
        /// </summary>
        private async Task<List<TipoObjetivo>> GetTipoObjetivo()
        {
            

            Empresa empTMP = new Empresa();
            empTMP.id = emp.id;

            
            List<TipoObjetivo> lstTipOb = await ser.getTipoObjetivoAll(ser.Serializar(empTMP));
            if (lstTipOb != null)
            {
                if (perfilUser.idPerfil != (int)PerfilEnum.Gerente && perfilUser.idPerfil != (int)PerfilEnum.RRHH)
                {
                    // Click_Finalizar gives every involved person state 2 directly for type 2, so
                    // only Gerente and RRHH can create objectives that start in state 2.
                    lstTipOb.RemoveAll(t => t.idTipoObjetivo == 2);
                }
                
            }
            else
            {
                await PopupNavigation.PushAsync(new MensajeUsuario("Error al enviar obtener Tipos de Objetivos"), true);
            }
            
            return lstTipOb;
        }
        /// <summary>
        /// Enables or disables every creation field together and shows or hides the add-goal
        /// button. Passing false makes the form read-only.
        /// </summary>
        private void readOnlyControls(bool isEnabled)
        {
            pikerObje.IsEnabled = isEnabled;
            input_nameObjetivo.IsEnabled = isEnabled;
            dpFechaObje.IsEnabled = isEnabled;
            entryMeta.IsEnabled = isEnabled;
            pickerUM.IsEnabled = isEnabled;
            editDesc.IsEnabled = isEnabled;
            editDescCondi.IsEnabled = isEnabled;
            btAgregarMeta.IsVisible = isEnabled;
        }

        /// <summary>
        /// Loads units of measure and objective types before showing the empty creation form. The
        /// units go to both the fixed picker and lstUM, so rows added later offer the same choices.
        /// </summary>
        private async void Click_Agregar(object sender, EventArgs e)
        {
            MostrarSpinner(true);
            buttonsHabilitar(false);

            List<UnidadMedida> listUM = await GetUnidadMedida();

            pickerUM.ItemsSource = listUM;
            lstUM = listUM;
            pikerObje.ItemsSource = await GetTipoObjetivo();
            MostrarSpinner(false);
            buttonsHabilitar(true);
            MostrarFormularioAgregarObjetivo();
        }

        /// <summary>
        /// Switches to the creation layout: editable fields, the involved-people and finish
        /// buttons, and the condition switch, with accept and reject hidden. LimpiarControles runs
        /// last, so every field and goal list starts empty.
        /// </summary>
        private void MostrarFormularioAgregarObjetivo()
        {
            readOnlyControls(true);
            grid.IsVisible = false;
            formObjetivo.IsVisible = true;
            scroll.IsVisible = true;
            stackPersonas.IsVisible = true;
            btn_Agregar.IsVisible = false;
            stackPersonas.IsVisible = true;
            btn_Objetar.IsVisible = false;
            btn_Involucrados.IsVisible = true;
            btn_Finalizar.IsVisible = true;
            btn_Aceptar.IsVisible = false;
            btn_Cancelar.IsVisible = false;
            switchCondi.IsVisible = true;
            lblswitch.IsVisible = true;
            editDescCondi.IsVisible = true;
            LimpiarControles();
        }

        /// <summary>
        /// Rejects the selected objective for the current user by sending state 3 with the
        /// objective, its creator and the company. The list reloads only when the server confirms.
        /// </summary>
        private async void Click_Cancelar(object sender, EventArgs e)
        {
            MostrarSpinner(true);
            buttonsHabilitar(false);

            ObjetivoPersona objPer = new ObjetivoPersona();
            objPer.estadoObjetivo.idEstadoObjetivo = 3;
            objPer.id.idObjetivoPersona = ob.idObjetivo;
            objPer.id.rutInvolucradoObjetivo = Login.user.rut;
            objPer.objetivo.idObjetivo = ob.idObjetivo;
            objPer.objetivo.persona.rut = ob.persona.rut;
            objPer.persona.rut = Login.user.rut;
            objPer.objetivo.empresa = Login.emp;

            bool actualizado = await ser.actualizarEstadoObjetivo(ser.Serializar(objPer));
            if (actualizado)
            {
                await MostrarGrillaObjetivos();
                await PopupNavigation.PushAsync(new MensajeUsuario("Objetivo Rechazado!"), true);
            }
            MostrarSpinner(false);
            buttonsHabilitar(true);

        }

        /// <summary>
        /// Swaps the people area for the objection text box and its buttons; nothing is sent until
        /// Click_enviar_Objecion.
        /// </summary>
        private void Click_Objetar(object sender, EventArgs e)
        {
            stackObjecion.IsVisible = true;
            stackPersonas.IsVisible = false;
            stackBotonesObjecion.IsVisible = true;

        }

        private async void Click_Cancelar_Envio_Objecion(object sender, EventArgs e)
        {

            await MostrarGrillaObjetivos();

        }

        /// <summary>
        /// Sends the objection text for the selected objective and user. It is rejected locally
        /// when the text is null or 255 characters or longer, so the accepted length is 0 to 254.
        /// An empty string passes the null check and is sent.
        /// </summary>
        private async void Click_enviar_Objecion(object sender, EventArgs e)
        {
            Objecion objecionObjetivo = new Objecion();
            MostrarSpinner(true);
            buttonsHabilitar(false);
            if (  txtObjecion.Text != null  )
            {
                if (txtObjecion.Text.Length < 255)
                {
                    objecionObjetivo.objetivoPersona.id.idObjetivoPersona = ob.idObjetivo;
                    objecionObjetivo.objetivoPersona.id.rutInvolucradoObjetivo = Login.user.rut;
                    objecionObjetivo.descripcion = txtObjecion.Text;

                    bool enviada = await ser.objetarObjetivo(ser.Serializar(objecionObjetivo));
                    if (enviada)
                    {
                        // On success, MostrarGrillaObjetivos reloads the list, hides the objection
                        // box and clears its text.
                        MostrarSpinner(false);
                        await MostrarGrillaObjetivos();
                        await PopupNavigation.PushAsync(new MensajeUsuario("Objeción enviada correctamente"), true);
                    }
                    else
                    {
                        MostrarSpinner(false);
                        buttonsHabilitar(true);
                        await PopupNavigation.PushAsync(new MensajeUsuario("Error al enviar objeción, recuerda ingresar bien la información"), true);
                    }
                }
                else
                {
                    MostrarSpinner(false);
                    buttonsHabilitar(true);
                    await PopupNavigation.PushAsync(new MensajeUsuario("Error al enviar objeción, la objeción no debe superar los 255 caracteres"), true);
                }
                    
            }
            else
            {
                MostrarSpinner(false);
                buttonsHabilitar(true);
                await PopupNavigation.PushAsync(new MensajeUsuario("Error al enviar objeción, recuerda ingresar un texto en la objeción"), true);
            }

            
            MostrarSpinner(false);
            buttonsHabilitar(true);

        }

        /// <summary>
        /// Returns from any form to the list. It reloads the objectives, hides the form and
        /// objection area, and restores the add button from flagPerfil. It prunes lstEntry and
        /// lstPickers and resets the form through LimpiarControles. The people and objection areas
        /// are disabled while this runs.
        /// </summary>
        private async Task MostrarGrillaObjetivos()
        {
            MostrarSpinner(true);
            buttonsHabilitar(false);

            stackPersonas.IsEnabled = false;
            stackBotonesObjecion.IsEnabled = false;
            grid.ItemsSource = null;
            await CargarObjetivos();
            grid.IsVisible = true;
            formObjetivo.IsVisible = false;
            scroll.IsVisible = false;
            stackObjecion.IsVisible = false;
            txtObjecion.Text = "";
            // Both branches assign flagPerfil, which CargarObjetivos has just recomputed from the
            // profile.
            if (perfilUser.idPerfil == (int)PerfilEnum.Trabajador)
            {
                btn_Agregar.IsVisible =  flagPerfil;
            }
            else
            {
                btn_Agregar.IsVisible = flagPerfil;
            }
            stackPersonas.IsVisible = false;
            stackBotonesObjecion.IsVisible = false;

            // Removes entries that have text and pickers whose Title is not empty.
            // LimpiarControles then replaces lstEntry with a new list but leaves lstPickers as
            // pruned here.
            lstEntry.RemoveAll(item => item.Text != null);
            lstPickers.RemoveAll(item => item.Title != "");

            LimpiarControles();
            stackPersonas.IsEnabled = true;
            stackBotonesObjecion.IsEnabled = true;

            MostrarSpinner(false);
            buttonsHabilitar(true);
        }

        /// <summary>
        /// Creates an objective in three requests. It first validates the form and checks for
        /// involved people. It creates the objective to get its id, then inserts one
        /// ObjetivoPersona per involved person, and finally creates every goal for every person.
        /// Failures in the later steps only change the final message, and the page still returns to
        /// the list.
        /// </summary>
        private async void Click_Finalizar(object sender, EventArgs e)
        {
            MostrarSpinner(true);
            buttonsHabilitar(false);
            if (validarControles())
            {

                lstInvolucrados = Popups.Involucrados.lstInvolucrados;
                if (validarInvolucrados(lstInvolucrados))
                {
                    // The fixed first goal row (entryMeta/pickerUM) lives in XAML, so it is added
                    // here once. Goals are then built from every row, at index 0 first.
                    if (!lstEntry.Contains(entryMeta))
                    {
                        lstEntry.Add(entryMeta);
                        lstPickers.Add(pickerUM);
                    }
                    try
                    {
                        TipoObjetivo to = (TipoObjetivo)pikerObje.SelectedItem;
                        ob.tipoObjetivo.idTipoObjetivo = to.idTipoObjetivo;
                        ob.nombre = input_nameObjetivo.Text;
                        ob.descripcion = editDesc.Text;
                        ob.condicion = editDescCondi.Text;
                        ob.persona.rut = Login.user.rut;
                        ob.empresa.id = Login.emp.id;
                        ob.fechaCreacion = DateTime.Now;
                        ob.fechaTermino = dpFechaObje.Date;

                        // The server answers -1 when the objective was not created.
                        int idObjetivoCreado = await ser.CrearObjetivo(ser.Serializar(ob));

                        if (idObjetivoCreado != -1)
                        {
                            ob.idObjetivo = idObjetivoCreado;

                            ObjectivoPersonaCollection lstObjPer = new ObjectivoPersonaCollection();
                            foreach (Persona item in lstInvolucrados)
                            {
                                ObjetivoPersona objPer = new ObjetivoPersona();
                                objPer.id.idObjetivoPersona = ob.idObjetivo;
                                objPer.id.rutInvolucradoObjetivo = item.rut;
                                // Type 2 objectives start in state 2 for every involved person;
                                // other types start in state 1 (pending), which needs acceptance.
                                if (ob.tipoObjetivo.idTipoObjetivo == 2)
                                {
                                    objPer.estadoObjetivo.idEstadoObjetivo = 2;
                                }
                                else
                                {
                                    objPer.estadoObjetivo.idEstadoObjetivo = 1;
                                }

                                lstObjPer.Add(objPer);
                            }

                            string jsonObjetivoPersonasInvo = ser.Serializar(lstObjPer);


                            int resultado = await ser.insertInvolucradosObjetivo(jsonObjetivoPersonasInvo);
                            string mensajeCreacion = "Objetivo creado correctamente!";
                            // Goals are only created when the involved-people insert returns 0.
                            if (resultado == 0)
                            {
                                // Every person gets a copy of every goal row. For example, 2
                                // people and 3 rows give 6 goals. lstEntry[i] is paired with
                                // lstPickers[i], so an unselected picker gives a null unit.
                                foreach (ObjetivoPersona objetivosPersonaInvolucradas in lstObjPer)
                                {

                                    for (int i = 0; i < lstEntry.Count; i++)
                                    {
                                        Meta meta = new Meta();
                                        meta.cantidadObjetivo = Convert.ToInt64(lstEntry[i].Text);
                                        meta.unidadMedida = (UnidadMedida)lstPickers[i].SelectedItem;
                                        meta.objetivoPersona = objetivosPersonaInvolucradas;
                                        lstMetas.Add(meta);
                                    }

                                }

                                int idMetaCreada = await ser.CrearMeta(ser.Serializar(lstMetas));
                                if (idMetaCreada == -1)
                                {
                                    mensajeCreacion = "Error al asignar metas, recuerda ingresar bien la información en el formulario";
                                }
                            }
                            else
                            {
                                mensajeCreacion = "Error al asignar involucrados";
                            }

                            await MostrarGrillaObjetivos();
                            
                            await PopupNavigation.PushAsync(new MensajeUsuario(mensajeCreacion), true);

                            MostrarSpinner(false);
                            buttonsHabilitar(true);
                        }
                        else
                        {
                            MostrarSpinner(false);
                            buttonsHabilitar(true);
                            await PopupNavigation.PushAsync(new MensajeUsuario("Error al crear objetivo, recuerda ingresar bien la información en el formulario"), true);
                        }
                    }
                    catch (Exception ex)
                    {
                        MostrarSpinner(false);
                        buttonsHabilitar(true);
                        await PopupNavigation.PushAsync(new MensajeUsuario("Error al crear objetivo, recuerda ingresar bien la información en el formulario"), true);
                    }

                    
                }
                else
                {
                    MostrarSpinner(false);
                    buttonsHabilitar(true);
                    await PopupNavigation.PushAsync(new MensajeUsuario("Error al crear objetivo, recuerda agregar involucrados!"), true);

                }
            }
            else
            {
                MostrarSpinner(false);
                buttonsHabilitar(true);
                await PopupNavigation.PushAsync(new MensajeUsuario(errorValidacion), true);

            }
        }

        /// <summary>
        /// True only for a non-null list with at least one person.
        /// </summary>
        private bool validarInvolucrados(List<Persona> lstInVol)
        {
            if (lstInVol == null || lstInVol.Count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Accepts the selected objective for the current user by sending state 2. This is the
        /// state that later enables the achieved-amount section. The list reloads only when the
        /// server confirms.
        /// </summary>
        private async void Click_Aceptar(object sender, EventArgs e)
        {
            MostrarSpinner(true);
            buttonsHabilitar(false);
            ObjetivoPersona objPer = new ObjetivoPersona();
            objPer.estadoObjetivo.idEstadoObjetivo = 2;
            objPer.id.idObjetivoPersona = ob.idObjetivo;
            objPer.id.rutInvolucradoObjetivo = Login.user.rut;
            objPer.objetivo.idObjetivo = ob.idObjetivo;
            objPer.objetivo.persona.rut = ob.persona.rut;
            objPer.persona.rut = Login.user.rut;
            objPer.objetivo.empresa = Login.emp;
            bool actualizado = await ser.actualizarEstadoObjetivo(ser.Serializar(objPer));
            if (actualizado)
            {
                await MostrarGrillaObjetivos();
                await PopupNavigation.PushAsync(new MensajeUsuario("Objetivo Aceptado!"), true);
            }
            MostrarSpinner(false);
            buttonsHabilitar(true);
        }

        private void Click_Involucrados(object sender, EventArgs e)
        {
            
            // Opens the people picker with the shared static list. The push is not awaited, and
            // the popup's own static list is what Click_Finalizar reads back.
            PopupNavigation.PushAsync(new Popups.Involucrados("Objetivo", lstInvolucrados), true);
        }

        /// <summary>
        /// Resets the creation form. The type and unit pickers go to their first item, and the date
        /// goes to today. Goal rows built in code are removed, keeping the XAML row Meta1. The
        /// goal, achieved-amount and involved-people lists are replaced, including the popup's
        /// static list.
        /// </summary>
        public void LimpiarControles()
        {
            this.pikerObje.SelectedIndex = 0;
            this.input_nameObjetivo.Text = "";
            this.dpFechaObje.Date = System.DateTime.Now;
            this.entryMeta.Text = "";
            this.pickerUM.SelectedIndex = 0;
            this.editDesc.Text = "";
            this.editDescCondi.Text = "";
            // Clear removes Meta1 as well, so it is re-added right after.
            stackMetas.Children.Clear();
            stackMetas.Children.Add(Meta1);
            lstEntry = new List<Entry>();
            lstMetas = new MetaCollection();
            lstPickersDetalleRealizado = new List<Picker>();
            lstEntryDetalleRealizado = new List<Entry>();
            lstEntry = new List<Entry>();
            Popups.Involucrados.lstInvolucrados = new List<Persona>();
            lstInvolucrados = new List<Persona>();
        }

        /// <summary>
        /// Checks the creation form and builds errorValidacion from a fixed header plus one line
        /// per problem. It returns true only when no problem was found. Name, description and
        /// condition are limited to 45, 100 and 45 characters, and the end date cannot be before
        /// today. Each goal quantity must parse as a non-negative long, and every unit picker must
        /// have a selection.
        /// </summary>
        public bool validarControles()
        {
            this.errorValidacion = "Recuerda ingresar correctamente la información \nMotivos: \n";

            List<string> lstErrores = new List<string>();

            string error;

            string errTipoObje = string.Empty;
            string errNomObje = string.Empty;
            string errDescObje = string.Empty;
            string errFecha = string.Empty;
            string errCant = string.Empty;
            string errM = string.Empty;
            string errDescCondi = string.Empty;

            if (input_nameObjetivo.Text == string.Empty)
            {
                errNomObje = "-Nombre objetivo es obligatorio \n";
                lstErrores.Add(errNomObje);
            }
            // Reads Text.Length directly, which relies on the text being a string;
            // LimpiarControles sets it to "".
            if (input_nameObjetivo.Text.Length > 45)
            {
                errNomObje = "-Nombre objetivo deben ser solo 45 caracteres\n";
                lstErrores.Add(errNomObje);
            }

            if (editDesc.Text == string.Empty)
            {
                errDescObje = "-Descripción objetivo es obligatorio\n";
                lstErrores.Add(errDescObje);
            }

            if (dpFechaObje.Date < DateTime.Now.Date)
            {
                errFecha = "-Fecha termino debe ser mayor o igual a hoy\n";
                lstErrores.Add(errFecha);
            }

            if (editDesc.Text.Length > 100)
            {
                errDescObje = "-Descrición no debe superar los 100 caracteres\n";
                lstErrores.Add(errDescObje);
            }

            if (editDescCondi.Text.Length > 45)
            {
                errDescCondi = "-Condición no debe superar los 45 caracteres\n";
                lstErrores.Add(errDescCondi);
            }

            long mInt;
            string errPesoM = string.Empty;
            // The fixed row is checked first. Empty gives the "required" error. "abc" or a value
            // beyond the long range such as "99999999999999999999" fails TryParse. "-5" gives the
            // negative error.
            if (entryMeta.Text == string.Empty)
            {
                errCant = "-Cantidad de meta obligatoria\n";
            }
            else if (!long.TryParse(entryMeta.Text, out mInt))
            {
                errPesoM = "-El numero ingresado en meta supera el máximo\n";
            }
            else if (mInt < 0)
            {
                errPesoM = "-La meta ingresada debe ser mayor o igual a 0\n";
            }

            // Rows in lstEntry are checked only when the fixed row passed. Otherwise just the
            // fixed row's error is reported.
            if (errPesoM.Length == 0 && errCant.Length == 0)
            {
                string errImposiblePesoMax = string.Empty;

                // Each message is stored once however many rows share it. A null Text counts as
                // missing, but an empty string reaches TryParse and gets the "exceeds maximum"
                // message.
                foreach (Entry item in lstEntry)
                {
                    if (item.Text == null)
                    {
                        errCant = "-Cantidad de meta obligatoria\n";
                    }
                    else
                    {
                        if (!long.TryParse(item.Text, out mInt))
                        {
                            errImposiblePesoMax = "-El numero ingresado en meta supera el máximo\n";
                        }
                        else
                        {
                            if (mInt < 0)
                            {
                                errPesoM = "-La meta ingresada debe ser mayor o igual a 0\n";
                            }
                        }
                    }

                }
                if (errCant.Length > 0)
                {
                    lstErrores.Add(errCant);
                }
                if (errImposiblePesoMax.Length > 0)
                {
                    lstErrores.Add(errImposiblePesoMax);
                }
                if (errPesoM.Length > 0)
                {
                    lstErrores.Add(errPesoM);
                }
            }
            else
            {
                if (errCant.Length > 0)
                {
                    lstErrores.Add(errCant);
                }
                if (errPesoM.Length > 0)
                {
                    lstErrores.Add(errPesoM);
                }
            }


            error = string.Empty;
            // A single message covers any number of pickers without a selection. lstPickers
            // includes pickerUM only after Click_Finalizar has added it.
            foreach (Picker item in lstPickers)
            {
                if (item.SelectedItem == null)
                {
                    error = "-Selección de U.M es obligatoria";
                }
            }

            if (error.Length > 0)
            {
                lstErrores.Add(error);
            }


            if (lstErrores.Count > 0)
            {
                foreach (string item in lstErrores)
                {
                    this.errorValidacion += item;
                }

                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// Adds an editable goal row with a quantity entry, a unit picker bound to lstUM, and a
        /// remove button. All three share the row's new ClassId, and the entry and picker are
        /// appended to lstEntry and lstPickers so they stay aligned by index.
        /// </summary>
        private void Click_Agregar_Meta(object sender, EventArgs o)
        {
            int id = ++idMetaAgregada;
            stackMetaTMP = new StackLayout
            {
                ClassId = id.ToString(),
                Orientation = StackOrientation.Horizontal
            };

            Entry metaEntry = new Entry
            {
                ClassId = id.ToString(),
                FontFamily = (string)Application.Current.Resources["CintaRegular"],
                Placeholder = "Cantidad",
                PlaceholderColor = Color.FromHex("#f4f6f9"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 100,
                Keyboard = Keyboard.Numeric
            };
            stackMetaTMP.Children.Add(metaEntry);
            lstEntry.Add(metaEntry);

            Picker pickerUM = new Picker
            {
                ClassId = id.ToString(),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                ItemsSource = lstUM,
                Title = "U.M",
                WidthRequest = 120
            };
            lstPickers.Add(pickerUM);
            stackMetaTMP.Children.Add(pickerUM);

            Button btnMenosMetas = new Button
            {
                ClassId = id.ToString(),
                Text = "Quitar",
                BackgroundColor = Color.FromHex("#13ce67"),
                BorderColor = Color.Black
            };
            stackMetaTMP.Children.Add(btnMenosMetas);
            btnMenosMetas.Clicked += Btn_ElimMeta;

            stackMetas.Children.Add(stackMetaTMP);
        }


        /// <summary>
        /// Removes a goal row. The button's ClassId finds the matching entry and picker, and its
        /// Parent is the row to take off the screen. The entry and picker are removed together so
        /// lstEntry and lstPickers stay aligned by index.
        /// </summary>
        private void  Btn_ElimMeta(object sender, EventArgs e)
        {
            var btn = (Button)sender;
            var metaaRemover = (View)btn.Parent;
            
            // Each loop breaks right after its Remove, because changing a List during foreach
            // would throw on the next step.
            foreach (Entry item in lstEntry)
            {
                if (btn.ClassId == item.ClassId)
                {
                    lstEntry.Remove(item);
                    break;
                }
            }
            foreach(Picker item in lstPickers)
            {
                if (item.ClassId == btn.ClassId)
                {
                    lstPickers.Remove(item);
                    break;
                }
            }
            // Looks again for the same ClassId. If no further match exists, Find returns null and
            // Remove(null) leaves the list unchanged.
            Entry entry = lstEntry.Find(x => x.ClassId == btn.ClassId);
            Picker picker = lstPickers.Find(x => x.ClassId == btn.ClassId);
            lstEntry.Remove(entry);
            lstPickers.Remove(picker);

            stackMetas.Children.Remove(metaaRemover);
        }
    }
}

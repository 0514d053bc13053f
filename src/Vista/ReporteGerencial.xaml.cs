/*
 * Runs a management report page that lets the user pick a process and then one of its evaluations,
 * and shows each cost center's compliance percentage for that evaluation. The process list loads
 * when the page is built. Choosing a process loads its evaluations, and choosing an evaluation
 * rebuilds one colored frame per cost center, each with a switch. The switches are kept in a list
 * whose ClassId holds the cost center id, and the alert button sends every toggled center to the
 * service. Each service call shows the busy indicator and reports failures through a popup
 * message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ALRIREL.Negocio;

namespace ALRIREL.Vista
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReporteGerencial : ContentPage
    {
        /// <summary>
        /// Shared request object: the evaluation and process ids are set once per rebuild, and its
        /// CentroCosto is swapped for each center before serializing.
        /// </summary>
        Service serv = new Service();
        Proceso procesoSeleccionado;
        Negocio.Evaluacion evaluacionSelecionada;
        /// <summary>
        /// Holds the switches in the same order as the frames in stackAreasPrincipal; cleared
        /// together with the frames and reports in limpiarFrame.
        /// </summary>
        List<Switch> lstSw = new List<Switch>();
        List<CentroCosto> lstCC = new List<CentroCosto>();
        CentroCostoEvaluacion CcEval = new CentroCostoEvaluacion();
        List<Proceso> lstProcesos = new List<Proceso>();
        List<Negocio.Evaluacion> lstEvaluacion = new List<Negocio.Evaluacion>();
        List<ReportPorcCumplimientoEvalArea> lstCcReports = new List<ReportPorcCumplimientoEvalArea>();
        /// <summary>
        /// Doubled braces emit literal JSON braces; Login.user and Login.emp are read when the page
        /// is constructed, so they must already be set by then.
        /// </summary>
        String jsonRutIdEmpresa = String.Format("{{ \"rut\": \"{0}\" , \"idEmpresa\" : \"{1}\" }}", Login.user.rut,Login.emp.id);

        public ReporteGerencial()
        {
            this.InitializeComponent();
            // The returned task is not awaited, so the constructor returns and the page can appear
            // while processes are still loading.
            this.cargarProceso();
        }

        /// <summary>
        /// Blocks input with the indicator while the company's processes load, and shows a popup
        /// when there are none or the call fails.
        /// </summary>
        async Task cargarProceso() 
        {
            indicator.IsRunning = true;
            indicator.InputTransparent = true;
            indicator.IsVisible = true;
            try
            {
                lstProcesos = await serv.getProcesosByEmpresa(jsonRutIdEmpresa);
                if (lstProcesos == null || lstProcesos.Count == 0)
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new Popups.MensajeUsuario("La empresa no posee procesos vigentes"), true);
                }
                else
                {
                    pickerProcesos.ItemsSource = lstProcesos;
                }
            }
            catch (Exception)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new Popups.MensajeUsuario("Ocurrio un error al cargar procesos"), true);
            }
            // Runs after both outcomes; on an exception lstProcesos keeps its previous value,
            // initially the empty list, so the picker shows that.
            pickerProcesos.ItemsSource = lstProcesos;
            indicator.IsRunning = false;
            indicator.InputTransparent = false;
            indicator.IsVisible = false;
        }

        async void Click_Proceso(object sender, EventArgs e)
        {
            indicator.IsRunning = true;
            indicator.InputTransparent = true;
            indicator.IsVisible = true;
            try
            {
                // Drops the old evaluation list and selection before loading the ones for the new
                // process.
                if (pickerEvaluaciones.SelectedIndex > -1)
                {
                    pickerEvaluaciones.ItemsSource = null;
                    pickerEvaluaciones.SelectedIndex = -1;
                }

                procesoSeleccionado = (Proceso)pickerProcesos.SelectedItem;
                // The selected process object itself is serialized as the request body.
                lstEvaluacion = await serv.getEvaluacionesByProceso(serv.Serializar(procesoSeleccionado));
                pickerEvaluaciones.ItemsSource = lstEvaluacion;
            }
            catch (Exception)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new Popups.MensajeUsuario("Ocurrió un error al cargar las evaluaciones del proceso seleccionado"), true);
            }
            indicator.IsRunning = false;
            indicator.InputTransparent = false;
            indicator.IsVisible = false;
        }

        async void Click_Evaluacion(object sender, EventArgs e) 
        {
            // The frames are rebuilt on every evaluation change; existing frames are removed first
            // so the areas are not duplicated.
            evaluacionSelecionada = (Negocio.Evaluacion)pickerEvaluaciones.SelectedItem;
            if (stackAreasPrincipal.Children.Count > 0) 
            {
                limpiarFrame();
            }
            await getCentrosCostoEmpresa();
        }

        /// <summary>
        /// Clears frames, switches and reports together so the switch list never refers to frames
        /// no longer shown.
        /// </summary>
        void limpiarFrame() 
        {
            stackAreasPrincipal.Children.Clear();
            lstSw.Clear();
            lstCcReports.Clear();
        }
        
        /// <summary>
        /// Loads the company's cost centers and, when an evaluation is selected, requests one
        /// report per center in sequence and builds its frame. If the list comes back null, reading
        /// Count throws and the catch shows the error popup.
        /// </summary>
        async Task getCentrosCostoEmpresa() 
        {
            try
            {
                indicator.IsRunning = true;
                indicator.InputTransparent = true;
                indicator.IsVisible = true;
                lstCC = await serv.getCentroCostosEmpresa(serv.Serializar(Login.emp));
                // With no cost centers or no selected evaluation, only the selection message is
                // shown and no frames are built.
                if (lstCC.Count > 0 && pickerEvaluaciones.SelectedIndex != -1) 
                {
                    msjSeleccion.IsVisible = false;
                    this.CcEval.evaluacion.proceso.idProceso = this.procesoSeleccionado.idProceso;
                    this.CcEval.evaluacion.idEvaluacion = this.evaluacionSelecionada.idEvaluacion;
                    stackAreasPrincipal.IsVisible = true;
                    foreach (CentroCosto cc in lstCC)
                    {
                        // Assigns the center from lstCC itself, so setting empresa.id also changes
                        // that list entry.
                        this.CcEval.CentroCosto = cc;
                        this.CcEval.CentroCosto.empresa.id = Login.emp.id;
                        ReportPorcCumplimientoEvalArea rpGeren = await serv.getReporteGerencialArea(serv.Serializar(CcEval));
                        // With no answered items in either count the percentage is set to 0,
                        // giving a red frame.
                        if (rpGeren.cantCumplidas == 0 && rpGeren.cantNoCumplidas == 0)
                        {
                            rpGeren.porcCumplimiento = 0;
                        }
                        else 
                        {
                            // For example 1 fulfilled and 4 not fulfilled gives 1*100/4 = 25,
                            // rounded to 2 decimals.
                            rpGeren.porcCumplimiento = Decimal.Round(rpGeren.cantCumplidas * 100 / rpGeren.cantNoCumplidas, 2);
                        }
                        lstCcReports.Add(rpGeren);

                        Frame frameArea = new Frame()
                        {
                            CornerRadius = 10,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            MinimumHeightRequest = 20
                        };

                        StackLayout stackArea = new StackLayout
                        {
                            VerticalOptions = LayoutOptions.Start,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Horizontal
                        };

                        Label lblNombreArea = new Label
                        {
                            ClassId = cc.idCc.ToString(),
                            Text = cc.centroCosto + " Cumplió un " + rpGeren.porcCumplimiento + "%",
                            TextColor = Color.Black,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.StartAndExpand
                        };

                        // The switch carries the same id as its label; clickAlertarArea parses it
                        // back with Convert.ToInt32.
                        Switch swArea = new Switch 
                        {
                            ClassId = cc.idCc.ToString(),
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.End
                        };
                        
                        // Above 50 is green, exactly 50 yellow, and anything below 50 red; the
                        // earlier 25 example is red.
                        if (rpGeren.porcCumplimiento > 50)
                        {
                            frameArea.BackgroundColor = Color.LightGreen;
                        }
                        else if (rpGeren.porcCumplimiento == 50)
                        {
                            frameArea.BackgroundColor = Color.LightYellow;
                        }
                        else
                        {
                            frameArea.BackgroundColor = Color.IndianRed;
                        }

                        stackArea.Children.Add(lblNombreArea);
                        this.lstSw.Add(swArea);
                        stackArea.Children.Add(swArea);

                        frameArea.Content = stackArea;
                        stackAreasPrincipal.Children.Add(frameArea);
                    }
                }
                else 
                {
                    msjSeleccion.IsVisible = true;
                }
                // Hidden inside the try, so the catch must hide the indicator again on its own.
                indicator.IsRunning = false;
                indicator.InputTransparent = false;
                indicator.IsVisible = false;
            }
            catch (Exception)
            {
                indicator.IsRunning = false;
                indicator.InputTransparent = false;
                indicator.IsVisible = false;
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new Popups.MensajeUsuario("Ocurrió un error al obtener áreas"), true);
            }
        }

        /// <summary>
        /// Collects every toggled switch into a new cost center carrying its id and the company id,
        /// then asks the service to alert them. If none are toggled, the empty list is still sent.
        /// </summary>
        private async void clickAlertarArea(Object sender, EventArgs e)
        {
            indicator.IsRunning = true;
            indicator.InputTransparent = true;
            indicator.IsVisible = true;
            var lstCc = new List<CentroCosto>();
            foreach (var sw in this.lstSw) 
            {
                if (sw.IsToggled) 
                {
                    CentroCosto cc = new CentroCosto();
                    cc.idCc = Convert.ToInt32(sw.ClassId);
                    cc.empresa.id = Login.emp.id;
                    lstCc.Add(cc);
                }
            }

            // Starts false, so a thrown exception falls through to the same error popup as a false
            // reply.
            var alertadas = false;
            try
            {
                alertadas = await serv.alertaGerencial(serv.Serializar(lstCc));
            }
            catch (Exception)
            {
                // Sin respuesta del servicio: se avisa como cualquier error al alertar.
            }
            if (alertadas)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new Popups.MensajeUsuario("Las áreas seleccionadas han sido alertadas"), true);
            }
            else 
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new Popups.MensajeUsuario("Ocurrió error al alertar las áreas"), true);
            }
            indicator.IsRunning = false;
            indicator.InputTransparent = false;
            indicator.IsVisible = false;
        }
    }
}

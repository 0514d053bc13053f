/*
 * A popup where the user assembles the list of people involved for either the "Objetivo" or the
 * "Compromiso" screen. On opening it shows the list the calling screen passed in, or, if that list
 * is empty, people fetched from the service for that screen, each as a row with a "Quitar" button.
 * A search fills a checkable list that excludes people already chosen. Save moves checked results
 * into the chosen list, and removing a row sends that person back to the search results. Finish
 * copies the chosen list into the static field of the calling screen and closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALRIREL.Negocio;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ALRIREL.Vista.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Involucrados : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Result of the last Finish; it refers to the same list object that is handed to the
        /// calling screen.
        /// </summary>
        public static List<Persona> lstInvolucrados = new List<Persona>();
        /// <summary>
        /// Built when the popup is constructed, so Login.user and Login.emp must already be set;
        /// with rut 123 and company 4 it yields { "rut": "123" , "idEmpresa" : "4" }.
        /// </summary>
        private string jsonRutIdEmpresa = string.Format("{{ \"rut\": \"{0}\" , \"idEmpresa\" : \"{1}\" }}", Login.user.rut, Login.emp.id);
        private Service ser = new Service();
        private StackLayout stackInvolucradoTMP = new StackLayout();
        List<Label> lstNombresInvolStack = new List<Label>();
        List<InvolucradosList> listaBuscador = new List<InvolucradosList>();
        string pantallaTMP = string.Empty;
        List<Persona> lstPersonasResumenTMP = new List<Persona>();
        List<Persona> lstPersonasResumengGeneral = new List<Persona>();
        /// <summary>
        /// pantalla selects both the service used for the first load and which screen receives the
        /// result in Finish.
        /// </summary>
        public Involucrados(string pantalla, List<Persona> listaInvolucradosActual)
        {
            InitializeComponent();
            Limpiarlistas();
            pantallaTMP = pantalla;
            CargarInvolucrados(pantalla, listaInvolucradosActual);
        }
        private void Limpiarlistas()
        {
            foreach (View view in StackInvolucradosResumen.Children.ToList())
            {
                StackInvolucradosResumen.Children.Remove(view);
            }
            lstNombresInvolStack.Clear();
        }
        /// <summary>
        /// async void, so the constructor returns before a service load completes and rows appear
        /// once the awaited call finishes.
        /// </summary>
        private async void CargarInvolucrados(string nombrePantalla, List<Persona> listaInvolucradosActual)
        {
            // A non-empty list from the calling screen is copied, so removals here do not touch
            // the caller's list until Finish.
            if (listaInvolucradosActual.Count != 0) //Si existen involucrados agregados en la pantalla
            {
                CargarResumenInvol(listaInvolucradosActual);
                lstPersonasResumengGeneral = new List<Persona>(listaInvolucradosActual);
            }
            else
            {
                lstPersonasResumengGeneral = await GetInvolucrados(nombrePantalla);
                CargarResumenInvol(lstPersonasResumengGeneral);
            }
        }
        /// <summary>
        /// Appends rows without clearing existing ones, so callers must pass only people not yet
        /// shown; every row, label and button carry the person's rut in ClassId to link them later.
        /// </summary>
        private void CargarResumenInvol(List<Persona> personasCargaResumen)
        {
            Indicator.IsVisible = true;
            foreach (Persona persona in personasCargaResumen)
            {
                StackLayout stack1 = new StackLayout() { Orientation = StackOrientation.Horizontal, ClassId = persona.rut.ToString() };
                stackInvolucradoTMP = stack1;

                Label nombreInvol = new Label
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Text = persona.nombres + " " + persona.apPaterno,
                    ClassId = persona.rut.ToString(),
                    WidthRequest = 120
                };
                // Kept so the remove handler can find the label, and through it the person, by
                // rut.
                lstNombresInvolStack.Add(nombreInvol);

                stack1.Children.Add(nombreInvol);
                Button btnEliminar = new Button
                {
                    Text = "Quitar",
                    BackgroundColor = Color.FromHex("#13ce67"),
                    BorderColor = Color.Black,
                    ClassId = persona.rut.ToString(),
                };

                stack1.Children.Add(btnEliminar);
                btnEliminar.Clicked += Btn_ElimStackInvol;
                StackInvolucradosResumen.Children.Add(stack1);
            }
            Indicator.IsVisible = false;
        }
        /// <summary>
        /// Removes the person whose rut matches the button's ClassId from both lookup lists and
        /// deletes the button's parent row, then reruns the search so that person can be found
        /// again.
        /// </summary>
        private void Btn_ElimStackInvol(object sender, EventArgs e)
        {
            Indicator.IsVisible = true;

            var btn = (Button)sender; //Debo de coger el objeto que fue invocado mediante el evento Clicked
            var parentStack = (View)btn.Parent;

            foreach (Label nombreInvol in lstNombresInvolStack)
            {
                if (btn.ClassId == nombreInvol.ClassId)
                {
                    lstNombresInvolStack.Remove(nombreInvol);
                    // Matches by rut text; if no person has that rut, Remove receives null and
                    // nothing is removed.
                    Persona personaEncontradaGeneral = lstPersonasResumengGeneral.Find(x => x.rut.ToString() == nombreInvol.ClassId);
                    lstPersonasResumengGeneral.Remove(personaEncontradaGeneral);
                    break;
                }
            }
            Label eliminarLabelEncontrado = lstNombresInvolStack.Find(x => x.ClassId == btn.ClassId);
            lstNombresInvolStack.Remove(eliminarLabelEncontrado);
            StackInvolucradosResumen.Children.Remove(parentStack);

            LWinvolucradosBuscador.ItemsSource = null;

            Indicator.IsVisible = false;

            // Not awaited, so the handler returns before the new search results arrive.
            listarResultadosBuscador();
        }
        /// <summary>
        /// Each selection flips the item's IsChecked state.
        /// </summary>
        private void Click_Involucrado(object sender, SelectedItemChangedEventArgs e)
        {
            InvolucradosList involucrado = (InvolucradosList)e.SelectedItem;
            if (!involucrado.IsChecked)
            {
                involucrado.IsChecked = true;
            }
            else
            {
                involucrado.IsChecked = false;
            }
        }
        /// <summary>
        /// Clearing SelectedItem after the toggle lets a second tap on the same row fire again and
        /// uncheck it.
        /// </summary>
        private void Tap_Involucrado(object sender, ItemTappedEventArgs e)
        {
            InvolucradosList involucrado = (InvolucradosList)e.Item;
            if (!involucrado.IsChecked)
            {
                involucrado.IsChecked = true;
            }
            else
            {
                involucrado.IsChecked = false;
            }
            ListView lista = (ListView)sender;
            lista.SelectedItem = null;
        }
        /// <summary>
        /// Example: with A and B checked, both go into the general list and the temporary list and
        /// leave the search list, two rows are appended, and the temporary list is emptied again.
        /// </summary>
        private void Save(object sender, EventArgs e)
        {
            Indicator.IsVisible = true;
            List<InvolucradosList> itemBorrarBuscador = new List<InvolucradosList>();
            foreach (InvolucradosList item in listaBuscador)
            {
                if (item.IsChecked)
                {
                    // Compares references, and since the temporary list is empty at the start of
                    // each Save, this only skips the same object checked twice in one pass.
                    bool pertenece = lstPersonasResumenTMP.Any(x => x == item.Persona);
                    if (!pertenece)
                    {
                        lstPersonasResumengGeneral.Add(item.Persona);
                        lstPersonasResumenTMP.Add(item.Persona);
                        itemBorrarBuscador.Add(item);
                    }
                }
            }
            LWinvolucradosBuscador.ItemsSource = null;
            // Collected first and removed afterwards, because removing inside the loop over
            // listaBuscador would break its enumeration.
            foreach (InvolucradosList item in itemBorrarBuscador)
            {
                listaBuscador.Remove(item);
            }
            LWinvolucradosBuscador.ItemsSource = listaBuscador;


            CargarResumenInvol(lstPersonasResumenTMP);
            // Emptied so the next Save adds rows only for its own new people.
            lstPersonasResumenTMP.Clear();
            Indicator.IsVisible = false;
        }
        private void OnClose(object sender, EventArgs e)
        {
            Navigation.PopPopupAsync();
        }
        /// <summary>
        /// Any screen name other than the two handled still updates the static lstInvolucrados but
        /// hands the list to no screen.
        /// </summary>
        private void Finish(object sender, EventArgs e)
        {
            lstInvolucrados = lstPersonasResumengGeneral;
            // After this the popup no longer holds the list it gave away, so the instance is meant
            // to be closed next.
            lstPersonasResumengGeneral = null;
            if (pantallaTMP == "Objetivo")
            {
                Objetivo.lstInvolucrados = lstInvolucrados;
            }
            else if (pantallaTMP == "Compromiso")
            {
                Compromiso.lstInvol = lstInvolucrados;
            }

            Navigation.PopPopupAsync();
        }
        private void textChanged_sbInvolucrados(object sender, TextChangedEventArgs e)
        {
        }
        public async Task<List<Persona>> GetInvolucrados(string nombrePantalla)
        {
            Indicator.IsVisible = true;
            List<Persona> personasInvolucradasUsuario = new List<Persona>();
            // Objetivo loads subordinates and Compromiso loads superiors of the logged-in user;
            // any other name returns an empty list.
            switch (nombrePantalla)
            {
                case "Objetivo":
                    personasInvolucradasUsuario = await ser.listaSubOrdinados(jsonRutIdEmpresa);
                    break;
                case "Compromiso":
                    personasInvolucradasUsuario = await ser.getPersonasSuperiores(jsonRutIdEmpresa);
                    break;
            }
            Indicator.IsVisible = false;
            return personasInvolucradasUsuario;
        }
        /// <summary>
        /// Triggered by the search bar; textChanged_sbInvolucrados is empty, so typing alone does
        /// not search.
        /// </summary>
        private async void searchButtonPressed(object sender, EventArgs e)
        {
            await this.listarResultadosBuscador();
        }
        /// <summary>
        /// Rebuilds listaBuscador from scratch on each call, discarding any checks not yet saved.
        /// </summary>
        private async Task listarResultadosBuscador()
        {
            listaBuscador.Clear();
            LWinvolucradosBuscador.ItemsSource = null;

            // Adds the search bar text as "busqueda" to the same rut and company fields.
            string jsonRutIdEmpresaStringBusqueda = string.Format("{{ \"rut\": \"{0}\" , \"idEmpresa\" : \"{1}\", \"busqueda\" : \"{2}\" }}", Login.user.rut, Login.emp.id, sbInvolucrados.Text);
            List<Persona> resultadoBuscador = await ser.getPersonasBuscador(jsonRutIdEmpresaStringBusqueda);
            foreach (Persona persona in resultadoBuscador)
            {
                // Already-chosen people are matched by rut, unlike the reference check in Save.
                bool pertenece = lstPersonasResumengGeneral.Any(x => x.rut == persona.rut);
                if (!pertenece)
                {
                    if (persona.rut != Login.user.rut) //No puede aparecer el Usuario logeado en el buscador
                    {
                        // Results are wrapped as InvolucradosList items that the tap and selection
                        // handlers toggle.
                        listaBuscador.Add(new InvolucradosList(persona.nombres, true, persona));
                    }
                }

            }
            // Assigned only after the list is complete, since ItemsSource was set to null before
            // the service call.
            LWinvolucradosBuscador.ItemsSource = listaBuscador;
        }
    }
}

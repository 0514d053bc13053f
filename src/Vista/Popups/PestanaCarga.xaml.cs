/*
 * Shows a popup with a running spinner and caption, which the caller dismisses through Cerrar once
 * its work is done.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Extensions;

namespace ALRIREL.Vista.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PestanaCarga : Rg.Plugins.Popup.Pages.PopupPage
    {        

        public PestanaCarga()
        {
            InitializeComponent();
        }

        public void Cerrar()
        {
            Navigation.PopPopupAsync();
        }
    }
}

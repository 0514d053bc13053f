/*
 * Binds this page class to its markup, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.DataGrid;


namespace ALRIREL.Vista
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Grid : ContentPage
	{
		public Grid()
		{
			InitializeComponent();
		}
	}
}

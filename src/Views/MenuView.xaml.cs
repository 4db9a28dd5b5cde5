/*
 * Content page code-behind whose compiled XAML layout is loaded when the page is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyribex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuView : ContentPage
	{
		public MenuView()
		{
			InitializeComponent();
		}
	}
}

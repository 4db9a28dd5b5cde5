/*
 * Master-detail page code-behind; its XAML layout is compiled at build time and loaded when the
 * page is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyribex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainView : MasterDetailPage
	{
		public MainView()
		{
			InitializeComponent();
		}
	}
}

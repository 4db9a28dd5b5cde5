/*
 * Navigation page built from compiled XAML, created either empty or around a given root page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyribex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CyribexNavigationPage : NavigationPage
	{
		public CyribexNavigationPage()
		{
			InitializeComponent();
		}
		/// <summary>
		/// The base constructor receives root before InitializeComponent loads this page's XAML.
		/// </summary>
		public CyribexNavigationPage(Page root) : base(root)
		{
			InitializeComponent();
		}

    }
}

/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyribex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReclamationView : ContentPage
    {
        public ReclamationView()
        {
            // Builds the controls declared in the XAML, so nothing may use them before this call.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Cyribex.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyribex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssistanceView : ContentPage
    {
        public AssistanceView()
        {
            // Builds the page's controls from its XAML markup.
            InitializeComponent();
        }
    }
}

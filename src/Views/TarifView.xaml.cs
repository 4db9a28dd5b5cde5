using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyribex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TarifView : ContentPage
    {
        public TarifView()
        {
            // The XAML sets ViewModelLocator.AutoWireViewModel, which binds TarifViewModel.
            InitializeComponent();
        }
    }
}

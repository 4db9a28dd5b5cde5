/*
 * Xamarin.Forms page whose constructor only builds its layout from the XAML markup.
 */
using Cyribex.Services;
using Cyribex.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyribex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AgenceView : ContentPage
	{
        public AgenceView()
        {
            // Creates the XAML-declared controls, so named elements are usable only after this
            // call.
            InitializeComponent();
           
        }
       

    }

}

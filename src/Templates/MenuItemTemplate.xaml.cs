/*
 * Code-behind for a ContentView whose content comes from its compiled XAML, which
 * InitializeComponent loads in the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyribex.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuItemTemplate : ContentView
    {
        public MenuItemTemplate()
        {
            InitializeComponent();
        }
    }
}

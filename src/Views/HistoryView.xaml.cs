/*
 * Code-behind for a Xamarin.Forms page that only builds its XAML-declared layout when it is
 * constructed.
 */
using System.Net.Http;
using System.Net.Http.Headers;

using Newtonsoft.Json;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Acr.UserDialogs;

using Cyribex.Utility;

namespace Cyribex.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class HistoryView : ContentPage
    {
        public HistoryView ()
        {

            // Named XAML elements stay null until this call loads the markup.
            InitializeComponent ();
        }
    }
}

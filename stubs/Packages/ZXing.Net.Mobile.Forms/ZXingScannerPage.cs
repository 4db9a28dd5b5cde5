// Stand-in for the ZXing.Net.Mobile.Forms camera scanner (not served here; there is no camera):
// the page holds an entry and a button that reports the typed code as the scan result.
using Xamarin.Forms;
using ZXing;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerPage : ContentPage
    {
        public delegate void ScanResultDelegate(Result result);

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; } = true;

        public ZXingScannerPage()
        {
            Title = "SCANNER";
            var code = new Entry { Placeholder = "Code" };
            var scan = new Button { Text = "SCANNER" };
            scan.Clicked += (sender, e) =>
            {
                if (IsScanning && !string.IsNullOrWhiteSpace(code.Text))
                    OnScanResult?.Invoke(new Result(code.Text.Trim(), null, null, BarcodeFormat.CODE_128));
            };
            Content = new StackLayout { Children = { code, scan } };
        }
    }
}

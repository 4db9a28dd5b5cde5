/*
 * Keeps a delivery code that the user types or scans, and opens the tracking result for it. It
 * also drives a three-tab bar whose colors come from application resources. GoCommand and
 * ScanCommand both hand the code as a string to ResultatSuiviViewModel. Each tab handler
 * highlights one tab and clears the other two. Tabs 2 and 3 also navigate to TarifViewModel and
 * AgenceViewModel, while tab 1 only recolors. The constructor runs the tab-1 handler, so the
 * "CustomBlueColor" and "TransparentColor" resources must exist before this view model is built.
 */
using System;
using System.Windows.Input;
using Cyribex.Contracts.Services.General;
using Cyribex.ViewModels.Base;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace Cyribex.ViewModels
{
    public class HomeViewModel : ViewModelBase
    {
        /// <summary>
        /// Sent as navigation data to ResultatSuiviViewModel, which casts it to string.
        /// </summary>
        private string _codeLivraison;
        /// <summary>
        /// After any tab handler runs, exactly one of these three holds CustomBlueColor and the
        /// other two hold TransparentColor.
        /// </summary>
        private Color _colorTap1;
        private Color _colorTap2;
        private Color _colorTap3;

        public HomeViewModel(IConnectionService connectionService, INavigationService navigationService, IDialogService dialogService) : base(connectionService, navigationService, dialogService)
        {
            // Sets the starting highlight without navigating, because the tab-1 handler has no
            // navigation call.
            On_Grid_Select_Tab1_Tapped();
        }

        public string CodeLivraison
        {
            get => _codeLivraison;
            set
            {
                _codeLivraison = value;
                OnPropertyChanged();
            }
        }
        public ICommand ScanCommand => new Command(OnScan); 
        public ICommand GoCommand => new Command(OnGoScan);

        private async void OnGoScan()
        {
            // IsNullOrEmpty rejects only null and "", so a code of spaces such as "  " is passed
            // on unchanged.
            if (!string.IsNullOrEmpty(CodeLivraison) )
                await _navigationService.NavigateToAsync<ResultatSuiviViewModel>(CodeLivraison);
            else
                await _dialogService.ShowDialog("Merci de saisir votre code ou le scanner","Information","OK");
        }

        /// <summary>
        /// IsBusy is set before the scanner page opens and cleared when a result arrives or the
        /// scanner page goes away without one.
        /// </summary>
        private async void OnScan()
        {
            IsBusy = true;
            var ScannerPage  = new ZXingScannerPage();
            ScannerPage.Disappearing += (sender, e) => IsBusy = false;

            // ReSharper disable once ImplicitlyCapturedClosure
            ScannerPage.OnScanResult += result =>
            {
                // Stopping the scan after the first result keeps the camera from decoding more
                // frames and raising this handler again.
                ScannerPage.IsScanning = false;
                IsBusy = false;

                // Navigation is posted to the main thread because it changes the UI and this
                // callback is not guaranteed to run there.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (result != null)
                    {
                        // The result's string form takes the same route as a typed code in
                        // OnGoScan.
                        _navigationService.NavigateToAsync<ResultatSuiviViewModel>(result.ToString());
                    }
                });
            };

            // Both handlers are attached before the page is pushed, so a result or a dismissal
            // right after it opens is still seen.
            await _navigationService.Navigate(ScannerPage);
        }

        public Color ColorTap1
        {
            get => _colorTap1;
            set
            {
                _colorTap1 = value;
                OnPropertyChanged();
            }
        }
        public Color ColorTap2
        {
            get => _colorTap2;
            set
            {
                _colorTap2 = value;
                OnPropertyChanged();
            }
        }
        public Color ColorTap3
        {
            get => _colorTap3;
            set
            {
                _colorTap3 = value;
                OnPropertyChanged();
            }
        }
        public ICommand Grid_Select_Tab1_Tapped => new Command(On_Grid_Select_Tab1_Tapped);
        public ICommand Grid_Select_Tab2_Tapped => new Command(On_Grid_Select_Tab2_Tapped);
        public ICommand Grid_Select_Tab3_Tapped => new Command(On_Grid_Select_Tab3_Tapped);

        private void On_Grid_Select_Tab1_Tapped()
        {
            // The casts require both resources to be Color values.
            ColorTap1 = (Color) Application.Current.Resources["CustomBlueColor"];
            ColorTap2 = (Color)Application.Current.Resources["TransparentColor"];   
            ColorTap3 = (Color)Application.Current.Resources["TransparentColor"];      
        }

        private void On_Grid_Select_Tab2_Tapped()
        {
            ColorTap1 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap2 = (Color)Application.Current.Resources["CustomBlueColor"];
            ColorTap3 = (Color)Application.Current.Resources["TransparentColor"];
            // The colors change before navigation starts, so the bar already shows the Tarif tab.
            _navigationService.NavigateToAsync<TarifViewModel>();
        }
        
        private void On_Grid_Select_Tab3_Tapped()
        {
            ColorTap1 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap2 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap3 = (Color)Application.Current.Resources["CustomBlueColor"];
            // The same pattern as tab 2, with AgenceViewModel as the target.
            _navigationService.NavigateToAsync<AgenceViewModel>();
        }
    }
}

/*
 * Backs a complaint form with six text fields, a form toggle, a phone shortcut and a barcode scan
 * that fills the code field. Sending first checks nom, prenom and telephone. It then packs all six
 * fields into a JObject and passes it to the complaint data service. On success it confirms,
 * clears the fields and hides the form. IsBusy is raised at the start of a send and lowered on
 * every exit path, including the validation failures inside ValidateInfos.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyribex.Contracts.Services.Data;
using Cyribex.Contracts.Services.General;
using Cyribex.ViewModels.Base;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace Cyribex.ViewModels
{
    public class ReclamationViewModel : ViewModelBase
    {
        private readonly IPhoneService _phoneService;
        private readonly IReclamationDataService _reclamationDataService;
        private string _nom;
        private string _prenom;
        private string _email;
        private string _telephone;
        private string _code;
        private string _reclamation;
        
        /// <summary>
        /// True shows the mail form. ShowMailFormulaire sets it, and HideMailFormulaire and a
        /// successful send clear it.
        /// </summary>
        private bool _isSend;

        public ReclamationViewModel(
            IConnectionService connectionService,
            IPhoneService phoneService,
            IReclamationDataService reclamationDataService,
            INavigationService navigationService,
            IDialogService dialogService) : base(connectionService, navigationService, dialogService)
        {
            _phoneService = phoneService;
            _reclamationDataService = reclamationDataService;
        }

        public string Nom
        {
            get => _nom;
            set
            {
                // Every setter here checks for equality first, so assigning the same value again
                // raises no PropertyChanged.
                if(_nom == value)
                    return;
                _nom = value;
                OnPropertyChanged();
            }
        }
        public bool IsSend
        {
            get => _isSend;
            set
            {
                if (_isSend == value)
                    return;
                _isSend = value;
                OnPropertyChanged();
            }
        }

        public string Prenom
        {
            get => _prenom;
            set
            {
                if (_prenom == value)
                    return;
                _prenom = value;
                OnPropertyChanged();
            }
        }

        public string Email
        {
            get => _email;
            set
            {
                if(_email == value)
                    return;
                _email = value;
                OnPropertyChanged();
            }
        }

        public string Telephone
        {
            get => _telephone;
            set
            {
                if(_telephone == value)
                    return;
                _telephone = value;
                OnPropertyChanged();
            }
        }

        public string Code
        {
            get => _code;
            set
            {
                if(_code == value)
                    return;
                _code = value;
                OnPropertyChanged();
            }
        }

        public string Reclamation
        {
            get => _reclamation;
            set
            {
                if(_reclamation == value)
                    return;
                _reclamation = value;
                OnPropertyChanged();
            }
        }

        public ICommand CallPhone => new Command(OnCallPhone);
        public ICommand SendReclamation => new Command(OnSendReclamation);
        public ICommand ShowMailFormulaire => new Command(() => IsSend = true);
        /// <summary>
        /// Hiding the form also clears every field, so a cancelled draft is thrown away.
        /// </summary>
        public ICommand HideMailFormulaire => new Command(() =>
        {
            IsSend = false;
            InitInfos();
        });
        public ICommand ScanCode => new Command(OnScan);

        private async void OnScan()
        {
            var ScannerPage  = new ZXingScannerPage();
            // Unlike the home screen's scan, this one doesn't touch IsBusy and has no Disappearing
            // handler.
            ScannerPage.OnScanResult += result =>
            {
                ScannerPage.IsScanning = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (result != null)
                    {
                        Code = result.ToString();
                        // Going back pops the scanner page, so the user returns to the form with
                        // Code already filled.
                        _navigationService.NavigateBackAsync();
                    }
                });
            };

            await _navigationService.Navigate(ScannerPage);
        }

        private async void OnSendReclamation()
        {
            try
            {
                // Raised before validation. ValidateInfos lowers it itself on failure, because the
                // early return below doesn't.
                IsBusy = true;
                var validateInfos = await ValidateInfos();
                if(!validateInfos)
                    return;
                // The keys are the field names the service receives, and Code goes under
                // "codeEnvoi". Email, Code and Reclamation aren't validated, so they may be null
                // or empty here.
                var infos = new JObject
                {
                    ["reclamation"] = Reclamation,
                    ["email"] = Email,
                    ["nom"] = Nom,
                    ["prenom"] = Prenom,
                    ["telephone"] = Telephone,
                    ["codeEnvoi"] = Code
                };

                var success = await _reclamationDataService.SendReclamationAsync(infos);
                // On failure the fields are left filled, so the user can send again without
                // retyping.
                if (!success)
                {
                    IsBusy = false;
                    await _dialogService.ShowDialog("Service indisponible !", "Erreur", "OK");
                }
                else
                {
                    IsBusy = false;
                    await _dialogService.ShowDialog("Votre réclamation a été prise en charge","Information","OK");
                    // Clearing and hiding happen only on success, after the confirmation dialog
                    // call returns.
                    InitInfos();
                    IsSend = false;
                }
            }
            catch (Exception e)
            {
                IsBusy = false;
                await _dialogService.ShowDialog("Service indisponible !", "Erreur", "OK");
            }
        }

        /// <summary>
        /// Sets the fields to empty strings, not null. Because of the setters' equality checks,
        /// fields that are already empty raise no PropertyChanged.
        /// </summary>
        private void InitInfos()
        {
            Nom = string.Empty;
            Prenom = string.Empty;
            Telephone = string.Empty;
            Code = string.Empty;
            Email = string.Empty;
            Reclamation = string.Empty;
        }
        /// <summary>
        /// The checks run in order and stop at the first missing field, each with its own message.
        /// If both Nom and Telephone are empty, only the name message appears. Email, Code and
        /// Reclamation are not checked.
        /// </summary>
        private async Task<bool> ValidateInfos()
        {
            if (string.IsNullOrEmpty(Nom))
            {
                IsBusy = false;
                await _dialogService.ShowDialog("Merci de saisir votre nom", "Erreur", "OK");
                return false;
            }

            if (string.IsNullOrEmpty(Prenom))
            {
                IsBusy = false;
                await _dialogService.ShowDialog("Merci de saisir votre prénom", "Erreur", "OK");
                return false;
            }
            if (string.IsNullOrEmpty(Telephone))
            {
                IsBusy = false;
                await _dialogService.ShowDialog("Merci de saisir votre numéro de téléphone", "Erreur", "OK");
                return false;
            }
            return true;
        }
        private void OnCallPhone()
        {
            // No number is passed, so the number dialled is chosen inside the phone service.
            _phoneService.MakePhoneCall();
        }
    }
}

/*
 * Backs a tariff search screen. InitializeAsync loads countries, cities and packaging services,
 * puts the screen in national mode and resets the form; the checkboxes switch between national and
 * international mode, and each switch resets the form again. The search command validates the
 * inputs and normalises the weight text to a dot decimal. In national mode it fetches one tariff
 * for the weight; in international mode it fetches a list for the chargeable weight and the
 * destination country code. Both results are turned into display strings. IsBusy and IsResult
 * frame every operation, and three tab handlers recolour the tab backgrounds; two of them also
 * navigate.
 */
using Cyribex.Contracts.Services.Data;
using Cyribex.Contracts.Services.General;
using Cyribex.Extensions;
using Cyribex.Models;
using Cyribex.ViewModels.Base;
using Polly;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Cyribex.ViewModels
{
    public class TarifViewModel : ViewModelBase
    {
        readonly IPaysDataService _paysDataService;
        readonly IVillesDataService _villesDataService;
        readonly IProduitsDataService _produitsDataService;
        readonly ITarifsDataService _tarifsDataService;
        readonly IServicesDataService _servicesDataService;
        readonly ITaxesDataService _taxesDataService;

        private ObservableCollection<Pays> _pays;
        private ObservableCollection<Villes> _villes;
        private ObservableCollection<ServiceEmballage> _serviceEmballages;

        private ObservableCollection<TarifInternational> _resTarifInternational;
        private ObservableCollection<Produit> _resProduits;

        private TarifNational _resTarifNational;
        private ObservableCollection<Service> _services;
        private Taxe _taxe;
        private Service _selectedService;
        private Pays _selectedPays = null;
        private Villes _selectedVille = null;

        /// <summary>
        /// Background colours of the three tabs; each tab handler sets exactly one of them to
        /// CustomBlueColor and the other two to TransparentColor.
        /// </summary>
        private Color _colorTap1 = new Color();
        private Color _colorTap2 = new Color();
        private Color _colorTap3 = new Color();

        public Color ColorTap1
        {
            get => _colorTap1;
            set
            {
                _colorTap1 = value;
                OnPropertyChanged("ColorTap1");
            }
        }
        public Color ColorTap2
        {
            get => _colorTap2;
            set
            {
                _colorTap2 = value;
                OnPropertyChanged("ColorTap2");
            }
        }
        public Color ColorTap3
        {
            get => _colorTap3;
            set
            {
                _colorTap3 = value;
                OnPropertyChanged("ColorTap3");
            }
        }

        /// <summary>
        /// Each read of a command property builds a new Command instance; the same holds for the
        /// other commands below.
        /// </summary>
        public ICommand Grid_Select_Tab1_Tapped
        {
            get
            {
                return new Command(On_Grid_Select_Tab1_Tapped);
            }
        }
        public ICommand Grid_Select_Tab2_Tapped
        {
            get
            {
                return new Command(On_Grid_Select_Tab2_Tapped);
            }
        }
        public ICommand Grid_Select_Tab3_Tapped
        {
            get
            {
                return new Command(On_Grid_Select_Tab3_Tapped);
            }
        }

        /// <summary>
        /// Highlights tab 1 and starts navigation to HomeViewModel without awaiting it, so the
        /// handler returns before navigation completes.
        /// </summary>
        private void On_Grid_Select_Tab1_Tapped()
        {
            ColorTap1 = (Color)Application.Current.Resources["CustomBlueColor"];
            ColorTap2 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap3 = (Color)Application.Current.Resources["TransparentColor"];
            _navigationService.NavigateToAsync<HomeViewModel>();
        }

        /// <summary>
        /// Highlights tab 2 without navigating; the constructor calls this, so the screen opens
        /// with the middle tab selected.
        /// </summary>
        private void On_Grid_Select_Tab2_Tapped()
        {
            ColorTap1 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap2 = (Color)Application.Current.Resources["CustomBlueColor"];
            ColorTap3 = (Color)Application.Current.Resources["TransparentColor"];
        }

        /// <summary>
        /// Highlights tab 3 and starts navigation to AgenceViewModel without awaiting it.
        /// </summary>
        private void On_Grid_Select_Tab3_Tapped()
        {
            ColorTap1 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap2 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap3 = (Color)Application.Current.Resources["CustomBlueColor"];
            _navigationService.NavigateToAsync<AgenceViewModel>();
        }

        #region [Getter/Setter]
        /// <summary>
        /// List heights derived from row counts: 60 per international tariff row and 44 per
        /// packaging service.
        /// </summary>
        int _hProduits;
        public int HProduits
        {
            get => _hProduits;
            set
            {
                _hProduits = value;
                OnPropertyChanged("HProduits");
            }
        }
        int _hServiceEmballages;
        public int HServiceEmballages
        {
            get => _hServiceEmballages;
            set
            {
                _hServiceEmballages = value;
                OnPropertyChanged("HServiceEmballages");
            }
        }

        /// <summary>
        /// Dimensions and weight stay as raw entry text and are parsed only when a search runs.
        /// </summary>
        string _largeur;
        public string Largeur
        {
            get => _largeur;
            set
            {
                _largeur = value;
                OnPropertyChanged("Largeur");
            }
        }
        string _hauteur;
        public string Hauteur
        {
            get => _hauteur;
            set
            {
                _hauteur = value;
                OnPropertyChanged("Hauteur");
            }
        }
        string _longueur;
        public string Longueur
        {
            get => _longueur;
            set
            {
                _longueur = value;
                OnPropertyChanged("Longueur");
            }
        }
        string _poids;
        public string Poids
        {
            get => _poids;
            set
            {
                _poids = value;
                OnPropertyChanged("Poids");
            }
        }
        public ObservableCollection<Villes> Villes
        {
            get => _villes;
            set
            {
                _villes = value;
                OnPropertyChanged("Villes");
            }
        }
        public ObservableCollection<ServiceEmballage> ServiceEmballages
        {
            get => _serviceEmballages;
            set
            {
                _serviceEmballages = value;
                OnPropertyChanged("ServiceEmballages");
            }
        }
        public ObservableCollection<Pays> Pays
        {
            get => _pays;
            set
            {
                _pays = value;
                OnPropertyChanged("Pays");
            }
        }

        public ObservableCollection<TarifInternational> ResTarifInternationals
        {
            get => _resTarifInternational;
            set
            {
                _resTarifInternational = value;
                OnPropertyChanged("ResTarifInternationals");
            }
        }
        public ObservableCollection<Produit> ResProduits
        {
            get => _resProduits;
            set
            {
                _resProduits = value;
                OnPropertyChanged("ResProduits");
            }
        }

        public TarifNational ResTarifNational
        {
            get => _resTarifNational;
            set
            {
                _resTarifNational = value;
                OnPropertyChanged("ResTarifNational");
            }
        }
        public ObservableCollection<Service> Services
        {
            get => _services;
            set
            {
                _services = value;
                OnPropertyChanged("Services");
            }
        }

        /// <summary>
        /// Chooses national or international mode; it decides which fields ValidateInfos requires
        /// and which tariff lookup the search makes.
        /// </summary>
        bool _isNational;
        public bool IsNational
        {
            get => _isNational;
            set
            {
                _isNational = value;
                OnPropertyChanged("IsNational");
            }
        }
        bool _isEmballage;
        public bool IsEmballage
        {
            get => _isEmballage;
            set
            {
                _isEmballage = value;
                OnPropertyChanged("IsEmballage");
            }
        }

        /// <summary>
        /// Becomes true only after a search returns a result; every failure path and the dismiss
        /// tap set it back to false.
        /// </summary>
        bool _isResult;
        public bool IsResult
        {
            get => _isResult;
            set
            {
                _isResult = value;
                OnPropertyChanged("IsResult");
            }
        }
        public Villes SelectedVille
        {
            get => _selectedVille;
            set
            {
                _selectedVille = value;
                OnPropertyChanged("SelectedVille");
            }
        }
        public Pays SelectedPays
        {
            get => _selectedPays;
            set
            {
                _selectedPays = value;
                OnPropertyChanged("SelectedPays");
            }
        }
        public Service SelectedService
        {
            get => _selectedService;
            set
            {
                _selectedService = value;
                OnPropertyChanged("SelectedService");
            }
        }
        public Taxe Taxe
        {
            get => _taxe;
            set
            {
                _taxe = value;
                OnPropertyChanged("Taxe");
            }
        }

        public ICommand Btn_Chercher_Tapped
        {
            get
            {
                return new Command(On_Btn_Chercher_Tapped);
            }
        }
        /// <summary>
        /// Each checkbox command passes the mode it stands for, and On_CheckBox_Tapped ignores a
        /// tap on the mode that is already active.
        /// </summary>
        public ICommand CheckBox_National_Tapped
        {
            get
            {
                return new Command(() =>
                {
                    On_CheckBox_Tapped(true);
                });
            }
        }
        public ICommand CheckBox_International_Tapped
        {
            get
            {
                return new Command(() =>
                {
                    On_CheckBox_Tapped(false);
                });
            }
        }
        public ICommand Grid_DisableResultTap_Command
        {
            get
            {
                return new Command(On_DisableResult_Tapped);
            }
        }

        /// <summary>
        /// Opens the packaging panel only when at least one packaging service was loaded; a null or
        /// empty list leaves IsEmballage as it is.
        /// </summary>
        public ICommand ShowServiceEmballage => new Command(() =>
                   {
                       if (ServiceEmballages == null || ServiceEmballages.Count == 0)
                           return;
                       IsEmballage = true;
                   });

        #region [Methodes C]
        private void On_DisableResult_Tapped()
        {
            // The chained assignment sets IsEmballage first and then IsResult, raising a change
            // notification for each.
            IsResult = IsEmballage = false;
        }
        /// <summary>
        /// Because this is async void, exceptions cannot reach the command's caller, so the outer
        /// catch turns every unhandled failure, including network and dimension-parse errors, into
        /// the "Service Indisponible" dialog.
        /// </summary>
        private async void On_Btn_Chercher_Tapped()
        {
            try
            {
                IsBusy = true;
                // ValidateInfos has already shown its own message, so this branch only clears the
                // busy flag.
                if (!await ValidateInfos())
                {
                    IsBusy = false;
                    return;
                }
                decimal poids = 0;
                // The normalised text is written back to Poids, so the entry shows a dot and the
                // later double parse reads it too; "2,5" becomes "2.5" and parses as 2.5.
                if (Poids.Contains(","))
                    Poids = Poids.Replace(',', '.');
                try
                {
                    // A bad weight gets its own dialog here and does not fall through to the
                    // generic outer catch.
                    poids = decimal.Parse(Poids, CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    await _dialogService.ShowDialog("Merci de saisir un poids valide", "Erreur", "OK");
                    IsResult = false;
                    IsBusy = false;
                    return;
                }
                // Decimal rounding to three places defaults to round-half-to-even: 1.23456 gives
                // 1.235, while the midpoint 1.2345 gives 1.234.
                poids = Math.Round(poids, 3);

                if (IsNational)
                {
                    // The national lookup takes the weight as a decimal; a null result means no
                    // tariff was found, and otherwise the TTC price and the CRBT fee are folded
                    // into two display strings with line breaks.
                    var resulTn = await _tarifsDataService.GetTarifNational(poids);
                    ResTarifNational = resulTn == null ? null : new TarifNational
                    {
                        libelle_produit = resulTn.libelle_produit + " sans CRBT : \n " + resulTn.tarif_ttc + " Dh",
                        Frais_Paiement = "* Frais de Paiement à la liraison (CRBT) : \n" + resulTn.crbt + " Dh"
                    };
                    // Only a null service result can make this null, because the object built
                    // above is never null.
                    if (ResTarifNational == null)
                    {
                        IsResult = false;
                        IsBusy = false;
                        await _dialogService.ShowDialog("Résultat introuvable", "Information" , "OK");
                        return;
                    }
                    IsResult = true;
                    IsBusy = false;
                    return;
                }
                // Each dimension is in centimetres, as entered.
                int l = int.Parse(Longueur);
                // These parse with the current culture and accept only whole numbers, so an entry
                // such as "12.5" throws and ends in the outer catch's dialog.
                int la = int.Parse(Largeur);
                int h = int.Parse(Hauteur);
                 // The weight is parsed again as a double so it can be compared with the
                 // volumetric weight; the invariant culture accepts the dot that was written back
                 // above.
                 double pd = double.Parse(Poids, CultureInfo.InvariantCulture);
                pd = Math.Round(pd, 3);
                // The product is integer arithmetic, so the division by 5000 truncates before the
                // conversion to double. For 10×20×30 the volume is 6,000 cm³, and /5000 = 1.
                double v = (l * la * h) / 5000;
                // Chargeable weight is the larger of actual and volumetric weight. It is sent to
                // the service as text written with a dot whatever the device's culture.
                double pf = pd > v ? pd : v;
                
                // ValidateInfos has already ensured SelectedPays is non-null with a nonzero
                // codepays. For an actual weight of 0.8 and a 10×20×30 parcel, the volumetric
                // weight is 1, so "1" is sent.
                var r = await _tarifsDataService.GetTarifInternational(pf.ToString(CultureInfo.InvariantCulture), SelectedPays.codepays);
                // A null response and an empty list both lead to the "Résultat introuvable"
                // dialog.
                ResTarifInternationals = r != null ? r.ToObservableCollection() : null;
                if (ResTarifInternationals == null || ResTarifInternationals.Count == 0)
                {
                    IsResult = false;
                    IsBusy = false;
                    await _dialogService.ShowDialog("Résultat introuvable", "Information", "OK");
                    return;
                }
                // Fills each row's display amount from its tariff; a tarif of 150 becomes "150
                // Dh".
                foreach (var res in ResTarifInternationals)
                {
                    res.montantttc = $"{res.tarif} Dh";
                }
                // Three tariff rows give a list height of 180.
                HProduits = ResTarifInternationals.Count * 60;
                IsResult = true;
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsResult = false;
                IsBusy = false;
                await _dialogService.ShowDialog("Service Indisponible", "Erreur", "OK");
            }
        }
        /// <summary>
        /// sender is the mode the tapped checkbox stands for, not an event source; when it differs
        /// from the current mode, the mode flips and the form is reset.
        /// </summary>
        private async void On_CheckBox_Tapped(bool sender)
        {
            // The condition is equivalent to sender == IsNational, that is, a tap on the mode that
            // is already active.
            if ((sender && IsNational) || (!sender && !IsNational))
                return;
            IsBusy = true;
            IsNational = !IsNational;
            await InitComponents();
            IsBusy = false;
        }
        /// <summary>
        /// Checks the required fields in a fixed order and stops at the first missing one with its
        /// own dialog. Weight is always required, while the country and the three dimensions are
        /// required only in international mode. Only presence is checked here; format errors
        /// surface during the search.
        /// </summary>
        private async Task<bool> ValidateInfos()
        {
            if (string.IsNullOrEmpty(Poids))
            {
                await _dialogService.ShowDialog("Merci de saisir le poids", "Erreur", "OK");
                return false;
            }
            if (!IsNational)
            {
                // A codepays of 0 counts as no destination selected.
                if (SelectedPays == null || SelectedPays.codepays == 0)
                {
                    await _dialogService.ShowDialog("Merci de sélectionner le pays de destination", "Erreur", "OK");
                    return false;
                }
                if (string.IsNullOrEmpty(Hauteur))
                {
                    await _dialogService.ShowDialog("Merci de saisir la hauteur", "Erreur", "OK");
                    return false;
                }
                if (string.IsNullOrEmpty(Largeur))
                {
                    await _dialogService.ShowDialog("Merci de saisir la largeur", "Erreur", "OK");
                    return false;
                }
                if (string.IsNullOrEmpty(Longueur))
                {
                    await _dialogService.ShowDialog("Merci de saisir la longueur", "Erreur", "OK");
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Puts placeholder selections in place and blanks the four entry fields; with no await
        /// inside, it finishes synchronously even though it is declared async.
        /// </summary>
        private async Task InitComponents()
        {
            // The placeholders are newly created objects, so they are not items of the loaded
            // Villes or Pays collections.
            SelectedVille = new Villes() { nomville = "Agadir" };
            SelectedPays = new Pays() { nompays = "International" };
            Poids = Hauteur = Largeur = Longueur = "";
        }
        #endregion
        #endregion

        #region [Constructor /Override Method]
        public TarifViewModel(
            IConnectionService connectionService,IPaysDataService paysDataService, IVillesDataService villesDataService, 
            IProduitsDataService produitsDataService, ITarifsDataService tarifsDataService, IServicesDataService servicesDataService,
            ITaxesDataService taxesDataService, INavigationService navigationService, IDialogService dialogService
            )
            : base(connectionService, navigationService, dialogService)
        {
            _paysDataService = paysDataService;
            _tarifsDataService = tarifsDataService;
            _villesDataService = villesDataService;
            _produitsDataService = produitsDataService;
            _servicesDataService = servicesDataService;
            _taxesDataService = taxesDataService;
            // Applies tab 2's colours before any data loads.
            On_Grid_Select_Tab2_Tapped();
        }

        /// <summary>
        /// Switches to national mode first, then loads countries, cities and packaging services one
        /// after another, and finally resets the form. A failure in any load skips the remaining
        /// steps and shows "Service Indisponible"; collections loaded before the failure keep their
        /// values.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                IsBusy = true;
                IsNational = true;
                Pays = (await _paysDataService.GetAllPaysAsync()).ToObservableCollection();
                Villes = (await _villesDataService.GetAllVillesAsync()).ToObservableCollection();
                ServiceEmballages = (await _servicesDataService.GetServiceEmballagesAsync()).ToObservableCollection();
                // Five packaging services give a height of 5 × 44 = 220, and a null or empty list
                // gives 0.
                HServiceEmballages = ServiceEmballages != null && ServiceEmballages.Count > 0 ? ServiceEmballages.Count : 0;
                HServiceEmballages = HServiceEmballages * 44;
                await InitComponents();
                IsBusy = false;
            }
            catch(Exception ex)
            {
                IsBusy = false;
                await _dialogService.ShowDialog("Service Indisponible", "Erreur", "OK");
            }
        }
        #endregion
    }
}

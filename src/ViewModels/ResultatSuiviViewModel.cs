/*
 * Loads and shows tracking for a single delivery code that arrives as navigation data.
 * InitializeAsync fetches the detail record (weight and product), the list of events and the full
 * agency list. For each event it builds a Tracking entry: it splits the date into date and time,
 * matches the event's site code to an agency for coordinates and name, and sorts it as delivered
 * or in progress. The first event's etat becomes Statut. The "Infos.Indisponibles" value or any
 * exception shows "Envoi inexistant" and returns Home; otherwise an Historique entry is recorded.
 * It also holds a pair of detail-panel flags and the same three-tab bar as HomeViewModel.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyribex.Contracts.Services.Data;
using Cyribex.Contracts.Services.General;
using Cyribex.Extensions;
using Cyribex.Models;
using Cyribex.ViewModels.Base;
using Xamarin.Forms;

namespace Cyribex.ViewModels
{
    public class ResultatSuiviViewModel : ViewModelBase
    {
        private string _codeLivraison;
        /// <summary>
        /// IsOpenClientDetail and IsCloseClientDetail are always set as a pair with opposite
        /// values, by both tap handlers and by InitializeAsync.
        /// </summary>
        private bool _isOpenClientDetail;
        private string _statut;
        private bool _isCloseClientDetail;
        private string _produit;
        private string _poids;
        private ObservableCollection<Tracking> _tracking;
        private readonly ITrackingDataService _trackingDataService;
        private readonly IHistoriquesDataService _historiquesDataService;
        private readonly IAgencesDataService _agencesDataService;

        public ResultatSuiviViewModel(IAgencesDataService agencesDataService,IHistoriquesDataService historiquesDataService, ITrackingDataService trackingDataService, IConnectionService connectionService, INavigationService navigationService, IDialogService dialogService) : base(connectionService, navigationService, dialogService)
        {
            _trackingDataService = trackingDataService;
            _agencesDataService = agencesDataService;
            _historiquesDataService = historiquesDataService;
            // The first tab is highlighted at construction, without navigating.
            ColorTap1 = (Color)Application.Current.Resources["CustomBlueColor"];
            ColorTap2 = ColorTap3 = (Color)Application.Current.Resources["TransparentColor"];
        }
        public ICommand Grid_MoreInfo_Tapped => new Command(OnGrid_MoreInfo_Tapped);
        public ICommand Grid_CloseInfo_Tapped => new Command(OnGrid_CloseInfo_Tapped);

        public ObservableCollection<Tracking> Tracking
        {
            get => _tracking;
            set
            {
                _tracking = value;
                OnPropertyChanged();
            }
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

        public bool IsOpenClientDetail
        {
            get => _isOpenClientDetail;
            set
            {
                _isOpenClientDetail = value;
                OnPropertyChanged();
            }
        }

        public string Statut
        {
            get => _statut;
            set
            {
                _statut = value;
                OnPropertyChanged();
            }
        }

        public bool IsCloseClientDetail
        {
            get => _isCloseClientDetail;
            set
            {
                _isCloseClientDetail = value;
                OnPropertyChanged();
            }
        }

        public string Produit
        {
            get => _produit;
            set
            {
                _produit = value;
                OnPropertyChanged();
            }
        }

        public string Poids
        {
            get => _poids;
            set
            {
                _poids = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Swaps the two detail flags together, so exactly one stays true.
        /// </summary>
        private void OnGrid_MoreInfo_Tapped(object obj)
        {
            IsCloseClientDetail = true;
            IsOpenClientDetail = false;
        }
        private void OnGrid_CloseInfo_Tapped(object obj)
        {
            IsCloseClientDetail  = false;
            IsOpenClientDetail = true;
        }

        #region Gestion menu
        private Color _colorTap1;
        private Color _colorTap2;
        private Color _colorTap3;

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
            ColorTap1 = (Color)Application.Current.Resources["CustomBlueColor"];
            ColorTap2 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap3 = (Color)Application.Current.Resources["TransparentColor"];
            // Unlike tab 1 on HomeViewModel, this one navigates, returning to HomeViewModel.
            _navigationService.NavigateToAsync<HomeViewModel>();
        }

        private void On_Grid_Select_Tab2_Tapped()
        {
            ColorTap1 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap2 = (Color)Application.Current.Resources["CustomBlueColor"];
            ColorTap3 = (Color)Application.Current.Resources["TransparentColor"];
            _navigationService.NavigateToAsync<TarifViewModel>();
        }

        private void On_Grid_Select_Tab3_Tapped()
        {
            ColorTap1 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap2 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap3 = (Color)Application.Current.Resources["CustomBlueColor"];
            _navigationService.NavigateToAsync<AgenceViewModel>();
        }
        #endregion

        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                IsBusy = true;
                // The data must be a string. Any other type throws InvalidCastException, which the
                // catch below reports as "Envoi inexistant".
                CodeLivraison = (string)navigationData;
                // Each load starts with IsOpenClientDetail true, whatever state was left from a
                // previous view.
                IsCloseClientDetail  = false;
                IsOpenClientDetail = true;

                var trackingDetail = await _trackingDataService.GetTrackingDetailCodeBordereau(CodeLivraison);
                // Appends " kg" to the weight's string form, so a weight of 2.5 gives "2.5 kg" and
                // a null weight gives " kg".
                Poids = trackingDetail.poids + " kg";
                Produit = trackingDetail.libelle_produit;

                var track = await _trackingDataService.GetTrackingCodeBordereau(CodeLivraison);
                // The whole agency list is fetched once and then searched in memory for every
                // event.
                var gpsAgences = await _agencesDataService.GetAllAgencesAsync();

                // date_etat is split on single spaces. "A B" gives date "A" and time "B", a value
                // with no space gives time "-", and "A  B" with two spaces gives an empty time. A
                // null date_etat throws and lands in the catch.
                var listtrack = (from item in track let itemdate = item.date_etat.Split(' ') select new Tracking
                {
                    id_statut = item.id_statut,
                    code_bordereau = item.code_bordereau,
                    code_sitebam = item?.code_sitebam,
                    anomalie = item.anomalie,
                    date_etat = item.date_etat,
                    date_etat_affichage = itemdate[0],
                    time_etat = itemdate.Count()>1? itemdate[1] : "-",
                    etat = item.etat,
                    libelle_service = item?.libelle_service,
                    lieu = item.lieu,
                    mesureanomalie = item.mesureanomalie,
                    latitude = gpsAgences.Where(x=>x.Codeagence == item?.code_sitebam).Select(x=>x.latitude).FirstOrDefault() ?? "",
                    longitude = gpsAgences.Where(x=>x.Codeagence == item?.code_sitebam).Select(x=>x.longitude).FirstOrDefault() ?? "",
                    nom_site_bam = gpsAgences.Where(x=>x.Codeagence == item?.code_sitebam).Select(x=>x.nom_site_bam).FirstOrDefault(),
                    StatutCategory = item.id_statut == "liv" ? StatutType.Livre : StatutType.EnCours
                }).ToList();

                // The status comes from the first event in service order. An empty event list
                // gives null, which passes the check below and is stored and recorded as is.
                var statut = listtrack.Select(x => x.etat).FirstOrDefault();
                if (string.Equals(statut,"Infos.Indisponibles"))
                {
                    IsBusy = false;
                    await _dialogService.ShowDialog("Envoi inexistant", "Erreur", "OK");
                    // The back stack is cleared before going Home, so Back can't return to this
                    // failed result page.
                    _navigationService.ClearBackStack();
                    _navigationService.NavigateToAsync<HomeViewModel>();
                    return;
                }
                Statut = statut;
                Tracking = listtrack.ToObservableCollection();

                var historique = new Historique
                {
                    Status = Statut,
                    Code = CodeLivraison,
                    StatusColor = Statut == "Livré" ? "#fcc506" : "cyan"
                };

                // Each successful load adds one history entry, and IsBusy drops without waiting
                // for the returned task.
                _historiquesDataService.AddHistoriqueAsync(historique);
                IsBusy = false;
            }
            catch (Exception e)
            {
                IsBusy = false;
                await _dialogService.ShowDialog("Envoi inexistant", "Erreur", "OK");
                _navigationService.ClearBackStack();
                _navigationService.NavigateToAsync<HomeViewModel>();
            }
        }
    }
}

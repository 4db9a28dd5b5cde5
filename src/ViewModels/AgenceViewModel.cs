/*
 * Lists nearby offices and lets the user search for one by name. InitializeAsync reads the device
 * position and computes a distance to each office that has both coordinates. It then adds an entry
 * for the user's own position and publishes the eight lowest-distance entries in Agences, with
 * every office name in Villes for the search box. OnSearchAgenceCommand replaces Agences with the
 * first office returned for VilleChoisi. The three tab commands recolour a bottom menu from
 * application colour resources, and the first two also navigate to another page.
 */
using Cyribex.Contracts.Services.Data;
using Cyribex.Contracts.Services.General;
using Cyribex.Extensions;
using Cyribex.Maps;
using Cyribex.Models;
using Cyribex.ViewModels.Base;
using Plugin.Geolocator;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Cyribex.ViewModels
{
    /// <summary>
    /// Agences and Villes are the bindable outputs, and VilleChoisi is the search input that
    /// SearchAgenceCommand reads when it runs.
    /// </summary>
    public class AgenceViewModel : ViewModelBase
    {
        #region Members

        IAgencesDataService _agencesDataService;
        IVillesDataService _villesDataService;
        /// <summary>
        /// Backing value for VilleChoisi, passed unchanged to the office lookup by name.
        /// </summary>
        private string _villeChoisi;

        #endregion

        #region Constructor    

        public AgenceViewModel(
            IConnectionService connectionService,
            IAgencesDataService agencesDataService,
            IVillesDataService villesDataService,
            INavigationService navigationService,
            IDialogService dialogService) : base(connectionService, navigationService, dialogService)
        {
            _agencesDataService = agencesDataService;
            _villesDataService = villesDataService;
            // The tab-3 handler only recolours, so calling it here sets the initial highlight on
            // the third tab without starting any navigation.
            On_Grid_Select_Tab3_Tapped();
        }

        #endregion

        #region Props

        public string VilleChoisi
        {
            get => _villeChoisi;
            set
            {
                _villeChoisi = value;
                OnPropertyChanged("VilleChoisi");
            }
        }

        // Keeps the office names that contain the typed text, case-insensitively, as GetVille in
        // AssistanceViewModel matches; all of them while nothing is typed.
        public Func<string, IEnumerable<string>, IEnumerable<string>> SortingAlgorithm =>
            (text, villes) => string.IsNullOrEmpty(text) ? villes : villes.Where(v => v.ToUpper().Contains(text.ToUpper()));

        #endregion

        #region Gestion menu
        /// <summary>
        /// Each read of this property builds a new Command, so a binding gets a fresh instance each
        /// time it asks.
        /// </summary>
        public ICommand Grid_Select_Tab1_Tapped
        {
            get
            {
                return new Command(On_Grid_Select_Tab1_Tapped);
            }
        }

        Color _colorTap1;
        public Color ColorTap1
        {
            get { return _colorTap1; }
            set
            {
                _colorTap1 = value;
                OnPropertyChanged("ColorTap1");
            }
        }

        public ICommand Grid_Select_Tab2_Tapped
        {
            get
            {
                return new Command(On_Grid_Select_Tab2_Tapped);
            }
        }

        Color _colorTap2;
        public Color ColorTap2
        {
            get { return _colorTap2; }
            set
            {
                _colorTap2 = value;
                OnPropertyChanged("ColorTap2");
            }
        }

        public ICommand Grid_Select_Tab3_Tapped
        {
            get
            {
                return new Command(On_Grid_Select_Tab3_Tapped);
            }
        }

        Color _colorTap3;
        public Color ColorTap3
        {
            get { return _colorTap3; }
            set
            {
                _colorTap3 = value;
                OnPropertyChanged("ColorTap3");
            }
        }

        /// <summary>
        /// Highlights tab 1 and clears the other two, then starts navigation home. The navigation
        /// task is not awaited, so the handler returns as soon as it starts.
        /// </summary>
        void On_Grid_Select_Tab1_Tapped()
        {
            ColorTap1 = (Color)Application.Current.Resources["CustomBlueColor"];
            ColorTap2 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap3 = (Color)Application.Current.Resources["TransparentColor"];
            _navigationService.NavigateToAsync<HomeViewModel>();
        }

        /// <summary>
        /// Same pattern as tab 1, with the highlight on tab 2 and navigation to the tariff page.
        /// </summary>
        void On_Grid_Select_Tab2_Tapped()
        {
            ColorTap1 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap2 = (Color)Application.Current.Resources["CustomBlueColor"];
            ColorTap3 = (Color)Application.Current.Resources["TransparentColor"];
            _navigationService.NavigateToAsync<TarifViewModel>();
        }

        /// <summary>
        /// Only recolours and starts no navigation, which is why the constructor can call it safely
        /// during setup.
        /// </summary>
        void On_Grid_Select_Tab3_Tapped()
        {
            ColorTap1 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap2 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap3 = (Color)Application.Current.Resources["CustomBlueColor"];
        }
        #endregion

        #region Main Page Methods
        public ICommand SearchAgenceCommand
        {
            get { return new Command(OnSearchAgenceCommand); }
        }

        /// <summary>
        /// Looks up offices for VilleChoisi and keeps only the first match, so Agences becomes a
        /// one-item collection. When the lookup is empty, a dialog is shown and Agences keeps its
        /// previous contents. Any exception from the lookup ends in the service-unavailable dialog,
        /// because an async void handler has no caller to report to.
        /// </summary>
        private async void OnSearchAgenceCommand()
        {
            try
            {
                IsBusy = true;
                var agences = new List<GpsAgence>();

                var villes = await _agencesDataService.GetAgencesByVilleAgence(VilleChoisi);

                if(!villes.Any())
                {
                    IsBusy = false;
                    await _dialogService.ShowDialog("Resultat introuvable", "Information", "OK");
                }
                else
                {
                    // Only the first office is shown, even when several offices match the typed
                    // name.
                    agences.Add(villes.FirstOrDefault());
                    this.Agences = agences.ToObservableCollection();
                }
                // Reached on both branches, so the busy flag is cleared whether or not a match was
                // found.
                IsBusy = false;
            }
            catch (Exception)
            {
                IsBusy = false;
                await _dialogService.ShowDialog("Service Indisponible", "Erreur", "OK");
            }
        }

        /// <summary>
        /// Replaced as a whole rather than edited in place, so each assignment raises one change
        /// notification for the whole list.
        /// </summary>
        ObservableCollection<GpsAgence> _agences;
        public ObservableCollection<GpsAgence> Agences
        {
            get
            {
                return _agences;
            }
            set
            {
                _agences = value;
                OnPropertyChanged("Agences");
            }
        }

        /// <summary>
        /// Office names from the last full load, used as the candidates that SortingAlgorithm
        /// filters.
        /// </summary>
        ObservableCollection<string> _villes;
        public ObservableCollection<string> Villes
        {
            get { return _villes; }
            set
            {
                _villes = value;
                OnPropertyChanged("Villes");
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Runs when the page is navigated to. Availability is checked before the enabled state,
        /// and each has its own dialog. Reading the position has a 10 second limit, and any
        /// failure, including that timeout, lands in the catch and shows the service-unavailable
        /// dialog.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                IsBusy = true;

                var locator = CrossGeolocator.Current;
                if (locator.IsGeolocationAvailable)
                {
                    if (locator.IsGeolocationEnabled)
                    {
                        var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));
                        var agences = new List<GpsAgence>();

                        // ToString uses the current culture, so a decimal comma is replaced to let
                        // the invariant parse below read the value; for example 33,57 becomes
                        // 33.57.
                        var myLatitude = position.Latitude.ToString().Replace(",", ".");
                        var myLongitude = position.Longitude.ToString().Replace(",", ".");

                        var bureaux = await _agencesDataService.GetAllAgencesAsync();
                        foreach (var item in bureaux)
                        {
                            // An office is kept only when both coordinates are non-empty; one with a
                            // missing coordinate is not placed on the map.
                            if (item.latitude != "" && item.longitude != "")
                            {
                                // Stored office coordinates are parsed with the invariant format,
                                // where the dot is the decimal separator, and compared with the
                                // device position converted above.
                                var distanceDouble = MapHelper.CalculateDistance(float.Parse(myLatitude, CultureInfo.InvariantCulture.NumberFormat), float.Parse(myLongitude, CultureInfo.InvariantCulture.NumberFormat), float.Parse(item.latitude, CultureInfo.InvariantCulture.NumberFormat), float.Parse(item.longitude, CultureInfo.InvariantCulture.NumberFormat), 'K') / 2;

                                // StatutType.End marks an office, against StatutType.Start for the
                                // user's own entry added after the loop.
                                agences.Add(new GpsAgence
                                {
                                    latitude = item.latitude,
                                    longitude = item.longitude,
                                    nom_site_bam = item.nom_site_bam,
                                    Adresseagence = item.Adresseagence,
                                    Codeagence = item.Codeagence,
                                    Codesgcash = item.Codesgcash,
                                    Type_site_bam = item.Type_site_bam,
                                    Gsm_site_bam = item.Gsm_site_bam,
                                    Telephone_site_bam = item.Telephone_site_bam,
                                    Horairefermsoir = item.Horairefermsoir,
                                    Horaireouvmatin = item.Horaireouvmatin,
                                    Horaireouvsoir = item.Horaireouvsoir,
                                    StatutCategory = StatutType.End,
                                    distance = distanceDouble,
                                });
                            }
                        }

                        // The user's position joins the same list so it is shown alongside the
                        // offices. It is given no distance, so it sorts by that property's default
                        // value.
                        agences.Add(new GpsAgence
                        {
                            latitude = myLatitude.Replace(",", "."),
                            longitude = myLongitude.Replace(",", "."),
                            nom_site_bam = "Ma position",
                            Adresseagence = "Mon adresse",
                            Codeagence = "29550",
                            Codesgcash = "1",
                            StatutCategory = StatutType.Start,
                        });

                        // Sorted by distance and cut to eight entries, with the user's entry
                        // counting toward the eight. For example, ten offices plus the user's
                        // entry make eleven, so three are dropped.
                        this.Agences = agences.OrderBy(x => x.distance).Take(8).ToObservableCollection();
                        // Names come from every office returned, including those skipped above for
                        // a missing coordinate.
                        this.Villes = bureaux.Select(x => x.nom_site_bam).ToObservableCollection();
                        IsBusy = false;
                    }
                    else
                    {
                        IsBusy = false;
                        await _dialogService.ShowDialog("Merci d'activer votre localisation", "Erreur", "OK");
                    }
                }
                else
                {
                    IsBusy = false;
                    await _dialogService.ShowDialog("Merci d'autoriser l'accés a votre localisation", "Erreur", "OK");
                }
            }
            catch (Exception)
            {
                IsBusy = false;
                await _dialogService.ShowDialog("Service Indisponible", "Erreur", "OK");
            }
        }
        #endregion
    }
}

/*
 * Shows the stored tracking history with its count and lets the user delete entries. GetHistory
 * loads all entries and sets NbColis to their count as text. It then replaces Historiques, and
 * shows a dialog when there are no entries or the load fails. A successful delete reloads the
 * whole list through GetHistory rather than removing the item locally. The tab commands recolour a
 * bottom menu, and the first two also navigate to another page.
 */
using Cyribex.Contracts.Services.Data;
using Cyribex.Contracts.Services.General;
using Cyribex.Extensions;
using Cyribex.Models;
using Cyribex.ViewModels.Base;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Cyribex.ViewModels
{
    public class HistoryViewModel : ViewModelBase
    {
        #region Members
        IHistoriquesDataService _historiquesDataService;
        #endregion

        #region Constructor    
        public HistoryViewModel(
            IConnectionService connectionService,
            IHistoriquesDataService historiquesDataService,
			INavigationService navigationService,
			IDialogService dialogService) : base(connectionService, navigationService, dialogService)
        {
            _historiquesDataService = historiquesDataService;
        }

        #endregion

        #region Main Page Methods

        /// <summary>
        /// The history is loaded each time the page is navigated to, so the list reflects the
        /// service at that moment.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            await GetHistory();
        }

        private async Task GetHistory()
        {
            try
            {
                IsBusy = true;
                var _listHistorique = await _historiquesDataService.GetAllHistoriquesAsync();  
                // The count text is 0 for a null or empty result; for example, three entries give
                // 3.
                this.NbColis = (_listHistorique != null && _listHistorique.Count() > 0) ? _listHistorique.Count().ToString() : "0";

                // An empty collection is still assigned, so the list shows nothing rather than
                // entries from an earlier load.
                if(_listHistorique == null || _listHistorique.Count()==0)
                {
                    IsBusy = false;
                    this.Historiques = new ObservableCollection<Historique>();
                    await _dialogService.ShowDialog("Aucun suivi effectué", "Erreur", "OK");
                } else
                {
                    this.Historiques = _listHistorique.ToObservableCollection();
                    IsBusy = false;
                }
            }
            catch (Exception)
            {
                IsBusy = false;
                await _dialogService.ShowDialog("Service Indisponible", "Erreur", "OK");
            }
        }

        /// <summary>
        /// A new tracking request goes through the tab-1 handler, so it also highlights tab 1 and
        /// navigates home.
        /// </summary>
        public ICommand Btn_NouveauSuivi_Tapped { get { return new Command(On_Grid_Select_Tab1_Tapped); } }

        /// <summary>
        /// The command parameter is the code of the entry to delete, passed through as a string.
        /// </summary>
        public ICommand Btn_Delete_Tapped { get { return new Command<string>((code) => On_Btn_Delete_Tapped(code)); } }

        /// <summary>
        /// Null or empty codes are ignored. A true response reloads the list and count through
        /// GetHistory, and a false one shows the service-unavailable dialog.
        /// </summary>
        private async void On_Btn_Delete_Tapped(string code)
        {
            if(code != null && code != string.Empty)
            {
                IsBusy = true;

                var response = await _historiquesDataService.DeleteHistoriqueAsync(code);

                if (response)
                {
                    IsBusy = false;
                    await GetHistory();
                }
                else
                {
                    IsBusy = false;
                    await _dialogService.ShowDialog("Service Indisponible", "Erreur", "OK");
                }
            }
        }

        /// <summary>
        /// Replaced as a whole on each load, so bindings get one change notification per refresh.
        /// </summary>
        ObservableCollection<Historique> _historiques;
        public ObservableCollection<Historique> Historiques
        {
            get
            {
                return _historiques;
            }
            set
            {
                _historiques = value;
                OnPropertyChanged("Historiques");
            }
        }

        /// <summary>
        /// Count held as display text, set together with Historiques in GetHistory.
        /// </summary>
        string _nbColis;
        public string NbColis
        {
            get
            {
                return _nbColis;
            }
            set
            {
                _nbColis = value;
                OnPropertyChanged("NbColis");
            }
        }

        #endregion

        #region Gestion menu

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
        /// Highlights tab 1 and clears the others, then starts navigation home without awaiting it.
        /// </summary>
        void On_Grid_Select_Tab1_Tapped()
        {
            ColorTap1 = (Color)Application.Current.Resources["CustomBlueColor"];
            ColorTap2 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap3 = (Color)Application.Current.Resources["TransparentColor"];

            _navigationService.NavigateToAsync<HomeViewModel>();
        }

        void On_Grid_Select_Tab2_Tapped()
        {
            ColorTap1 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap2 = (Color)Application.Current.Resources["CustomBlueColor"];
            ColorTap3 = (Color)Application.Current.Resources["TransparentColor"];

            _navigationService.NavigateToAsync<TarifViewModel>();
        }

        /// <summary>
        /// Only recolours and starts no navigation.
        /// </summary>
        void On_Grid_Select_Tab3_Tapped()
        {
            ColorTap1 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap2 = (Color)Application.Current.Resources["TransparentColor"];
            ColorTap3 = (Color)Application.Current.Resources["CustomBlueColor"];          
        }
        #endregion
    }
}

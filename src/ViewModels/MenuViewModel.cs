/*
 * Builds a fixed side-menu list and turns a tapped list item into navigation. The constructor
 * creates the collection and then adds six entries in display order. Each entry pairs its display
 * text with the view model type to open and a MenuItemType tag. The tap command reads the
 * MainMenuItem out of the ItemTappedEventArgs and navigates by its ViewModelToLoad type.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Cyribex.Contracts.Services.General;
using Cyribex.Enumerations;
using Cyribex.Models;
using Cyribex.ViewModels.Base;
using Xamarin.Forms;

namespace Cyribex.ViewModels
{
    public class MenuViewModel : ViewModelBase
    {
        private ObservableCollection<MainMenuItem> _menuItems;

        public MenuViewModel(IConnectionService connectionService, INavigationService navigationService, IDialogService dialogService) : base(connectionService, navigationService, dialogService)
        {
            // The collection has to be assigned before LoadMenuItems, which adds to it directly;
            // in the other order the first Add would hit a null collection.
            MenuItems = new ObservableCollection<MainMenuItem>();
            LoadMenuItems();
        }
        public string WelcomeText => "Hello ";
        public ICommand MenuItemTappedCommand => new Command(OnMenuItemTapped);

        public ObservableCollection<MainMenuItem> MenuItems
        {
            get => _menuItems;
            set
            {
                _menuItems = value;
                OnPropertyChanged();
            }
        }

        private void OnMenuItemTapped(object menuItemTappedEventArgs)
        {
            // Both casts use "as", so a parameter that isn't ItemTappedEventArgs, or an item that
            // isn't a MainMenuItem, gives null, and NavigateToAsync is then called with a null
            // type.
            var tappedEventArgs = menuItemTappedEventArgs as ItemTappedEventArgs;
            var menuItem = tappedEventArgs?.Item as MainMenuItem;
            _navigationService.NavigateToAsync(menuItem?.ViewModelToLoad);
        }

        private void LoadMenuItems()
        {
            // The order of these Add calls is the order the menu shows. This entry opens
            // MainViewModel, whose InitializeAsync navigates on to HomeViewModel.
            MenuItems.Add(new MainMenuItem
            {
                MenuText = "SUIVI DE COLIS",
                ViewModelToLoad = typeof(MainViewModel),
                MenuItemType = MenuItemType.SuiviColis
            });

            MenuItems.Add(new MainMenuItem
            {
                MenuText = "MON HISTORIQUE",
                ViewModelToLoad = typeof(HistoryViewModel),
                MenuItemType = MenuItemType.History
            });
         
            MenuItems.Add(new MainMenuItem
            {
                MenuText = "NOS TARIFS",
                ViewModelToLoad = typeof(TarifViewModel),
                MenuItemType = MenuItemType.Tarifs
            });
           
            MenuItems.Add(new MainMenuItem
            {
                MenuText = "AGENCES A PROXIMITE",
                ViewModelToLoad = typeof(AgenceViewModel),
                MenuItemType = MenuItemType.Agences
            });

            MenuItems.Add(new MainMenuItem
            {
                MenuText = "RECLAMATIONS",
                ViewModelToLoad = typeof(ReclamationViewModel),
                MenuItemType = MenuItemType.Reclamations
            });

            MenuItems.Add(new MainMenuItem
            {
                MenuText = "ASSISTANCE",
                ViewModelToLoad = typeof(AssistanceViewModel),
                MenuItemType = MenuItemType.Assistance
            });
        }

    }
}

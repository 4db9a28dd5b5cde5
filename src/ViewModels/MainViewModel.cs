/*
 * Root view model that joins the side menu and the home screen. It gets the MenuViewModel by
 * injection. InitializeAsync runs the menu's initialization and the navigation to HomeViewModel at
 * the same time.
 */
using System.Threading.Tasks;
using Acr.UserDialogs;
using Cyribex.Contracts.Services.General;
using Cyribex.ViewModels.Base;

namespace Cyribex.ViewModels
{
    public class MainViewModel: ViewModelBase
    {
        private MenuViewModel _menuViewModel;
        public MainViewModel(
            IConnectionService connectionService,
            INavigationService navigationService, 
            IDialogService dialogService, 
            MenuViewModel menuViewModel) : base(connectionService, navigationService, dialogService)
        {
            _menuViewModel = menuViewModel;
        }

        public MenuViewModel MenuViewModel
        {
            get => _menuViewModel;
            set
            {
                _menuViewModel = value;
                OnPropertyChanged();
            }
        }

        public override async Task InitializeAsync(object data)
        {
            // Task.WhenAll finishes only when both tasks finish, and a fault in either one
            // surfaces here.
            await Task.WhenAll(_menuViewModel.InitializeAsync(data), _navigationService.NavigateToAsync<HomeViewModel>());
        }
    }
}

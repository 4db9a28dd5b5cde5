using System.Threading.Tasks;
using Cyribex.Contracts.Services.General;
using Xamarin.Forms;

namespace Cyribex.ViewModels.Base
{
    /// <summary>
    /// Common base of the view models: the general services, a busy flag, and an initialisation
    /// hook that NavigationService calls with the navigation parameter.
    /// </summary>
    public abstract class ViewModelBase : BindableObject
    {
        protected readonly IConnectionService _connectionService;
        protected readonly INavigationService _navigationService;
        protected readonly IDialogService _dialogService;

        private bool _isBusy;

        protected ViewModelBase(IConnectionService connectionService, INavigationService navigationService, IDialogService dialogService)
        {
            _connectionService = connectionService;
            _navigationService = navigationService;
            _dialogService = dialogService;
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                OnPropertyChanged();
            }
        }

        public virtual Task InitializeAsync(object data)
        {
            return Task.FromResult(false);
        }
    }
}

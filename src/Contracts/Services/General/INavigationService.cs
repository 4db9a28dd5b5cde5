/*
 * Navigation is addressed by view model type, not by page. There are generic and System.Type
 * overloads, each optionally with a parameter object, plus back, pop-to-root and back-stack
 * clearing. The generic forms accept only ViewModelBase subclasses, and Navigate is the one member
 * that takes a Page directly.
 */
using Cyribex.ViewModels;
using Cyribex.ViewModels.Base;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Cyribex.Contracts.Services.General
{
    public interface INavigationService
    {
        Task InitializeAsync();
        Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase;
        Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase;
        Task NavigateToAsync(System.Type viewModelType);

        Task ClearBackStack();
       

        Task NavigateToAsync(System.Type viewModelType, object parameter);

        Task NavigateBackAsync();
        Task RemoveLastFromBackStackAsync();
        Task PopToRootAsync();

        Task Navigate (Page page);
    }
}

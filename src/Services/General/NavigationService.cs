/*
 * Moves the app between screens by view model type. Each view model type maps to a page type, and
 * the page is built with its parameterless constructor and placed in the navigation tree. Its view
 * model is then initialized with the navigation parameter. When the root page is MainView, screens
 * go on its Detail navigation stack; otherwise they go on a CyribexNavigationPage at the root. The
 * back-stack helpers follow the same split between the Detail stack and the root page.
 */
using Cyribex.Contracts.Services.General;
using Cyribex.Models;
using Cyribex.ViewModels;
using Cyribex.ViewModels.Base;
using Cyribex.Views;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Cyribex.Services.General
{ 
    public class NavigationService : INavigationService
    {
        public NavigationService()
        {
            _mappings = new Dictionary<Type, Type>();

            CreatePageViewModelMappings();
        }
        public async Task InitializeAsync()
        {
            // MainViewModel maps to MainView, so this replaces the app's root page with MainView.
            await NavigateToAsync<MainViewModel>();
        }
        protected Application CurrentApplication
        {
            get { return Application.Current; }
        }
        public async Task ClearBackStack()
        {
            // Unlike PopToRootAsync, this falls back to the root page's own stack when the root
            // isn't MainView.
            if (CurrentApplication.MainPage is MainView mainPage)
                await mainPage.Detail.Navigation.PopToRootAsync();
            else
                await CurrentApplication.MainPage.Navigation.PopToRootAsync();
        }
        public async Task NavigateBackAsync()
        {
            // When there is no root page at all, nothing happens.
            if (CurrentApplication.MainPage is MainView mainPage)
            {
                await mainPage.Detail.Navigation.PopAsync();
            }
            else if (CurrentApplication.MainPage != null)
            {
                await CurrentApplication.MainPage.Navigation.PopAsync();
            }
        }

        public virtual Task RemoveLastFromBackStackAsync()
        {
            if (CurrentApplication.MainPage is MainView mainPage)
            {
                // Removes the page just below the top. With Home, Tarif, Result stacked, going
                // back from Result then lands on Home. The stack needs at least two pages.
                mainPage.Detail.Navigation.RemovePage(
                    mainPage.Detail.Navigation.NavigationStack[mainPage.Detail.Navigation.NavigationStack.Count - 2]);
            }

            // The work is synchronous; the completed task only fits the async signature.
            return Task.FromResult(true);
        }

        public async Task PopToRootAsync()
        {
            // Does nothing when the root page isn't MainView.
            if (CurrentApplication.MainPage is MainView mainPage)
            {
                await mainPage.Detail.Navigation.PopToRootAsync();
            }
        }

        public Task NavigateToAsync<TViewModel>() where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), null);
        }

        public Task NavigateToAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), parameter);
        }

        public Task NavigateToAsync(Type viewModelType)
        {
            return InternalNavigateToAsync(viewModelType, null);
        }

        public Task NavigateToAsync(Type viewModelType, object parameter)
        {
            return InternalNavigateToAsync(viewModelType, parameter);
        }

        public async Task Navigate(Page page)
        {          
            // Pushes a page built by the caller; no view model is looked up or initialized here.
            if ((CurrentApplication.MainPage as MainView).Detail is CyribexNavigationPage navigationPage)
            {
                await navigationPage.PushAsync(page);
            }
        }

        protected virtual async Task InternalNavigateToAsync(Type viewModelType, object parameter)
        {
            Page page = CreatePage(viewModelType, parameter);

            // A MainView becomes the app root outright, replacing whatever was there.
            if (page is MainView)
            {
                CurrentApplication.MainPage = page;
            }
            else if (CurrentApplication.MainPage is MainView)
            {
                var mainPage = CurrentApplication.MainPage as MainView;

                if (mainPage.Detail is CyribexNavigationPage detailPage)
                {
                    // Pushing is skipped when the top page already has the same type, so
                    // navigating to the screen already shown doesn't stack a second copy.
                    if (detailPage.CurrentPage.GetType() != page.GetType())
                    {
                        await detailPage.PushAsync(page);
                    }
                }
                else
                {
                    // A Detail that isn't a navigation page is replaced, along with its content,
                    // by a new navigation page rooted at the target page.
                    detailPage = new CyribexNavigationPage(page);
                    mainPage.Detail = detailPage;
                }

                // Hides the side pane after every navigation within MainView.
                mainPage.IsPresented = false;
            }
            else
            {
                var navigationPage = CurrentApplication.MainPage as CyribexNavigationPage;
                if (navigationPage != null)
                {
                    await navigationPage.PushAsync(page);
                }
                else
                {
                    // With no navigation page at the root, the target page becomes the root of a
                    // new one.
                    CurrentApplication.MainPage = new CyribexNavigationPage(page);
                }
            }

            // The parameter reaches the view model only here, after the page is placed. The page's
            // construction must already have set a ViewModelBase as its binding context.
            await (page.BindingContext as ViewModelBase).InitializeAsync(parameter);
        }

        protected Type GetPageTypeForViewModel(Type viewModelType)
        {
            if (!_mappings.ContainsKey(viewModelType))
            {
                // Every view model navigated to needs an entry in CreatePageViewModelMappings.
                throw new KeyNotFoundException($"No map for ${viewModelType} was found on navigation mappings");
            }

            return _mappings[viewModelType];
        }

        protected Page CreatePage(Type viewModelType, object parameter)
        {
            Type pageType = GetPageTypeForViewModel(viewModelType);

            if (pageType == null)
            {
                throw new Exception($"Mapping type for {viewModelType} is not a page");
            }

            // The page type needs a public parameterless constructor.
            return Activator.CreateInstance(pageType) as Page;
        }

        private void CreatePageViewModelMappings()
        {
            // Dictionary.Add throws on a repeated key, so each view model type can map to only one
            // page.
            _mappings.Add(typeof(MainViewModel), typeof(MainView));
            _mappings.Add(typeof(MenuViewModel), typeof(MenuView));
            _mappings.Add(typeof(HomeViewModel), typeof(HomeView));
            _mappings.Add(typeof(AgenceViewModel), typeof(AgenceView));
            _mappings.Add(typeof(TarifViewModel), typeof(TarifView));
            _mappings.Add(typeof(HistoryViewModel), typeof(HistoryView));
            _mappings.Add(typeof(AssistanceViewModel), typeof(AssistanceView));
            _mappings.Add(typeof(ReclamationViewModel), typeof(ReclamationView));
            _mappings.Add(typeof(ResultatSuiviViewModel), typeof(ResultatSuiviView));
        }

        /// <summary>
        /// Maps view model types to page types. It is filled once in the constructor and only read
        /// afterwards.
        /// </summary>
        private readonly Dictionary<Type, Type> _mappings;
    }
}

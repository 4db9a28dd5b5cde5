/*
 * Starts the application: the constructor loads the XAML, builds the dependency container and then
 * starts navigation. Registration must come first because InitializeNavigation resolves
 * INavigationService from that container. OnStart, OnSleep and OnResume are empty overrides.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Threading.Tasks;
using Cyribex.Contracts.Services.General;
using Cyribex.Bootstrap;

namespace Cyribex.Core
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            InitializeApp();
            InitializeNavigation();
        }
        async Task InitializeNavigation()
        {
            await AppContainer.Resolve<INavigationService>().InitializeAsync();
        }
        void InitializeApp()
        {
            AppContainer.RegisterDependencies();
        }
        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}

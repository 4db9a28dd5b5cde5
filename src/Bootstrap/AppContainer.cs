/*
 * Builds a single static Autofac container from which the app resolves view models and services.
 * RegisterDependencies registers each view model as its own type, and each service and the
 * repository against its interface, then builds the container. Both Resolve overloads read that
 * shared static field, so they only work after registration has run.
 */
using Autofac;
using Cyribex.Contracts.Repository;
using Cyribex.Contracts.Services.Data;
using Cyribex.Contracts.Services.General;
using Cyribex.Repository;
using Cyribex.Services.Data;
using Cyribex.Services.General;
using Cyribex.ViewModels;
using System;

namespace Cyribex.Bootstrap
{
    public class AppContainer
    {
        /// <summary>
        /// Set only by RegisterDependencies, so it stays null until then and both Resolve methods
        /// fail. Calling RegisterDependencies again replaces it with a new container.
        /// </summary>
        private static IContainer _container;

        public static void RegisterDependencies()
        {
            var containerBuilder = new ContainerBuilder();

            //ViewModels
            containerBuilder.RegisterType<MainViewModel>();
            containerBuilder.RegisterType<MenuViewModel>();
            containerBuilder.RegisterType<HomeViewModel>();
            containerBuilder.RegisterType<TarifViewModel>();
            containerBuilder.RegisterType<AgenceViewModel>();
            containerBuilder.RegisterType<AssistanceViewModel>();
            containerBuilder.RegisterType<HistoryViewModel>();
            containerBuilder.RegisterType<ReclamationViewModel>();
            containerBuilder.RegisterType<ResultatSuiviViewModel>();

            //Services Data
            containerBuilder.RegisterType<AgencesDataService>().As<IAgencesDataService>();
            containerBuilder.RegisterType<HistoriquesDataService>().As<IHistoriquesDataService>();
            containerBuilder.RegisterType<VillesDataService>().As<IVillesDataService>();
            containerBuilder.RegisterType<TrackingDataService>().As<ITrackingDataService>();
            containerBuilder.RegisterType<TarifsDataService>().As<ITarifsDataService>();
            containerBuilder.RegisterType<ProduitsDataService>().As<IProduitsDataService>();
            containerBuilder.RegisterType<PaysDataService>().As<IPaysDataService>();
            containerBuilder.RegisterType<ServicesDataService>().As<IServicesDataService>();
            containerBuilder.RegisterType<TaxesDataService>().As<ITaxesDataService>();
            containerBuilder.RegisterType<ReclamationDataService>().As<IReclamationDataService>();

            //Services General
            containerBuilder.RegisterType<ConnectionService>().As<IConnectionService>();
            containerBuilder.RegisterType<DialogService>().As<IDialogService>();
            containerBuilder.RegisterType<NavigationService>().As<INavigationService>();
            containerBuilder.RegisterType<PhoneService>().As<IPhoneService>();

            //Repository
            containerBuilder.RegisterType<GenericRepository>().As<IGenericRepository>();

            // Build fixes the registrations. No lifetime is set above, so Autofac's default
            // applies and every resolve of any type here returns a new instance.
            _container = containerBuilder.Build();
        }

        /// <summary>
        /// Non-generic form for callers that only know the view model type at run time. A type not
        /// registered above makes Autofac throw.
        /// </summary>
        public static object Resolve(Type typeName)
        {
            return _container.Resolve(typeName);
        }

        public static T Resolve<T>()
        {
            return _container.Resolve<T>();
        }
    }
}

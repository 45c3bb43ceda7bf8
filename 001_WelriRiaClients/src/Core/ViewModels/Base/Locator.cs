using System;
using Autofac;
using WelriRia.Clients.Core.Services.Dialog;
using WelriRia.Clients.Core.Services.File;
using WelriRia.Clients.Core.Services.Navigation;

namespace WelriRia.Clients.Core.ViewModels.Base
{
    /// <summary>
    /// Service locator over Autofac. Build must run once, before the first Resolve (App's static
    /// constructor does it).
    /// </summary>
    public class Locator
    {
        private readonly ContainerBuilder _containerBuilder;
        private IContainer _container;

        public static Locator Instance { get; } = new Locator();

        public Locator()
        {
            _containerBuilder = new ContainerBuilder();

            _containerBuilder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
            _containerBuilder.RegisterType<DialogService>().As<IDialogService>();
            _containerBuilder.RegisterType<FileService>().As<IFileService>();

            _containerBuilder.RegisterType<ExtendedSplashViewModel>();
            _containerBuilder.RegisterType<MainViewModel>();
            // One menu: the main view model, the flyout and the popup menu share it.
            _containerBuilder.RegisterType<MenuViewModel>().SingleInstance();
            _containerBuilder.RegisterType<HomeViewModel>();
            _containerBuilder.RegisterType<DemoViewModel>();
            _containerBuilder.RegisterType<PlayerItemsViewModel>();
        }

        public T Resolve<T>()
        {
            return _container.Resolve<T>();
        }

        public object Resolve(Type type)
        {
            return _container.Resolve(type);
        }

        public void Build()
        {
            _container = _containerBuilder.Build();
        }
    }
}

// Stand-in for Prism's container abstraction (Prism.Ioc), the DryIoc-backed PrismApplication and
// IPlatformInitializer (Prism.Forms 7.2 shape): only the members this app calls. The container builds
// types by constructor injection. The popup plug-in's registration lies in Prism.Plugin.Popups, as in that package.
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }
}

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);
        object Resolve(Type type, string name);
    }

    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance(Type type, object instance);
        IContainerRegistry Register(Type from, Type to);
        IContainerRegistry Register(Type from, Type to, string name);
        bool IsRegistered(Type type, string name);
    }

    public static class ContainerRegistryExtensions
    {
        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom
            => registry.Register(typeof(TFrom), typeof(TTo));

        public static IContainerRegistry RegisterInstance<T>(this IContainerRegistry registry, T instance)
            => registry.RegisterInstance(typeof(T), instance);

        /// <summary>Registers a page under the name that navigation URIs use; its view model is found by naming (Views.X → ViewModels.XViewModel).</summary>
        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry registry, string name = null) where TView : Page
            => registry.Register(typeof(object), typeof(TView), name ?? typeof(TView).Name);

        public static T Resolve<T>(this IContainerProvider container) => (T)container.Resolve(typeof(T));
    }

    /// <summary>A small container: named and unnamed registrations, constructor injection, parameters with defaults left to their default.</summary>
    public class Container : IContainerRegistry, IContainerProvider
    {
        readonly Dictionary<(Type, string), Type> _types = new Dictionary<(Type, string), Type>();
        readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public IContainerRegistry RegisterInstance(Type type, object instance) { _instances[type] = instance; return this; }
        public IContainerRegistry Register(Type from, Type to) => Register(from, to, null);
        public IContainerRegistry Register(Type from, Type to, string name) { _types[(from, name)] = to; return this; }
        public bool IsRegistered(Type type, string name) => _types.ContainsKey((type, name)) || (name == null && _instances.ContainsKey(type));

        public object Resolve(Type type) => Resolve(type, null);

        public object Resolve(Type type, string name)
        {
            if (name == null && _instances.TryGetValue(type, out var instance)) return instance;
            if (_types.TryGetValue((type, name), out var to)) return Build(to);
            if (name != null) throw new KeyNotFoundException($"Nothing is registered under the name '{name}'.");
            if (!type.IsAbstract && !type.IsInterface) return Build(type);
            throw new KeyNotFoundException($"No registration for {type.FullName}.");
        }

        public Type GetRegisteredType(Type type, string name) => _types.TryGetValue((type, name), out var to) ? to : null;

        /// <summary>Builds a type through its widest constructor; a parameter given in <paramref name="supplied"/> or with a default it can't resolve takes that.</summary>
        public object Build(Type type, params object[] supplied)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            var arguments = constructor.GetParameters().Select(p =>
                supplied.FirstOrDefault(p.ParameterType.IsInstanceOfType)
                ?? (CanResolve(p.ParameterType) || !p.HasDefaultValue ? Resolve(p.ParameterType) : p.DefaultValue)).ToArray();
            return constructor.Invoke(arguments);
        }

        bool CanResolve(Type type) => _instances.ContainsKey(type) || _types.ContainsKey((type, null));
    }
}

namespace Prism.DryIoc
{
    public abstract class PrismApplication : Application
    {
        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            Container = new Container();
            Container.RegisterInstance(typeof(IContainerProvider), Container);
            Container.RegisterInstance(typeof(IPageDialogService), new PageDialogService());
            NavigationService = new PageNavigationService(Container, null);

            initializer?.RegisterTypes(Container);
            RegisterTypes(Container);
            OnInitialized();
        }

        public Container Container { get; }

        protected INavigationService NavigationService { get; set; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}

namespace Prism.Plugin.Popups
{
    using Prism.Ioc;

    public static class PopupContainerRegistryExtensions
    {
        /// <summary>The popup plug-in's registration: navigating to a PopupPage then pushes it through PopupNavigation.Instance.</summary>
        public static IContainerRegistry RegisterPopupNavigationService(this IContainerRegistry registry)
            => registry.RegisterInstance(typeof(Rg.Plugins.Popup.Contracts.IPopupNavigation), Rg.Plugins.Popup.Services.PopupNavigation.Instance);
    }
}

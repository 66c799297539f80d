// Stands in for Prism (Prism.Core, Prism.Wpf, Prism.Unity): the container abstraction, handed on to the Unity container.
using System;
using System.Linq;
using System.Windows.Markup;
using Prism.Services.Dialogs;
using Unity;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Unity")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions")]

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);

        object Resolve(Type type, string name);
    }

    public interface IContainerRegistry
    {
        /// <summary>Registers the view under the name that navigation requests use.</summary>
        void RegisterForNavigation<TView>(string name);

        /// <summary>Registers the view under the name that IDialogService.Show uses.</summary>
        void RegisterDialog<TView>(string name);

        /// <summary>Registers the window that hosts dialogs shown with this window name.</summary>
        void RegisterDialogWindow<TWindow>(string name) where TWindow : IDialogWindow;
    }

    public static class IContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));
    }

    /// <summary>The application's container, set when PrismApplication starts.</summary>
    public static class ContainerLocator
    {
        public static IContainerProvider Current { get; internal set; }
    }
}

namespace Prism.Unity
{
    using Prism.Ioc;

    /// <summary>Both container faces over one Unity container.</summary>
    internal sealed class UnityContainerExtension : IContainerProvider, IContainerRegistry
    {
        internal IUnityContainer Instance { get; } = new UnityContainer();

        public object Resolve(Type type) => Instance.Resolve(type);

        public object Resolve(Type type, string name) => Instance.Resolve(type, name);

        public void RegisterForNavigation<TView>(string name) => Instance.RegisterType(typeof(object), typeof(TView), name);

        public void RegisterDialog<TView>(string name) => Instance.RegisterType(typeof(object), typeof(TView), name);

        public void RegisterDialogWindow<TWindow>(string name) where TWindow : IDialogWindow => Instance.RegisterType(typeof(IDialogWindow), typeof(TWindow), name);

        /// <summary>The type registered as object under the name, or null.</summary>
        internal Type TypeOf(string name) =>
            Instance.Registrations.FirstOrDefault(r => r.RegisteredType == typeof(object) && r.Name == name)?.MappedToType;
    }
}

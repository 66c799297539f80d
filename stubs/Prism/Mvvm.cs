// Stands in for Prism (Prism.Core, Prism.Wpf): BindableBase and the view-model locator.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using Prism.Ioc;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Sets the field and raises PropertyChanged only when the value differs; returns whether it did.</summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        /// <summary>As SetProperty, running on_changed after the change and before PropertyChanged.</summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, Action onChanged, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            onChanged?.Invoke();
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// AutoWireViewModel sets a view's DataContext to its view model by name: "X.Views.FooView" gets
    /// "X.ViewModels.FooViewModel" from the view's assembly, created through the container.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty =
            DependencyProperty.RegisterAttached("AutoWireViewModel", typeof(bool?), typeof(ViewModelLocator),
                new PropertyMetadata(null, AutoWireViewModelChanged));

        public static bool? GetAutoWireViewModel(DependencyObject obj) => (bool?)obj.GetValue(AutoWireViewModelProperty);

        public static void SetAutoWireViewModel(DependencyObject obj, bool? value) => obj.SetValue(AutoWireViewModelProperty, value);

        private static void AutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(d) || (bool?)e.NewValue != true || !(d is FrameworkElement view)) return;

            Type view_type = view.GetType();
            string view_name = view_type.FullName.Replace(".Views.", ".ViewModels.");
            string suffix = view_name.EndsWith("View") ? "Model" : "ViewModel";
            Type view_model_type = Type.GetType($"{view_name}{suffix}, {view_type.Assembly.FullName}");
            if (view_model_type == null) return;

            view.DataContext = ContainerLocator.Current != null
                ? ContainerLocator.Current.Resolve(view_model_type)
                : Activator.CreateInstance(view_model_type);
        }

        /// <summary>Wires a view the framework creates (shell, region item, dialog) when it has no DataContext and no explicit setting.</summary>
        internal static void Autowire(object view)
        {
            if (view is FrameworkElement element && element.DataContext == null && GetAutoWireViewModel(element) == null)
                SetAutoWireViewModel(element, true);
        }
    }
}

/*
 * Subscribes and unsubscribes a handler for value changes of one dependency property on one
 * object, through the property's descriptor for the static type T. The handler stays registered
 * until RemoveValueChanged is called with the same property, handler and T.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace ClientExtensions.Helpers
{
  public static class UiTools
  {
    public static void AddValueChanged<T>(this T obj, DependencyProperty property, EventHandler handler)
      where T : DependencyObject
    {
      var desc = DependencyPropertyDescriptor.FromProperty(property, typeof(T));
      desc.AddValueChanged(obj, handler);
    }

    public static void RemoveValueChanged<T>(this T obj, DependencyProperty property, EventHandler handler)
      where T : DependencyObject
    {
      var desc = DependencyPropertyDescriptor.FromProperty(property, typeof(T));
      desc.RemoveValueChanged(obj, handler);
    }

  }
}

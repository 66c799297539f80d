/*
 * Extension helpers that search the WPF visual tree: upward from an element to a matching
 * ancestor, downward to a matching child or descendant, or across all presentation sources to the
 * single open popup. Upward searches start at the parent, so the starting element itself is never
 * returned. GetChildrenElement checks only direct children, while FindVisualChildren,
 * GetDescendantByType and GetVisualChild go depth-first through every level. GetControlUnderMouse
 * feeds the mouse's direct target into the upward search.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace ClientExtensions.Helpers
{
  public static class FindVisualElementHelper
  {

    /// <summary>
    /// Recurses one parent at a time and returns the first ancestor of type T, or null once the
    /// root is passed without a match.
    /// </summary>
    public static T FindParent<T>(this DependencyObject current_element) where T : DependencyObject
    {

      // VisualTreeHelper.GetParent throws InvalidOperationException for objects that are neither
      // Visual nor Visual3D, such as a ContentElement, and that case ends the search with null.
      try
      {
        var parent = VisualTreeHelper.GetParent(current_element);
        if (parent is T p) return p;
        if (parent == null) return null;
        return FindParent<T>(parent);
      }
      catch (System.InvalidOperationException)
      {

        return null;
      }

    }

    /// <summary>
    /// Same upward walk, but an ancestor matches only if it is a T and its Name equals element_name
    /// exactly; ancestors of type T with other names are skipped.
    /// </summary>
    public static T FindParent<T>(this DependencyObject current_element, string element_name) where T : FrameworkElement
    {

      try
      {
        var parent = VisualTreeHelper.GetParent(current_element);
        if (parent is T p && p.Name == element_name) return p;
        if (parent == null) return null;
        return FindParent<T>(parent, element_name);
      }
      catch (System.InvalidOperationException)
      {

        return null;
      }

    }


    /// <summary>
    /// Takes each HwndSource's root visual, keeps those whose logical Parent is an open Popup, and
    /// returns that popup; null when none is open, InvalidOperationException when two or more are.
    /// </summary>
    public static Popup GetPopup()
    {

      var found_popups = PresentationSource.CurrentSources.OfType<HwndSource>()
                                                          .Select(hwnd_source => hwnd_source.RootVisual)
                                                          .OfType<FrameworkElement>().Select(framework_element => framework_element.Parent).OfType<Popup>().Where(popup => popup.IsOpen).ToArray();

      switch (found_popups.Length)
      {
        case 1:
          return found_popups[0];

        case 0:
          return null;

        default:
          {
            // ReSharper disable once LocalizableElement

            throw new System.InvalidOperationException("FindVisualElementHelper.GetPopup: open more than 1 popup");
          }
      }
    }


    /// <summary>
    /// current_element must have at least one child, and that first child must be a T, or GetChild
    /// or the cast throws.
    /// </summary>
    public static T GetFirstChildrenElement<T>(DependencyObject current_element) where T : DependencyObject
    {

      return (T)VisualTreeHelper.GetChild(current_element, 0);
    }

    /// <summary>
    /// Lazy depth-first pre-order walk: each child is yielded before its descendants, the start
    /// object is excluded, and a null start yields nothing.
    /// </summary>
    public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject dep_obj) where T : DependencyObject
    {
      if (dep_obj != null)
      {
        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(dep_obj); i++)
        {
          var child = VisualTreeHelper.GetChild(dep_obj, i);
          if (child != null && child is T) yield return (T)child;

          foreach (var child_of_child in FindVisualChildren<T>(child)) yield return child_of_child;
        }
      }
    }


    /// <summary>
    /// Direct children only, in index order; returns the first T, or default when there is none or
    /// current_element is null.
    /// </summary>
    public static T GetChildrenElement<T>(this DependencyObject current_element) where T : DependencyObject
    {

      if (current_element == null) return default(T);

      for (var var_counter = 0; var_counter < VisualTreeHelper.GetChildrenCount(current_element); ++var_counter)

        if (VisualTreeHelper.GetChild(current_element, var_counter) is T res) return res;

      return default(T);
    }

    /// <summary>
    /// The search starts at the parent of Mouse.DirectlyOver, so an element under the mouse that is
    /// itself a T is not returned; null when nothing is under the mouse.
    /// </summary>
    public static T GetControlUnderMouse<T>() where T : DependencyObject
    {

      IInputElement el = Mouse.DirectlyOver;
      if (el == null) return null;
      return FindParent<T>((DependencyObject)el);

    }

    public static Visual GetDescendantByType(Visual element, System.Type type)
    {

      if (element == null)
      {
        return null;
      }

      // Exact type comparison, so a subclass of type does not match; the element itself is tested
      // before its children.
      if (element.GetType() == type)
      {
        return element;
      }

      Visual foundElement = null;

      if (element is FrameworkElement frameworkElement)
      {
        // Applying the template first builds templated children, so a control whose template is
        // not yet applied can still be searched.
        frameworkElement.ApplyTemplate();
      }

      for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
      {

        if (VisualTreeHelper.GetChild(element, i) is Visual child)
        {

          foundElement = GetDescendantByType(child, type);

          if (foundElement != null)
          {
            break;
          }
        }
      }

      return foundElement;
    }

    /// <summary>
    /// Counts element as visible when IsVisible is true and its top-left or bottom-right corner
    /// lies inside container's area; container must be a visual ancestor for TransformToAncestor to
    /// succeed.
    /// </summary>
    public static bool IsElementVisible(this FrameworkElement element, FrameworkElement container)
    {

      if (element == null || container == null) return false;
      if (!element.IsVisible) return false;

      Rect transformed_bounds = element.TransformToAncestor(container).TransformBounds(new Rect { Width = element.ActualWidth, Height = element.ActualHeight });
      Rect area = new Rect { Width = container.ActualWidth, Height = container.ActualHeight };
      // Example: container 100x100, element 20x20 at (90,90) has top-left inside, so true; at
      // (-30,10) its corners (-30,10) and (-10,30) are both outside, so false.
      return area.Contains(transformed_bounds.TopLeft) || area.Contains(transformed_bounds.BottomRight);

    }

    /// <summary>
    /// Tests each child, then its subtree, before the next sibling; returns the first T below
    /// parent (never parent itself) or default.
    /// </summary>
    public static T GetVisualChild<T>(this Visual parent) where T : Visual
    {

      T child = default(T);

      var numVisuals = VisualTreeHelper.GetChildrenCount(parent);
      for (var i = 0; i < numVisuals; i++)
      {
        Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
        child = v as T;

        if (child == null)
        {
          child = GetVisualChild<T>(v);
        }

        if (child != null)
        {
          break;
        }
      }

      return child;

    }
  }



}

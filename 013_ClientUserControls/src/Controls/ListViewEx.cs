/*
 * ListView with two extra dependency properties: IsLoading, which defaults to false, and
 * StateMessage, which defaults to null. These match the names and defaults used by ListBoxEx and
 * ItemsControlEx. Neither property has a change callback and the class never reads them, so they
 * exist only for styles, templates and bindings. Unlike those two classes, this one is not sealed
 * and can be subclassed.
 */
namespace ClientUserControls.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public class ListViewEx : ListView
    {
        public static readonly DependencyProperty IsLoadingProperty =
           DependencyProperty.Register(
               "IsLoading",
               typeof(bool),
               typeof(ListViewEx),
               new PropertyMetadata(false)
               );

        public static readonly DependencyProperty StateMessageProperty =
          DependencyProperty.Register(
              "StateMessage",
              typeof(string),
              typeof(ListViewEx),
              new PropertyMetadata(
                  null
                  )
              );

        // Using a DependencyProperty as the backing store for IsLoading.
        // This enables animation, styling, binding, etc...
        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        public string StateMessage
        {
            get => (string)GetValue(StateMessageProperty);
            set => SetValue(StateMessageProperty, value);
        }
    }
}

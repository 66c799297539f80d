/*
 * Shows an HTML string in a WPF WebBrowser. Body is set on the behavior itself, and its change
 * callback passes each non-null string to SetLetterBody. SetLetterBody calls NavigateToString once
 * a browser is attached, and OnAttached repeats this for a body that was set earlier.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using ClientCommand;
using ClientUserControls.Controls;

namespace ClientUserControls.Behaviors
{
    public class LettersWebBrowserBehavior : Behavior<WebBrowser>
    {
        public static readonly DependencyProperty BodyProperty = DependencyProperty.RegisterAttached("Body", typeof(string), typeof(LettersWebBrowserBehavior),
              new PropertyMetadata(null, (o, args) =>
              {
                  // A null Body is ignored, so clearing the property leaves the last page on
                  // screen.
                  if (args.NewValue is string v)
                  {
                      ((LettersWebBrowserBehavior)o).SetLetterBody(v);
                  }
              }));
        public static string GetBody(DependencyObject dp)
        {
            return (string)dp.GetValue(BodyProperty);
        }

        public static void SetBody(DependencyObject dp, string value)
        {
            dp.SetValue(BodyProperty, value);
        }
        /// <summary>
        /// Shows the body set before the browser was attached.
        /// </summary>
        protected override void OnAttached()
        {
            if (GetBody(this) is string body)
                SetLetterBody(body);
        }

        void SetLetterBody(string body)
        {
            // Before the behavior is attached there is no browser, and a body set then is
            // shown when it attaches.
            if (AssociatedObject != null)
            {
                AssociatedObject.NavigateToString(body);
            }
        }

        /// <summary>
        /// Reaches the browser's non-public ActiveX field by reflection and sets its Silent
        /// property to true; if the field or its value is missing, nothing is set.
        /// </summary>
        void HideJsScriptErrors(WebBrowser wb)
        {
            FieldInfo fi = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            if (fi == null) return;
            object obj = fi.GetValue(wb);
            obj?.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, obj, new object[] { true });
        }
    }
}

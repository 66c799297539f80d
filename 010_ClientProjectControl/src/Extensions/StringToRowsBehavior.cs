using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Xaml.Behaviors;

namespace ClientProjectControl.Extensions
{
    /// <summary>
    /// Attached behavior that renders a string as at most two styled runs: the first non-blank line
    /// in medium 16, the second in normal 14; any further lines are dropped.
    /// </summary>
    public class StringToRowsBehavior : Behavior<TextBlock>
    {
        public static readonly DependencyProperty TextProperty =
           DependencyProperty.RegisterAttached("Text", typeof(string), typeof(StringToRowsBehavior),
               new FrameworkPropertyMetadata(string.Empty,
                   FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                   new PropertyChangedCallback(PropertyChangedCallback)));

        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var misspeligedError = d as TextBlock;
            if (misspeligedError != null && e.NewValue is string newValue)
            {
               // Splits on '\r' and '\n', so both "\r\n" and a plain '\n' end a row; blank
               // pieces are skipped before counting rows.
               var rows = newValue.Trim().Split(new[] { '\r', '\n' }).Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
               if (rows.Count > 0)
                {
                    // Clearing Text first removes earlier inlines, otherwise each change would
                    // append runs to the old ones.
                    misspeligedError.Text = string.Empty;
                    misspeligedError.Inlines.Add(new Run(rows[0]) { FontWeight = FontWeights.Medium, FontSize = 16});
                    if (rows.Count > 1)
                    {
                        misspeligedError.Inlines.Add(new LineBreak());
                        misspeligedError.Inlines.Add(new Run(rows[1]) { FontWeight = FontWeights.Normal, FontSize = 14 });
                    }
                }
                else
                {
                    // Reached only for an empty or whitespace-only value, which is shown as it
                    // stands.
                    misspeligedError.Text =newValue;
                }
            }
        }

        public static void SetText(DependencyObject element, string value) => element.SetValue(TextProperty, value);

        public static string GetText(DependencyObject element) => (string)element.GetValue(TextProperty);
    }
}

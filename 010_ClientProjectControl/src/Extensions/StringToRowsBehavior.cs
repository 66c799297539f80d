/*
 * Adds a Text attached property to TextBlock that renders a string as at most two styled rows. The
 * first non-blank line becomes a medium 16-point heading, and the second becomes normal 14-point
 * text beneath it. A string with no non-blank lines is shown unchanged.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Xaml.Behaviors;

namespace ClientProjectControl.Extensions
{
    public class StringToRowsBehavior : Behavior<TextBlock>
    {
        /// <summary>
        /// Two-way by default with an empty-string default; the callback runs only when the value
        /// changes.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
           DependencyProperty.RegisterAttached("Text", typeof(string), typeof(StringToRowsBehavior),
               new FrameworkPropertyMetadata(string.Empty,
                   FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                   new PropertyChangedCallback(PropertyChangedCallback)));

        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var text_block = d as TextBlock;
            if (text_block != null && e.NewValue is string newValue)
            {
               // Splits on '\r' and '\n', so both "\r\n" and a plain '\n' end a row; blank
               // pieces are skipped before counting rows.
               var rows = newValue.Trim().Split(new[] { '\r', '\n' }).Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
               if (rows.Count > 0)
                {
                    // Setting Text clears the old inlines, so repeated updates do not pile up
                    // runs.
                    text_block.Text = string.Empty;
                    text_block.Inlines.Add(new Run(rows[0]) { FontWeight = FontWeights.Medium, FontSize = 16});
                    // Lines after the second are dropped, so "A\nB\nC" shows only A and B.
                    if (rows.Count > 1)
                    {
                        text_block.Inlines.Add(new LineBreak());
                        text_block.Inlines.Add(new Run(rows[1]) { FontWeight = FontWeights.Normal, FontSize = 14 });
                    }
                }
                else
                {
                    // An empty or all-whitespace value is shown as given.
                    text_block.Text =newValue;
                }
            }
        }

        public static void SetText(DependencyObject element, string value) => element.SetValue(TextProperty, value);

        public static string GetText(DependencyObject element) => (string)element.GetValue(TextProperty);
    }
}

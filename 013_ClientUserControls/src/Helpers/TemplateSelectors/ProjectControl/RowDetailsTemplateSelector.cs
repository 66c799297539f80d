/*
 * Template selector with three settable row-details templates; its SelectTemplate returns null for
 * every item and container.
 */
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.Helpers.TemplateSelectors.ProjectControl
{
    public class RowDetailsTemplateSelector : DataTemplateSelector
    {
        public DataTemplate RowDetailsKit { get; set; }
        public DataTemplate RowDetailsSeparator { get; set; }
        public DataTemplate RowDetailsEmpty { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return null;
        }
    }
}

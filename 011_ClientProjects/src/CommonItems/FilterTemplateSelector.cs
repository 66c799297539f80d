/*
 * Chooses a WPF data template for each Filter item and leaves any other item type to the base
 * selector.
 */
using ClientExtensions.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ClientProjects.CommonItems
{
    internal class FilterTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SimpleFilter { get; set; }
        public DataTemplate WithCustomTime { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is Filter filter)
            {
                // Only a Tuple of two DateTime values selects WithCustomTime, while null or any
                // other AdditionalData gets SimpleFilter.
                if (filter.AdditionalData is Tuple<DateTime, DateTime>)
                {
                    return WithCustomTime;
                }
                else
                {
                    return SimpleFilter;
                }
            }

            return base.SelectTemplate(item, container);
        }
    }
}

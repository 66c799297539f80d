/*
 * Chooses the data template for a project tab by its Name. About, Graph and ProjectGipTable map to
 * the three template properties, which the consumer assigns.
 */
using ClientExtensions.Contracts;
using ClientExtensions.Types;
using System.Windows;
using System.Windows.Controls;

namespace ClientExtensions.Helpers
{
    public class ProjectTabTemplateSelector : DataTemplateSelector
    {
        #region Public Properties
        public DataTemplate AbouTemplate { get; set; }

        public DataTemplate GraphTemplate { get; set; }

        public DataTemplate ManagementTemplate { get; set; }

        #endregion

        #region Public methods

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            IProjectTab tab = item as IProjectTab;

            // Items that are not IProjectTab get null, and so do containers that are not a
            // FrameworkElement.
            if (tab == null)
                return null;

            FrameworkElement element = container as FrameworkElement;

            if (element == null)
                return null;

            // Tab names with no case here fall through to null. ProjectGipTable is served by
            // ManagementTemplate rather than by a template of its own name.
            switch (tab.Name)
            {
                case ProjectTabName.About:
                    return AbouTemplate;

                case ProjectTabName.Graph:
                    return GraphTemplate;

                case ProjectTabName.ProjectGipTable:
                    return ManagementTemplate;
            }
            return null;
        }

        #endregion
    }
}

/*
 * Chooses the cell template for each row of the project control grid from the row's kit type, so
 * kit rows and empty add-kit rows get different layouts.
 */
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.ViewModels.ProjectManager.ProjectControl
{
    class ProjectControlCellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Kit { get; set; }
        public DataTemplate Empty { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ProjectControlBase projectControlBase)
            {
                switch (projectControlBase.Type)
                {
                    // Change rows and unknown types have no template of their own and fall back to
                    // the base selector, as do items that are not ProjectControlBase.
                    case ClientExtensions.Types.ProjectControlKitType.Change:
                        return base.SelectTemplate(item, container);

                    case ClientExtensions.Types.ProjectControlKitType.Kit:
                        return this.Kit;

                    case ClientExtensions.Types.ProjectControlKitType.Empty:
                        return this.Empty;

                    default:
                        return base.SelectTemplate(item, container);
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}

/*
 * Picks a WPF data template for each settings view model by its runtime type, returning one of
 * seven template properties that must be assigned before selection runs. An unassigned property
 * yields null for its view model type.
 */
using ClientUserControls.ViewModels.SettingsManager;
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.Controls.SettingsManager
{
    public class SettingTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CheckSetting
        {
            get;
            set;
        }

        public DataTemplate TextSetting
        {
            get;
            set;
        }

        public DataTemplate DateTimeSetting
        {
            get;
            set;
        }

        public DataTemplate SettingValueSelector
        {
            get;
            set;
        }

        public DataTemplate SettingCreator
        {
            get;
            set;
        }

        public DataTemplate SettingsViewer
        {
            get;
            set;
        }

        public DataTemplate Group
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(
            object item,
            DependencyObject container)
        {
            // Type patterns are tested top to bottom and the first match wins, so if one listed
            // view model type derived from another, the derived case would have to come first.
            switch (item)
            {
                case CheckSettingViewModel _:
                    return CheckSetting;
                case TextSettingViewModel _:
                    return TextSetting;
                case DateTimeSettingViewModel _:
                    return DateTimeSetting;
                case SettingValueSelectorViewModel _:
                    return SettingValueSelector;
                case SettingCreatorViewModel _:
                    return SettingCreator;
                case SettingsViewerViewModel _:
                    return SettingsViewer;
                case SettingsGroupViewModel _:
                    return Group;
                // A null item matches no type pattern and ends here, as does any unlisted type,
                // leaving it without a template from this selector.
                default:
                    return null;
            }
        }
    }
}

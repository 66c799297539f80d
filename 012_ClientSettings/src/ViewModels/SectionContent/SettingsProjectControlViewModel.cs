/*
 * Edits two table display options for project sections. The values are read from the shared
 * settings object during initialization, and later property changes are written back to it and
 * saved.
 */
using ClientCommand;
using ClientSettings.CommonItems;
using System.ComponentModel;
using System.Threading.Tasks;

namespace ClientSettings.ViewModels.SectionContent
{
    class SettingsProjectControlViewModel : SettingsContentBase
    {
        bool cell_vertical_borders;
        public bool CellVerticalBorders { get => cell_vertical_borders; set => SetProperty(ref cell_vertical_borders, value); }

        bool stretch_rows;
        public bool StretchRows { get => stretch_rows; set => SetProperty(ref stretch_rows, value); }        

        public SettingsProjectControlViewModel()
        {
            // The handler stays subscribed for the lifetime of the instance and runs on every
            // property notification, not just for the two options.
            PropertyChanged += SettingsProjectControlViewModel_PropertyChanged;
        }

        private void SettingsProjectControlViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(StretchRows):
                    Model.settings_panel_local_settings.ProjectControlStretchRows = StretchRows;
                    break;
                case nameof(CellVerticalBorders):
                    Model.settings_panel_local_settings.ProjectControlCellVerticalBorders = CellVerticalBorders;
                    break;
                default:
                    break;
            }

            // Saving happens for any property name, including ones the switch ignores. Assignments
            // made in InitializeAsync that raise notifications also reach this call.
            Model?.SaveSettings();
        }

        internal override async Task InitializeAsync()
        {
            CellVerticalBorders = Model.settings_panel_local_settings.ProjectControlCellVerticalBorders;
            StretchRows = Model.settings_panel_local_settings.ProjectControlStretchRows;
        }
    }
}

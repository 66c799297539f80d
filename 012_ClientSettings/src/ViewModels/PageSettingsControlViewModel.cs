/*
 * Drives the settings panel. On first navigation it creates the shared model, restores the left
 * panel width and fills the section list. Selecting a section navigates the content region to that
 * section's view, with the model as a parameter. The start screen is shown while no section is
 * selected. Panel width changes are saved at once, and the close command returns to the previous
 * location.
 */
using ClientCommand;
using ClientLogic;
using ClientSettings.CommonItems;
using ClientSettings.Models;
using Extensions;
using Prism.Regions;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ClientSettings.ViewModels
{
    /// <summary>
    /// With KeepAlive false, Prism removes the view from its region once it is deactivated, so a
    /// new view model is built on the next visit.
    /// </summary>
    [RegionMemberLifetime(KeepAlive = false)]
    public class PageSettingsControlViewModel : ClientExtensions.AbstractClasses.DefaultBase
    {
		/// <summary>
		/// Модель
		/// </summary>
		PageSettingsControlModel model;
		PageSettingsControlModel Model { get => model; set => SetProperty(ref model, value); }

        #region Данные вью

        public ObservableCollection<SettingsPanelSection> SectionsCollection { get; set; }

        SettingsPanelSection selected_section;
        public SettingsPanelSection SelectedSection
        {
            get => selected_section;
            set
            {
                // Captured before SetProperty so it holds the section that was selected until now.
                PreviousSelectedSection = SelectedSection;
                SetProperty(ref selected_section, value);
                // A null selection, for example after the list is cleared, brings the start screen
                // back.
                IsStartScreenVisible = selected_section == null;
            }
        }

        bool is_start_screen_visible;
        public bool IsStartScreenVisible { get => is_start_screen_visible; set => SetProperty(ref is_start_screen_visible, value); }
        

        SettingsPanelSection previous_selected_section;
        public SettingsPanelSection PreviousSelectedSection { get => previous_selected_section; set => SetProperty(ref previous_selected_section, value); }

        double left_panel_width;
        public double LeftPanelWidth { get => left_panel_width; set => SetProperty(ref left_panel_width, value); }

        #endregion

        #region Команды

        public SyncCommand CloseSettingsCommand { get; }

        public SyncCommand SelectedSectionChangedCommand { get; }

        public SyncCommand<double> SetLeftPanelWidthCommand { get; }

        #endregion

        #region Конструктор

        public PageSettingsControlViewModel()
        {
            // Shown first because no section is selected yet.
            IsStartScreenVisible = true;            

            SectionsCollection = new ObservableCollection<SettingsPanelSection>();
            CloseSettingsCommand = new SyncCommand(CloseSettings);
            SetLeftPanelWidthCommand = new SyncCommand<double>(SetLeftPanelWidth);
            SelectedSectionChangedCommand = new SyncCommand(SelectedSectionChanged);
        }

        #endregion

        #region Методы

        void SetLeftPanelWidth(double width) 
        {
            // Saved straight through the store without reloading, unlike SaveSettings, so the
            // model keeps the same settings object.
            Model.settings_panel_local_settings.LeftPanelWidth = width;
            Model.local_settings.SaveState(Model.settings_panel_local_settings);
        }

        void CloseSettings()
        {
            LANROTONavigation.Instace.NavigationLogic.NavigateToPreviousLocation();
        }

        async Task InitializeAsync()
        {
            // Model.InitializeAsync is awaited before any settings are read.
            await Model.InitializeAsync();

            LoadSettings();
            FillSettingsPanelSections();
        }

        void LoadSettings()
        {            
            // Stored widths of 50 or less fall back to 300: a stored 40 gives 300, while a stored
            // 420 is kept.
            LeftPanelWidth = Model.settings_panel_local_settings.LeftPanelWidth <= 50 ? 300 : Model.settings_panel_local_settings.LeftPanelWidth;
        }

        void FillSettingsPanelSections() 
        {
            // Cleared first so running again does not duplicate sections.
            SectionsCollection.Clear();

            #region Раздел - управление кэшем

            // Sections appear in the order added: cache, user visibility, project sections.
            // GroupName keeps its constructor default.
            var cache_section = new SettingsPanelSection()
            {
                IsVisible = true,
                Name = SettingsSectionNames.CacheName,
                Type = SettingsSectionTypes.Cache
            };

            SectionsCollection.Add(cache_section);

            #endregion

            #region Раздел - видимость пользователей

            var user_visibility_section = new SettingsPanelSection()
            {
                IsVisible = true,
                Name = SettingsSectionNames.UserVisibilityInListsName,
                Type = SettingsSectionTypes.UserVisibility
            };

            SectionsCollection.Add(user_visibility_section);

            #endregion

            #region Раздел - управление разделами проектов

            var project_control_section = new SettingsPanelSection()
            {
                IsVisible = true,
                Name = SettingsSectionNames.ProjectControlName,
                Type = SettingsSectionTypes.ProjectControl
            };

            SectionsCollection.Add(project_control_section);

            #endregion
        }

        void SelectedSectionChanged()
        {
            // Deselection does nothing here; the setter has already shown the start screen.
            if (SelectedSection == null)
                return;

            NavigationParameters parameters = new NavigationParameters();
            // SettingsContentBase.OnNavigatedTo reads this key back, and every section receives
            // the same model instance.
            parameters.Add("PageSettingsControlModel", Model);

            switch (SelectedSection.Type)
            {
                case SettingsSectionTypes.Cache:
                    // Prism resolves these target names only if matching views are registered for
                    // navigation.
                    RegionManager.RequestNavigate("SettingsPanelContentRegion", "CacheView", parameters);
                    break;
                case SettingsSectionTypes.UserVisibility:
                    RegionManager.RequestNavigate("SettingsPanelContentRegion", "UserVisibilityView", parameters);
                    break;
                case SettingsSectionTypes.ProjectControl:
                    RegionManager.RequestNavigate("SettingsPanelContentRegion", "SettingsProjectControlView", parameters);
                    break;
                // SettingsSectionTypes.None and any other value leave the region unchanged.
                default:
                    break;
            }
        }

        #endregion

        #region Навигация

        public override void OnNavigatedTo(NavigationContext navigation_context)
        {
            // The model is created only once; later navigations to this same instance keep the
            // existing model and sections.
            if (Model == null)
            {
                Model = new PageSettingsControlModel();
                InitializeAsync().ForgetSafely();
            }
        }

        #endregion
    }
}

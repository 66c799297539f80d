using ClientExtensions;
using ClientExtensions.Contracts.FileManager;
using ClientExtensions.Contracts.Logic.FileManager;
using ClientExtensions.Models;
using Extensions;
using Extensions.LocalSettingsModels;
using Prism.Regions;
using System;
using System.Linq;
using System.Windows;

namespace ClientLogic.PublicLogic.FileManager
{
    /// <summary>
    /// One panel of the file manager. Its tabs are FileManagerTabElement views in the panel's
    /// TabRegionName region, each reached by navigating with its Guid; the tabs are kept in the
    /// user's FileManagerTabSetting entries so the panel view can load them again.
    /// </summary>
    internal sealed class FileManagerPanelLogic : IFileManagerPanelLogic
    {
        /// <summary>Region of the panel view that shows the active tab.</summary>
        public const string TabRegionName = "FileManagerTabRegion";

        private readonly IRegionManager region_manager;

        public string Name { get; }
        public bool IsActive { get; private set; }
        public IFileManagerTab ActiveTab { get; private set; }
        public bool IsStepFromChat { get; set; }

        public event EventHandler<(Guid Guid, string FullPath, bool IsLocked, bool ActivateTab)> OnTabAdded;
        public event EventHandler<Guid> OnActiveTabChanged;
        public event EventHandler<Guid> OnTabRemoved;
        public event EventHandler<(Guid Guid, string Name)> OnTabHeaderNameChanged;
        public event EventHandler<bool> OnPanelActivationChanged;

        public FileManagerPanelLogic(string name, IRegionManager region_manager)
        {
            Name = name;
            this.region_manager = region_manager;
        }

        public void SetActive(bool is_active)
        {
            if (IsActive == is_active) return;
            IsActive = is_active;
            OnPanelActivationChanged?.Invoke(this, is_active);
        }

        /// <summary>
        /// Stores the new tab for the current user, announces it and, with activate, shows it.
        /// </summary>
        public Guid CreateTab(string full_path, bool activate = false)
        {
            Guid guid = Guid.NewGuid();
            LANROTOGeneral.Instace.LocalSettingsLogic.AddOrUpdateForCurrentUser(nameof(FileManagerTabSetting),
                new FileManagerTabSetting { Guid = guid, FullPath = string.IsNullOrWhiteSpace(full_path) ? "\\" : full_path, PanelName = Name, IsSelected = activate });

            LoadTab(guid, full_path, false, activate);
            return guid;
        }

        public void LoadTab(Guid guid, string full_path, bool is_locked, bool activate)
        {
            OnTabAdded?.Invoke(this, (guid, full_path, is_locked, activate));
            // The panel view activates a selected tab itself while handling OnTabAdded.
            if (activate && ActiveTab?.Guid != guid) ActivateTab(guid, full_path);
        }

        /// <summary>
        /// Navigates the tab region to the tab (a tab seen before keeps its view and state) and
        /// makes it the active tab.
        /// </summary>
        public void ActivateTab(Guid guid, string full_path)
        {
            var parameters = new NavigationParameters
            {
                { NavigationParameterName.FileManagerTabItem, new FileManagerTabItemNavigationRequestModel(guid, full_path, this) }
            };
            region_manager.RequestNavigate(TabRegionName, ViewName.Element.FileManagerTab, parameters);

            ActiveTab = FindTab(guid)?.Tab;
            OnActiveTabChanged?.Invoke(this, guid);
        }

        public void SetAddressTab(Guid tab_guid, string full_path)
        {
            FindTab(tab_guid)?.Tab.OpenDirectoryAsync(full_path, true).ForgetSafely();
        }

        /// <summary>
        /// Announces the removal first, so the panel view can select another tab, then drops the
        /// tab's view and its stored entry.
        /// </summary>
        public void RemoveTab(Guid guid)
        {
            OnTabRemoved?.Invoke(this, guid);

            var found = FindTab(guid);
            if (found != null)
            {
                region_manager.Regions[TabRegionName].Remove(found.Value.View);
                found.Value.Tab.Dispose();
                if (ReferenceEquals(ActiveTab, found.Value.Tab)) ActiveTab = null;
            }

            var local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;
            foreach (FileManagerTabSetting setting in local_settings.GetForCurrentUser<FileManagerTabSetting>(nameof(FileManagerTabSetting)).Where(t => t.Guid == guid))
                local_settings.DeleteForCurrentUser<FileManagerTabSetting>(nameof(FileManagerTabSetting), setting.Id);
        }

        public void ChangeTabHeaderName(Guid tab_guid, string full_path)
        {
            OnTabHeaderNameChanged?.Invoke(this, (tab_guid, full_path));
        }

        /// <summary>The view of the tab in the tab region and its view model, or null.</summary>
        private (object View, IFileManagerTab Tab)? FindTab(Guid guid)
        {
            if (!region_manager.Regions.ContainsRegionWithName(TabRegionName)) return null;

            foreach (object view in region_manager.Regions[TabRegionName].Views)
                if ((view as FrameworkElement)?.DataContext is IFileManagerTab tab && tab.Guid == guid)
                    return (view, tab);
            return null;
        }
    }
}

/*
 * Mirrors one named file manager panel as a collection of tab header view models. Initialize binds
 * to the panel logic found by name, subscribes to its tab events, then restores this panel's saved
 * tabs or creates a root tab, so tabs reach Tabs only through the OnTabAdded handler. Selection
 * flows both ways: the SelectedTab setter asks the logic to activate a tab, and the logic's
 * active-tab event sets SelectedTab back, with the equality checks stopping the loop. Initialize
 * must run before any command or selection change, since panel_logic is only set there.
 */
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using ClientCommand;
using ClientExtensions.Contracts.Logic.FileManager;
using ClientLogic;
using Extensions.LocalSettingsModels;

namespace ClientUserControls.ViewModels.FileManager
{
    public sealed class FileManagerPanelViewModel : BindableBase
    {
        private IFileManagerPanelLogic panel_logic;

        private string name;
        private bool is_active;

        private ObservableCollection<FileManagerTabHeaderViewModel> tabs;
        private FileManagerTabHeaderViewModel selected_tab;
        public string Name { get => name; private set => name = value; }
        public bool IsActive { get => is_active; private set => SetProperty(ref is_active, value); }
        public ObservableCollection<FileManagerTabHeaderViewModel> Tabs { get => tabs; private set => tabs = value; }
        /// <summary>
        /// Switching flips IsSelected on the old and new headers, and each header saves that to
        /// settings. ActivateTab is then called only when the logic's active tab differs, which
        /// keeps the logic-driven path from calling back into the logic.
        /// </summary>
        public FileManagerTabHeaderViewModel SelectedTab
        {
            get => selected_tab;
            set
            {
                if (selected_tab == value) return;
                selected_tab?.SetSelected(false);
                value?.SetSelected(true);
                selected_tab = value;
                RaisePropertyChanged(nameof(SelectedTab));
                if (value?.Guid != panel_logic.ActiveTab?.Guid) panel_logic.ActivateTab(value.Guid, value.FullPath);
            }
        }
        public SyncCommand SetActivePanelCommand { get; }
        public SyncCommand TabAddCommand { get; }
        public SyncCommand<object> CloseAllTabsCommand { get; }

        public FileManagerPanelViewModel()
        {
            Tabs = new ObservableCollection<FileManagerTabHeaderViewModel>();
            Tabs.CollectionChanged += Tabs_CollectionChanged;

            SetActivePanelCommand = new SyncCommand(() =>
            {
                LANROTOFileManager.Instace.FileManagerClientLogic.SetActivePanel(Name);
            });

            TabAddCommand = new SyncCommand(() =>
            {
                panel_logic.CreateTab("\\", true);
            });

            // Closes every tab except the given one and any locked ones, through each header's own
            // close command so removal goes through RemoveTab. The ToArray snapshot matters
            // because removal events change Tabs during the loop. The command is enabled only
            // while more than one tab exists.
            CloseAllTabsCommand = new SyncCommand<object>(t =>
            {
                if (t is FileManagerTabHeaderViewModel tab_header_view_model)
                {
                    var tabs_for_removing = Tabs.Where(tab => tab.Guid != tab_header_view_model.Guid && !tab.IsLocked)
                        .ToArray();
                    foreach (FileManagerTabHeaderViewModel tab in tabs_for_removing)
                    {
                        tab.TabCloseCommand.Execute();
                    }
                }

            }, o => Tabs.Count > 1);
        }

        private void PanelLogic_OnTabAdded(object sender, (Guid tab_guid, string full_path, bool lock_tab, bool select_tab) e)
        {
            var header = new FileManagerTabHeaderViewModel(e.tab_guid, panel_logic, e.full_path);
            
            Tabs.Add(header);
            
            // Lock is set only after the header is built with its path, so LockedFullPath captures
            // that initial path.
            if (e.lock_tab) header.SetLock(true);
            if (e.select_tab) SelectedTab = header;
        }

        private void PanelLogic_OnActiveTabChanged(object sender, Guid e) => SelectedTab =
            Tabs.First(t => t.Guid == e);

        private void PanelLogic_OnTabClose(object sender, Guid e)
        {
            var tab_for_closing = Tabs.First(t => t.Guid == e);
            // Before the selected tab is removed, selection moves to a neighbour: the next tab, or
            // the previous one when the last is closed. With tabs A, B, C and C selected, closing
            // C selects B.
            if (SelectedTab.Guid == e)
            {
                int index = Tabs.IndexOf(tab_for_closing);
                SelectedTab = index == Tabs.Count - 1 ? Tabs.ElementAt(index - 1) : Tabs.ElementAt(index + 1);
            }
            
            Tabs.Remove(tab_for_closing);
        }

        private void PanelLogic_OnTabHeaderNameChanged(object sender, (Guid tab_guid, string full_path) e)
        {
            if (Tabs.Any()) Tabs.First(tab => tab.Guid == e.tab_guid).ChangeHeaderName(e.full_path);
        }
        
        private void PanelLogic_OnPanelActivationChanged(object sender, bool e) => IsActive = e;

        /// <summary>
        /// Keeps CanClose in step with the tab count: the first tab added cannot close, adding a
        /// second makes both closable, and dropping back to one disables closing again.
        /// </summary>
        private void Tabs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    switch (Tabs.Count)
                    {
                        case 1:
                            Tabs.First().SetCanClose(false);
                            break;
                        case 2:
                            foreach (FileManagerTabHeaderViewModel tab in Tabs) tab.SetCanClose(true);
                            break;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (Tabs.Count == 1)
                    {
                        Tabs.First().SetCanClose(false);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
           
        }
        
        public void Initialize(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException($"{nameof(FileManagerPanelViewModel)} : {nameof(name)} can not be null");
            
            // The panel must already be registered under this name in the client logic. Handlers
            // are attached before any tab is created or loaded so that the resulting OnTabAdded
            // events are caught.
            panel_logic = LANROTOFileManager.Instace.FileManagerClientLogic.Panels[name];
            panel_logic.OnTabAdded += PanelLogic_OnTabAdded;
            panel_logic.OnActiveTabChanged += PanelLogic_OnActiveTabChanged;
            panel_logic.OnTabRemoved += PanelLogic_OnTabClose;
            panel_logic.OnTabHeaderNameChanged += PanelLogic_OnTabHeaderNameChanged;
            panel_logic.OnPanelActivationChanged += PanelLogic_OnPanelActivationChanged;

            Name = name;

            // The current user's saved tab settings are filtered to this panel. With none, one tab
            // at the root path is created; otherwise each saved tab is reloaded with its id, path,
            // lock and selection state.
            var tabs = LANROTOGeneral.Instace.LocalSettingsLogic.GetForCurrentUser<FileManagerTabSetting>(nameof(FileManagerTabSetting)).Where(t => t.PanelName == Name).ToArray();

            if (tabs.Length == 0) panel_logic.CreateTab("\\", true);
            else
            {
                foreach (FileManagerTabSetting tab in tabs)
                {
                    panel_logic.LoadTab(tab.Guid, tab.FullPath, tab.IsLocked, tab.IsSelected);
                }
            }
        }
    }
}

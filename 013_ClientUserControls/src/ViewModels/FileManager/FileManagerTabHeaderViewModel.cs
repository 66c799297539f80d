/*
 * Represents one tab header in a file manager panel: its display name, path, lock and selection
 * state, and whether it may be closed. Changes of path, lock and selection are written back to the
 * current user's saved tab setting matched by Guid, but only if that setting already exists. A
 * locked tab remembers LockedFullPath, and clicking it sends the panel back to that path. Closing
 * goes through the panel logic's RemoveTab, after a confirmation dialog for locked tabs.
 */
using ClientCommand;
using ClientExtensions.Contracts.Logic;
using Prism.Mvvm;
using System;
using System.Linq;
using ClientExtensions.Contracts.Logic.FileManager;
using Extensions.LocalSettingsModels;
using ClientLogic;

namespace ClientUserControls.ViewModels.FileManager
{
    public sealed class FileManagerTabHeaderViewModel : BindableBase
    {
        private readonly IFileManagerPanelLogic panel_logic;
        private readonly ILocalSettingsLogic local_settings;
        
        private string name;
        private string full_path;
        private bool is_locked;
        private bool is_selected;
        private string locked_full_path;
        private bool can_close;
        private Guid guid;

        private readonly SyncCommand<FileManagerTabHeaderViewModel> tab_click_command;
        private readonly SyncCommand tab_lock_command;
        private readonly AsyncCommand tab_close_command;
        
        public Guid Guid { get => guid; private set => guid = value; }
        public string Name
        {
            get => name;
            private set
            {
                if (name == value) return;
                name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }
        public string FullPath
        {
            get => full_path;
            private set
            {
                if (full_path == value) return;
                full_path = value;
                RaisePropertyChanged(nameof(FullPath));
            }
        }
        public bool IsLocked
        {
            get => is_locked;
            private set
            {
                if (is_locked == value) return;
                is_locked = value;
                RaisePropertyChanged(nameof(IsLocked));
            }
        }
        public bool IsSelected
        {
            get => is_selected;
            private set
            {
                if (is_selected == value) return;
                is_selected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
        public string LockedFullPath
        {
            get => locked_full_path;
            private set
            {
                if (locked_full_path == value) return;
                locked_full_path = value;
                RaisePropertyChanged(nameof(LockedFullPath));
            }
        }
        public bool CanClose
        {
            get => can_close;
            private set
            {
                if (can_close == value) return;
                can_close = value;
                RaisePropertyChanged(nameof(CanClose));
            }
        }
        public SyncCommand<FileManagerTabHeaderViewModel> TabClickCommand { get => tab_click_command; }
        public SyncCommand TabLockCommand { get => tab_lock_command; }
        public AsyncCommand TabCloseCommand { get => tab_close_command; }

        public FileManagerTabHeaderViewModel(Guid tab_guid, IFileManagerPanelLogic panel_logic, string full_path)
        {
            this.panel_logic = panel_logic ?? throw new ArgumentNullException($"{nameof(panel_logic)}");
            local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;
            Guid = tab_guid;
            // The tab starts out closable; the owning panel adjusts this as the tab count changes.
            CanClose = true;
            
            tab_click_command = new SyncCommand<FileManagerTabHeaderViewModel>(tab =>
            {
                // Clicks on unlocked tabs do nothing here; a locked tab is returned to the path it
                // was locked at.
                if (IsLocked) this.panel_logic.SetAddressTab(tab.Guid, LockedFullPath);
            });

            tab_lock_command = new SyncCommand(() =>
            {
                SetLock(!IsLocked);
            });

            tab_close_command = new AsyncCommand(async _ =>
            {
                if (IsLocked)
                {
                    // A locked tab needs a confirmed answer, and a null or false result cancels
                    // the close.
                    var answer = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
                        "Вы действительно хотите закрыть вкладку?", default, "Внимание", "Да", "Отмена", true);

                    if (answer == null || !answer.Value) return;
                }

                panel_logic.RemoveTab(Guid);
            }, a => CanClose);

            ChangeHeaderName(full_path);
        }

        #region privateMethods
        /// <summary>
        /// Takes the last backslash-separated segment: "\A\B" splits into "", "A", "B" and gives
        /// "B", while a trailing backslash gives an empty name.
        /// </summary>
        private string GetName(string path)
        {
            return path.Split('\\').Last();
        }

        /// <summary>
        /// Only an existing setting with this Guid is updated; if none is stored, nothing is saved.
        /// The panel name is refreshed along with the path, selection and lock state.
        /// </summary>
        private void SaveTabToSettings(string path)
        {
            FileManagerTabSetting tab_setting =
                local_settings.GetForCurrentUser<FileManagerTabSetting>(nameof(FileManagerTabSetting))
                    .FirstOrDefault(t => t.Guid == Guid);

            if (tab_setting != null)
            {
                tab_setting.FullPath = path;
                tab_setting.IsSelected = IsSelected;
                tab_setting.IsLocked = IsLocked;
                tab_setting.PanelName = panel_logic.Name;
                
                local_settings.AddOrUpdateForCurrentUser(nameof(FileManagerTabSetting), tab_setting);
            }
        }
        
        #endregion

        public void ChangeHeaderName(string ful_path)
        {
            if (FullPath == ful_path) return;
            // Null or blank paths become the root backslash path.
            FullPath = string.IsNullOrWhiteSpace(ful_path) ? "\\" : ful_path;
            
            // A locked tab keeps its name and saved path and tracks FullPath only in memory. An
            // unlocked tab at the root path gets a fixed root label instead of a segment name.
            if (!IsLocked)
            {
                Name = FullPath == "\\" ? "Проекты" : GetName(FullPath);
                SaveTabToSettings(FullPath);
            }
        }

        public void SetLock(bool locked)
        {
            if (IsLocked == locked) return;

            // Locking snapshots the current path as LockedFullPath and saves it. Unlocking only
            // clears the flag, so LockedFullPath and the stored lock state stay unchanged until
            // the next save.
            IsLocked = locked;
            if (IsLocked)
            {
                LockedFullPath = FullPath;
                SaveTabToSettings(LockedFullPath);
            }
        }

        public void SetSelected(bool selected)
        {
            if (IsSelected == selected) return;
            IsSelected = selected;
            // Locked tabs save their locked path, so the stored path stays the one they return to.
            SaveTabToSettings(IsLocked ? LockedFullPath : FullPath);
        }

        public void SetCanClose(bool canclose)
        {
            CanClose = canclose;
        }
    }
}

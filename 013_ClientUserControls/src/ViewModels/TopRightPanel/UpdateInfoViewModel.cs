/*
 * Tracks whether a newer application version is available and exposes it for binding. A
 * DispatcherTimer asks the update logic every 30 minutes and stores the version info it finds,
 * setting HasUpdate and ShowUpdates. When nothing is found, the timer clears all three properties.
 * UpdateCommand runs the same check on demand. If it finds a version, it stops the timer and
 * passes the version to ApplicationLogic.Update; otherwise it clears the state and tells the user
 * no update is available.
 */
using System;
using System.Windows.Threading;
using ClientCommand;
using ClientLogic;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.FileType;
using Prism.Mvvm;

namespace ClientUserControls.ViewModels.TopRightPanel
{
    public sealed class UpdateInfoViewModel : BindableBase
    {
        #region Fields

        /// <summary>
        /// Created and started at the end of the constructor, so the first periodic check runs 30
        /// minutes after the view model is built.
        /// </summary>
        private readonly DispatcherTimer update_timer;

        private CommonVersionInfo common_version_info;

        private bool show_updates;

        private bool has_update;

        #endregion

        #region Properties

        public CommonVersionInfo CommonVersionInfo
        {
            get => common_version_info;
            private set
            {
                if (common_version_info == value) return;
                common_version_info = value;
                RaisePropertyChanged();
            }
        }

        public bool HasUpdate
        {
            get => has_update;
            private set
            {
                if (has_update == value) return;
                has_update = value;
                RaisePropertyChanged();
            }
        }

        public bool ShowUpdates
        {
            get => show_updates;
            set
            {
                if (show_updates == value) return;
                show_updates = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Commands

        public IAsyncCommand UpdateCommand { get; }

        #endregion

        public UpdateInfoViewModel()
        {
            UpdateCommand = new AsyncCommand(async _ =>
            {
                CommonVersionInfo version_info = CoreLogicFactory.Instance.UpdateLogic.CheckUpdate();
                if (version_info == null)
                {
                    ShowUpdates = false;
                    HasUpdate = false;
                    CommonVersionInfo = null;
                    await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                        "В данный момент обновление недоступно");
                }
                else
                {
                    // The timer is stopped before Update so a periodic check cannot run while the
                    // update is under way.
                    update_timer?.Stop();
                    LANROTOGeneral.Instace.ApplicationLogic.Update(version_info);
                }
            });
            update_timer = new DispatcherTimer {Interval = TimeSpan.FromMinutes(30)};
            update_timer.Tick += UpdateTimer_Tick;
            update_timer.Start();
        }

        #region Methods

        private void UpdateTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped during the check and started again at the end. This keeps ticks
            // from overlapping and measures each 30 minutes from the end of the previous check.
            update_timer.Stop();
            CommonVersionInfo common_version_info = CoreLogicFactory.Instance.UpdateLogic.CheckUpdate();
            if (common_version_info != null)
            {
                CommonVersionInfo = common_version_info;
                // ShowUpdates is raised only when HasUpdate changes from false to true, and only
                // while the main window is visible. Later ticks that still find an update just
                // refresh CommonVersionInfo without reopening the display.
                if (!HasUpdate)
                {
                    HasUpdate = true;
                    if(LANROTOGeneral.Instace.MainWindowStateLogic.IsVisible) ShowUpdates = true;
                }
            }
            else
            {
                HasUpdate = false;
                ShowUpdates = false;
                CommonVersionInfo = null;
            }
            update_timer.Start();
        }

        #endregion
    }
}

using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using ClientCommand;
using ClientExtensions.Contracts.Analytics.ProfilesSummaryTableTab;
using ClientLogic;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.FrontEnd.Analytic;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem
{
    /// <summary>
    /// One warning of a summary table row. A click opens the warning's dialog and marks the
    /// warning read in the saved settings; a new unread warning is red, an unread one orange and a
    /// read one gray.
    /// </summary>
    public abstract class AnalyticWarningBase : BindableBase, IWarning
    {
        private bool is_read;
        private bool is_new;

        protected AnalyticWarningBase(CommonUser user, AnalyticWarningType warning_type, bool is_new, bool is_read)
        {
            User = user ?? throw new ArgumentNullException(nameof(user));
            WarningType = warning_type;
            this.is_new = is_new;
            this.is_read = is_read;
            // The warning is marked read only after the dialog closes; if showing the dialog
            // throws, the flags stay as they were. SetRead hands back the stored (IsNew, IsRead)
            // pair.
            ClickAsyncCommand = new AsyncCommand(async _ =>
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog(DialogName, CancellationToken.None, GetDialogParameters());
                (IsNew, IsRead) = SetRead(ProfilesSummaryTableClientLogic.Instance);
            });
        }

        public CommonUser User { get; }
        public AnalyticWarningType WarningType { get; }
        public abstract string WarningInfo { get; }
        public abstract string ShortWarningInfo { get; }

        public bool IsRead
        {
            get => is_read;
            // WarningColor depends on both flags, so a change of either must raise it.
            set { if (SetProperty(ref is_read, value)) RaisePropertyChanged(nameof(WarningColor)); }
        }

        public bool IsNew
        {
            get => is_new;
            set { if (SetProperty(ref is_new, value)) RaisePropertyChanged(nameof(WarningColor)); }
        }

        /// <summary>
        /// Read wins over new: a new warning that has been read is gray.
        /// </summary>
        public Color WarningColor => IsRead ? Colors.Gray : IsNew ? Colors.Red : Colors.Orange;

        public IAsyncCommand ClickAsyncCommand { get; }

        protected abstract string DialogName { get; }
        protected abstract DialogParameters GetDialogParameters();
        /// <summary>
        /// Stores the read state for User in the settings and returns the resulting (IsNew,
        /// IsRead), in that order.
        /// </summary>
        private protected abstract (bool, bool) SetRead(ProfilesSummaryTableClientLogic logic);
    }
}

/*
 * Serves as the abstract view model for Prism dialogs, turning the dialog service's open and close
 * calls into content setup, result reporting and stored window geometry. OnDialogOpened reads the
 * control keys from the incoming parameters, copies every other key into Parameters, optionally
 * loads the stored size through ILocalSettingsLogic, and finally calls InitializeContent. Accept,
 * Cancel and End all close the dialog by raising RequestClose with a DialogResult. Size and
 * position are kept per DialogName in DialogBaseSettings.DialogsSizesList. They are read or
 * written only when resizing is allowed, a settings service was supplied and the dialog was opened
 * with the ExternalWindow key; OnDialogClosed writes the final size.
 */
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;

using System.Threading;
using ClientCommand;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts.Logic;
using Extensions.LocalSettingsModels;

namespace ClientDialogControl.Extentions
{
    public abstract class PrismDialogBase : DefaultBase, IDialogAware
    {
        private double height;
        /// <summary>
        /// Null until OnDialogOpened receives a non-null LocalSettings value; while it is null,
        /// every load and save method returns without touching storage.
        /// </summary>
        private ILocalSettingsLogic local_settings_logic;
        /// <summary>
        /// Overwritten from storage by each load or save call rather than reused between them.
        /// </summary>
        private DialogBaseSettings dialog_base_settings;
        protected IDialogParameters Parameters { get; }
        private string dialog_name;
        public string DialogName
        {
            get => dialog_name;
            private set => SetProperty(ref dialog_name, value);
        }

        private Guid dialog_id;
        public Guid DialogId
        {
            get => dialog_id;
            private set => SetProperty(ref dialog_id, value);
        }

        /// <summary>
        /// True only when the opening parameters contain the ExternalWindow key, whatever its
        /// value; all persistence depends on it.
        /// </summary>
        private bool is_modal;

        public bool IsModal
        {
            get => is_modal;
            private set => SetProperty(ref is_modal, value);
        }
        private bool is_dialog;

        protected bool IsDialog
        {
            get => is_dialog;
            private set => SetProperty(ref is_dialog, value);
        }

        private string title;
        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        private bool close_on_outside_click;
        public bool CloseOnOutsideClick
        {
            get => close_on_outside_click;
            private set => SetProperty(ref close_on_outside_click, value);
        }

        public double Height
        {
            get => height;
            set => SetProperty(ref height, value);
        }

        private double width;
        public double Width
        {
            get => width;
            set => SetProperty(ref width, value);
        }

        /// <summary>
        /// Item1 is the width and Item2 the height, each a percentage of the main window's actual
        /// size.
        /// </summary>
        private Tuple<double, double> desired_size_percentage;
        public Tuple<double, double> DesiredSizePercentage
        {
            get => desired_size_percentage;
            set
            {
                SetProperty(ref desired_size_percentage, value);
                // Every assignment recomputes Width and Height at once; for example, (50, 75) on a
                // 1600 x 900 main window gives 800 x 675.
                SetDialogWindowSize();
            }
        }

        /// <summary>
        /// False until the constructor sets it, after which the AllowSizeChange parameter may
        /// override it; when false, no size is computed or stored.
        /// </summary>
        public bool SizeChangeAllowed { get; private set; }

        private readonly SyncCommand accept_command;
        public SyncCommand AcceptCommand => accept_command;

        private readonly SyncCommand cancel_command;
        public SyncCommand CancelCommand => cancel_command;

        public IAsyncCommand AcceptAsyncCommand { get; protected set; }
        public IAsyncCommand CancelAsyncCommand { get; protected set; }

        public event Action<IDialogResult> RequestClose;

        public event EventHandler OnSettingsLoaded;

        /// <summary>
        /// Disposed in OnDialogClosed, so its token must not be requested after the dialog closes.
        /// </summary>
        public readonly CancellationTokenSource cancellation_token_source = new CancellationTokenSource();

        public PrismDialogBase()
        {
            // SizeChangeAllowed is still false here, so this setter's size calculation returns
            // early; the explicit call below performs it once resizing is enabled.
            DesiredSizePercentage = new Tuple<double, double>(80, 80);
            Parameters = new DialogParameters();
            SizeChangeAllowed = true;
            if (Application.Current.MainWindow != null && !IsModal && IsDialog) Application.Current.MainWindow.SizeChanged += MainWindow_SizeChanged;
            SetDialogWindowSize();
            // AcceptCommand's availability comes from CanAccept, which subclasses can override.
            accept_command = new SyncCommand(() => Accept(), CanAccept);
            cancel_command = new SyncCommand(() => Cancel());
        }

        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetDialogWindowSize();
        }

        protected abstract void InitializeContent();

        protected virtual bool CanAccept()
        {
            return true;
        }

        /// <summary>
        /// A null param produces a result without parameters; otherwise the parameters travel with
        /// the OK result to whoever handles RequestClose.
        /// </summary>
        protected void Accept(IDialogParameters? param=null)
        {
            if (param is null) CloseDialog(new DialogResult(ButtonResult.OK));
            else CloseDialog(new DialogResult(ButtonResult.OK, param));
        }
        protected void Cancel(IDialogParameters? param=null)
        {
            if (param is null) CloseDialog(new DialogResult(ButtonResult.Cancel));
            else CloseDialog(new DialogResult(ButtonResult.Cancel, param));

        }

        /// <summary>
        /// Lets callers close with any ButtonResult, not only OK or Cancel.
        /// </summary>
        public void End(ButtonResult result, IDialogParameters? param = null)
        {
            if (param is null) CloseDialog(new DialogResult(result));
            else CloseDialog(new DialogResult(result, param));
        }

        private void LoadSettings()
        {
            // Loading needs resizing allowed, a settings service and an external window; otherwise
            // the stored size is ignored and OnSettingsLoaded is not raised.
            if (!SizeChangeAllowed || local_settings_logic is null) return;
            if (!IsModal) return;

            dialog_base_settings = local_settings_logic.GetState<DialogBaseSettings>(typeof(DialogBaseSettings));
            if (dialog_base_settings is null) return;

            // A missing list is replaced in memory so the lookup below works; it is not saved from
            // here.
            if (dialog_base_settings.DialogsSizesList is null) dialog_base_settings.DialogsSizesList = new List<DialogBaseSettings.DialogSizeLocator>();

            // Entries are matched by DialogName, and if several share a name, the first one wins.
            var dialog_size_locator = dialog_base_settings.DialogsSizesList.FirstOrDefault(locator => locator.DialogViewName == DialogName);
            if (dialog_size_locator != null)
            {
                Width = dialog_size_locator.Width;
                Height = dialog_size_locator.Height;

            }
            // Raised even when no entry matched, so the window then takes the percentage-based
            // size already held in Width and Height.
            OnSettingsLoaded?.Invoke(this, EventArgs.Empty);
        }

        private void SaveSettings()
        {
            if (!SizeChangeAllowed || local_settings_logic is null) return;
            if (!IsModal) return;

            // State is re-read just before the change, so the write is based on what storage holds
            // at that moment.
            dialog_base_settings = local_settings_logic.GetState<DialogBaseSettings>(typeof(DialogBaseSettings));
            if (dialog_base_settings is null) return;

            if (dialog_base_settings.DialogsSizesList is null) dialog_base_settings.DialogsSizesList = new List<DialogBaseSettings.DialogSizeLocator>();

            var dialog_size_locator = dialog_base_settings.DialogsSizesList.FirstOrDefault(locator => locator.DialogViewName == DialogName);
            // A dialog without an entry gets a new one; otherwise the existing entry's size is
            // updated in place, and then the whole settings object is saved.
            if (dialog_size_locator is null)
            {
                dialog_base_settings.DialogsSizesList.Add(new DialogBaseSettings.DialogSizeLocator
                {
                    Width = Width,
                    DialogViewName = DialogName,
                    Height = Height,
                });
            }
            else
            {
                dialog_size_locator.Width = Width;
                dialog_size_locator.Height = Height;
            }

            local_settings_logic.SaveState<DialogBaseSettings>(dialog_base_settings);
        }

        internal void SetDialogWindowSize()
        {
            if (!SizeChangeAllowed) return;
            var main_window = Application.Current.MainWindow;
            if (main_window is null) return;

            // For example, a main window 1200 wide with Item1 = 80 gives Width = 12 x 80 = 960.
            // Before the main window is laid out its actual size is 0, which gives 0.
            Width = (main_window.ActualWidth / 100) * DesiredSizePercentage.Item1;
            Height = (main_window.ActualHeight / 100) * DesiredSizePercentage.Item2;
        }

        public Tuple<double?, double?> LoadStartPoint()
        {
            if (!SizeChangeAllowed || local_settings_logic is null) return new Tuple<double?, double?>(null,null);
            if (!IsModal) return new Tuple<double?, double?>(null, null);

            dialog_base_settings = local_settings_logic.GetState<DialogBaseSettings>(typeof(DialogBaseSettings));
            if (dialog_base_settings is null) return new Tuple<double?, double?>(null,null);

            if (dialog_base_settings.DialogsSizesList is null) dialog_base_settings.DialogsSizesList = new List<DialogBaseSettings.DialogSizeLocator>();

            var dialog_size_locator = dialog_base_settings.DialogsSizesList.FirstOrDefault(locator => locator.DialogViewName == DialogName);
            if (dialog_size_locator != null)
            {
                double screens_width = 0, screens_height = 0;
                // The working-area widths and heights of all screens are summed to form a rough
                // bound; for example, two 1920 x 1040 screens give 3840 and 2080.
                foreach (var item in System.Windows.Forms.Screen.AllScreens)
                {
                    screens_width += item.WorkingArea.Width;
                    screens_height += item.WorkingArea.Height;
                }
                // A stored point beyond that bound yields (0, 0), which ExternalDialogWindow
                // treats as no position and centres the window; negative stored values pass
                // through unchanged.
                if (screens_width < dialog_size_locator.Left || screens_height < dialog_size_locator.Top)
                    return new Tuple<double?, double?>(0, 0);
                return new Tuple<double?, double?>(dialog_size_locator.Left,dialog_size_locator.Top);
            }
            // No stored entry gives (null, null), which the window also reads as no position.
            return new Tuple<double?, double?>(null,null);
        }

        public void SaveStartPoint(double left, double top)
        {
            if(local_settings_logic is null || !(SizeChangeAllowed)) return;
            if (!IsModal) return;

            dialog_base_settings = local_settings_logic.GetState<DialogBaseSettings>(typeof(DialogBaseSettings));
            if (dialog_base_settings is null) return;

            if (dialog_base_settings.DialogsSizesList is null) dialog_base_settings.DialogsSizesList = new List<DialogBaseSettings.DialogSizeLocator>();

            var dialog_size_locator = dialog_base_settings.DialogsSizesList.FirstOrDefault(locator => locator.DialogViewName == DialogName);
            // Position is upserted the same way SaveSettings upserts size, so both share one entry
            // per DialogName.
            if (dialog_size_locator is null)
            {
                dialog_base_settings.DialogsSizesList.Add(new DialogBaseSettings.DialogSizeLocator
                {
                    DialogViewName = DialogName,
                    Left = left,
                    Top = top
                });
            }
            else
            {
                dialog_size_locator.Left = left;
                dialog_size_locator.Top = top;
            }

            local_settings_logic.SaveState<DialogBaseSettings>(dialog_base_settings);
        }

        private void CloseDialog(IDialogResult dialog_result)
        {
            // With no RequestClose subscriber, the call does nothing and the dialog stays open.
            RequestClose?.Invoke(dialog_result);
        }

        public virtual bool CanCloseDialog()
        {
            return true;
        }

        public virtual void OnDialogClosed()
        {
            // The size is saved here, after the window has pushed its last ActualWidth and
            // ActualHeight into Width and Height.
            if (Application.Current.MainWindow != null) Application.Current.MainWindow.SizeChanged -= MainWindow_SizeChanged; 
            SaveSettings();
            cancellation_token_source.Dispose();
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {

            IsDialog = true;
            // A scoped region manager is created only when none was set, so the one
            // ExternalDialogWindow assigned on the data-context change is kept.
            if (RegionManager is null) RegionManager = new Prism.Regions.RegionManager().CreateRegionManager();
            if (parameters.ContainsKey("ExternalWindow")) IsModal = true;
            if (parameters.TryGetValue("CloseOnOutsideClick", out bool close_parameter)) CloseOnOutsideClick = close_parameter;
            if (parameters.TryGetValue("Title", out string title_parameter)) Title = title_parameter;
            // IsModal, SizeChangeAllowed and DialogName must be set before LoadSettings below,
            // since it checks the first two and looks entries up by the name.
            if (parameters.TryGetValue("AllowSizeChange", out bool size_change_parameter)) SizeChangeAllowed = size_change_parameter;
            if (parameters.TryGetValue("DialogName", out string dialog_name)) DialogName = dialog_name;
            if (parameters.TryGetValue("DialogId", out Guid dialog_id)) DialogId = dialog_id;

            if (parameters.TryGetValue("LocalSettings", out ILocalSettingsLogic local_settings)) {
                if (local_settings is not null)
                {
                    local_settings_logic = local_settings;
                    // LoadSettings reads the state again itself; this read only fills the field
                    // beforehand.
                    dialog_base_settings = local_settings_logic.GetState<DialogBaseSettings>(typeof(DialogBaseSettings));
                    LoadSettings();
                }
            }

            // Control keys are filtered out and every other key is copied into Parameters; Title
            // is not filtered, so it is both applied and forwarded.
            foreach (var item in from string key in parameters.Keys
                                 where key != "ExternalWindow" && key != "CloseOnOutsideClick"
                                        && key != "AllowSizeChange"
                                        && key != "LocalSettings"
                                        && key != "DialogName" && key != "DialogId"
                                 select key)
            {
                Parameters.Add(item, parameters.GetValue<object>(item));
            }

            // Called last, so subclasses see Title, DialogName, the stored size and Parameters
            // already in place.
            InitializeContent();
        }
    }
}

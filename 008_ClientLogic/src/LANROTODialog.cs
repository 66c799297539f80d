/*
 * Lazily created singleton that hands out dialog helpers. The common and GIP-table dialog logic
 * objects are built on first access and then reused. The Prism dialog logic is built in two
 * stages. Until the current server has a name and the user profile is set, a plain instance is
 * created once and reused. After both are present, a new instance wired to the local settings
 * replaces it and is returned from then on.
 */
using ClientDialogControl;
using ClientDialogControl.Logic;
using ClientExtensions.Contracts.GipTable;
using ClientExtensions.Contracts.Logic.Dialog;
using CoreLogicC;
using Prism.Ioc;
using Prism.Services.Dialogs;
using System;

namespace ClientLogic
{
    public sealed class LANROTODialog
    {
        private static readonly Lazy<LANROTODialog> instance = new Lazy<LANROTODialog>(() => new LANROTODialog());

        private PrismDialogLogic prism_dialog_logic;

        private bool dialog_logic_loaded_fully;

        private IDialogCommonLogic dialog_common_logic;

        private IDialogGipTableLogic dialog_gip_table_logic;

        public static LANROTODialog Instace => instance.Value;

        /// <summary>
        /// The common dialogs (information, confirmation, text input) over PrismDialogLogic.
        /// </summary>
        public IDialogCommonLogic DialogCommonLogic => dialog_common_logic ?? (dialog_common_logic = new PublicLogic.Dialog.DialogCommonLogic());

        public IDialogGipTableLogic DialogGipTableLogic => dialog_gip_table_logic ?? (dialog_gip_table_logic = new PublicLogic.Dialog.DialogGipTableLogic());

        public IPrismDialogLogic PrismDialogLogic
        {
            get
            {
                // Once the settings-wired instance exists, the server and profile checks are
                // skipped for good.
                if (dialog_logic_loaded_fully) return prism_dialog_logic;

                var server_info = CoreLogicFactory.Instance.SystemLogic.GetCurrentServer();

                // A server record whose name is empty or whitespace counts as not yet initialized.
                bool is_server_initialized = server_info != null && !string.IsNullOrWhiteSpace(server_info.Name);

                bool is_user_initialized = LANROTOGeneral.Instace.MyProfile != null;

                bool is_full_load = is_server_initialized && is_user_initialized;

                if (is_full_load)
                {
                    prism_dialog_logic = new PrismDialogLogic(IContainerProviderExtensions.Resolve<DialogService>(ContainerLocator.Current))
                    {
                        LocalSettings = LANROTOGeneral.Instace.LocalSettingsLogic
                    };

                    dialog_logic_loaded_fully = true;

                    return prism_dialog_logic;
                }

                // Early callers get a basic instance without LocalSettings. It is cached so that
                // repeated calls before initialization share one object.
                return prism_dialog_logic ?? (prism_dialog_logic = new PrismDialogLogic(IContainerProviderExtensions.Resolve<DialogService>(ContainerLocator.Current)));
            }
        }
    }
}

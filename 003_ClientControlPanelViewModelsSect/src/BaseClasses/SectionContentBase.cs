using System;
using System.Threading.Tasks;
using ClientControlPanel.CommonItems;
using ClientControlPanel.Model;
using ClientExtensions.AbstractClasses;
using Extensions;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Regions;

namespace ClientControlPanel.BaseClasses
{
    /// <summary>
    /// Base of every section's view model. The panel passes its ControlPanelModel on each
    /// navigation to a section ("ControlPanelModel"); a section takes the logic and rights from
    /// the first one it gets, and from each new one (a new visit to the panel), and loads its data
    /// then.
    /// </summary>
    public abstract class SectionContentBase : DefaultBase, IDisposable
    {
        private ControlPanelModel model;
        // No rights until the panel's model arrives, so commands that check rights stay disabled.
        private ControlPanelAccessEx current_user_rights = new ControlPanelAccessEx(null);

        protected IAdminControlPanelLogic admin_control_panel_logic;
        protected IGeneralInfoLogic general_info_logic;

        internal ControlPanelModel Model
        {
            get => model;
            private set => SetProperty(ref model, value);
        }

        public ControlPanelAccessEx CurrentUserRights
        {
            get => current_user_rights;
            private set => SetProperty(ref current_user_rights, value);
        }

        /// <summary>Loads what the section shows; runs once per panel model.</summary>
        internal virtual Task InitializeAsync() => Task.CompletedTask;

        public override void OnNavigatedTo(NavigationContext navigation_context)
        {
            if (!(navigation_context.Parameters["ControlPanelModel"] is ControlPanelModel new_model) || ReferenceEquals(new_model, Model))
                return;

            admin_control_panel_logic = new_model.admin_control_panel_logic;
            general_info_logic = new_model.general_info_logic;
            CurrentUserRights = new_model.CurrentUserRights;
            Model = new_model;
            InitializeAsync().ForgetSafely();
        }

        /// <summary>The base holds nothing to release; sections release their timers.</summary>
        public virtual void Dispose()
        {
        }
    }
}

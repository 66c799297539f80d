using ClientExtensions.Contracts.Logic.FileManager;
using Prism.Regions;
using System;
using System.Collections.Generic;

namespace ClientLogic.PublicLogic.FileManager
{
    /// <summary>
    /// The panels of the file manager, keyed by their region name; exactly one of them is active
    /// once SetActivePanel has run.
    /// </summary>
    public sealed class FileManagerClientLogic : IFileManagerClientLogic
    {
        public Dictionary<string, IFileManagerPanelLogic> Panels { get; } = new Dictionary<string, IFileManagerPanelLogic>();

        public IFileManagerPanelLogic ActivePanel { get; private set; }

        public event EventHandler<string> OnActivePanelChanged;

        /// <summary>
        /// A name with no panel yet (its view not created) is ignored. The named panel becomes
        /// active and every other one inactive.
        /// </summary>
        public void SetActivePanel(string panel_name)
        {
            if (panel_name is null || !Panels.TryGetValue(panel_name, out IFileManagerPanelLogic panel)) return;
            if (ReferenceEquals(ActivePanel, panel)) return;

            foreach (IFileManagerPanelLogic other in Panels.Values)
                if (!ReferenceEquals(other, panel)) other.SetActive(false);

            ActivePanel = panel;
            panel.SetActive(true);
            OnActivePanelChanged?.Invoke(this, panel_name);
        }

        /// <summary>
        /// The panel view calls this each time it is created, so a panel of the same name is
        /// replaced by one bound to the new view's region manager.
        /// </summary>
        public void AddPanel(string panel_name, IRegionManager region_manager)
        {
            if (string.IsNullOrWhiteSpace(panel_name)) throw new ArgumentNullException(nameof(panel_name));

            Panels[panel_name] = new FileManagerPanelLogic(panel_name, region_manager ?? throw new ArgumentNullException(nameof(region_manager)));
        }
    }
}

using System;
using ClientExtensions.Contracts.Logic.FileManager;

namespace ClientExtensions.Models
{
    /// <summary>
    /// Sent by a file manager panel under NavigationParameterName.FileManagerTabItem when it shows
    /// a tab: the tab's Guid, the path it opens and the panel that owns it.
    /// </summary>
    public sealed class FileManagerTabItemNavigationRequestModel
    {
        public Guid Guid { get; }
        public string FullPath { get; }
        public IFileManagerPanelLogic FileManagerPanelLogic { get; }

        public FileManagerTabItemNavigationRequestModel(Guid guid, string full_path, IFileManagerPanelLogic file_manager_panel_logic)
        {
            Guid = guid;
            FullPath = full_path;
            FileManagerPanelLogic = file_manager_panel_logic;
        }
    }
}

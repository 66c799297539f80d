/*
 * Maps keyboard shortcuts to file manager operations, acting only while the selected main page is
 * FileManager. Both ExecuteKey overloads feed Execute, which picks the action by key and modifier
 * and starts it as a fire-and-forget task through ForgetSafely. The navigation logic is taken when
 * the object is built, while the file manager logic is looked up on first use and then cached.
 */
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Contracts.Logic.FileManager;
using ClientExtensions.Contracts.Logic.Navigation;
using Extensions;
using System.Windows.Input;

namespace ClientLogic.PublicLogic
{
    internal sealed class GlobalHotKeyLogic : ClientExtensions.Contracts.Logic.IGlobalHotKeyLogic
    {
        private IFileManagerIOLogic file_manager_io_logic;
        private readonly INavigationInfoLogic navigation_info_logic;

        public GlobalHotKeyLogic()
        {
            navigation_info_logic = LANROTONavigation.Instace.NavigationInfoLogic;
        }

        private void Execute(Key key, ModifierKeys modifier_key)
        {
           
            // Modifiers are compared with ==, so Ctrl+C runs CtrlCopyAsync but Ctrl+Shift+C does
            // nothing. Delete, F2, F5, F6 and F7 ignore modifiers entirely.
            switch (key)
            {
                case Key.C:
                    if (modifier_key == ModifierKeys.Control)
                        if (navigation_info_logic.SelectedMainPageName == Extensions.Enums.FrontEnd.MainPageName.FileManager)
                            FileManagerIOLogic().CtrlCopyAsync().ForgetSafely();
                    break;
                case Key.V:
                    if (modifier_key == ModifierKeys.Control)
                        if (navigation_info_logic.SelectedMainPageName == Extensions.Enums.FrontEnd.MainPageName.FileManager)
                            FileManagerIOLogic().PasteAsync().ForgetSafely();
                    break;
                case Key.Delete:
                    if (navigation_info_logic.SelectedMainPageName == Extensions.Enums.FrontEnd.MainPageName.FileManager)
                        FileManagerIOLogic().DeleteAsync().ForgetSafely();
                    break;
                case Key.F2:
                    if (navigation_info_logic.SelectedMainPageName == Extensions.Enums.FrontEnd.MainPageName.FileManager)
                        FileManagerIOLogic().RenameAsync().ForgetSafely();
                    break;
                // Only Shift+F4 creates a file; plain F4 or Ctrl+F4 does nothing.
                case Key.F4:
                    if (modifier_key == ModifierKeys.Shift)
                        if (navigation_info_logic.SelectedMainPageName == Extensions.Enums.FrontEnd.MainPageName.FileManager)
                            FileManagerIOLogic().CreateFileAsync().ForgetSafely();
                    break;
                case Key.F5:
                    if (navigation_info_logic.SelectedMainPageName == Extensions.Enums.FrontEnd.MainPageName.FileManager)
                        FileManagerIOLogic().CopyAsync().ForgetSafely();
                    break;
                case Key.F6:
                    if (navigation_info_logic.SelectedMainPageName == Extensions.Enums.FrontEnd.MainPageName.FileManager)
                        FileManagerIOLogic().MoveAsync().ForgetSafely();
                    break;
                case Key.F7:
                    if (navigation_info_logic.SelectedMainPageName == Extensions.Enums.FrontEnd.MainPageName.FileManager)
                        FileManagerIOLogic().CreateDirAsync().ForgetSafely();
                    break;
            }
        }
        /// <summary>
        /// Passes ModifierKeys.None, so C, V and F4 never act through this overload.
        /// </summary>
        public void ExecuteKey(Key key) { Execute(key, ModifierKeys.None); }

        public void ExecuteKey(Key key, ModifierKeys modifier_key) { Execute(key, modifier_key); }

        /// <summary>
        /// Resolved on the first call and kept in the field, so keys pressed while another page is
        /// selected never trigger the lookup.
        /// </summary>
        private IFileManagerIOLogic FileManagerIOLogic()
        { return file_manager_io_logic ?? (file_manager_io_logic = LANROTOFileManager.Instace.FileManagerIOLogic); }
    }
}

/*
 * Describes one saved file-manager tab: its path, panel, selection and lock flags, a Guid and an
 * Id. FullPath and PanelName are null on a new object but cannot be set to null, empty or
 * whitespace. Such values throw ArgumentNullException, whose parameter text is the property name
 * plus " empty".
 */
using System;

namespace Extensions.LocalSettingsModels
{
    public sealed class FileManagerTabSetting
    {
        private string full_path;
        private string panel_name;
        public int Id { set; get; }
        public System.Guid Guid { set; get; }
        public string FullPath 
        {
            get => full_path; 
            set
            {
                if(string.IsNullOrWhiteSpace(value))
                    throw new ArgumentNullException(nameof(FullPath)+ " empty");

                full_path = value;
            }
        }
        public bool IsSelected { set; get; }
        public bool IsLocked { set; get; }
        public string PanelName 
        { 
            get => panel_name; 
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    throw new ArgumentNullException(nameof(PanelName) + " empty");

                panel_name = value;
            }
        }

        public FileManagerTabSetting() { }
    }
}

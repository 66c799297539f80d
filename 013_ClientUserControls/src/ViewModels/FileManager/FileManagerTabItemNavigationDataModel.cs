/*
 * An immutable pair of a tab's Guid and the path to navigate that tab to.
 */
using System;

namespace ClientUserControls.ViewModels.FileManager
{
    public sealed class FileManagerTabItemNavigationDataModel
    {
        private Guid guid;
        private string full_path;

        public Guid Guid { get =>  guid; private set => guid = value; }
        public string FullPath { get => full_path; private set => full_path = value; }

        public FileManagerTabItemNavigationDataModel(Guid guid, string full_path)
        {
            // A null, empty or whitespace path is rejected, so FullPath is always non-blank; the
            // Guid is taken as given.
            if(String.IsNullOrWhiteSpace(full_path)) throw new ArgumentException($"{nameof(FileManagerTabItemNavigationDataModel)} : {nameof(full_path)} can not be null");

            Guid = guid;
            FullPath = full_path;
        }
    }
}

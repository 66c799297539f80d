/*
 * Holds one address-bar crumb as a display name paired with the full path it leads to. Both values
 * are checked in the constructor and then fixed, so every instance has a non-blank name and path.
 */
using System;

namespace ClientUserControls.ViewModels.FileManager
{
    public sealed class FileManagerAddressBarItemViewModel
    {
        private readonly string name;
        private readonly string full_path;

        public string Name => name;

        public string FullPath => full_path;

        /// <summary>
        /// The path is checked before the name, so if both are blank the exception names the path.
        /// A root path whose file name is empty cannot become an item.
        /// </summary>
        public FileManagerAddressBarItemViewModel(string name, string full_path)
        {
            if(string.IsNullOrWhiteSpace(full_path))
                throw new ArgumentException("FileManagerAddressBarItemViewModel full_path cannot be null or whitespace.");
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("FileManagerAddressBarItemViewModel name cannot be null or whitespace.");

            this.name = name;
            this.full_path = full_path;
        }
    }
}

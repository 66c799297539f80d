/*
 * Keeps a bounded navigation history for one file manager tab: Save appends an entry unless it
 * repeats the last path, marks it as selected, and trims the oldest entry once more than ten are
 * held; disposal empties the list.
 */
using System;
using System.Collections.ObjectModel;
using ClientExtensions.Contracts.FileManager;
using Extensions.CommonTypes.FileType;
using System.Linq;

namespace ClientUserControls.ViewModels.FileManager
{
    public sealed class FileManagerNavigationHistoryViewModel : AbstractClasses.FileManagerBase
    {
        private readonly IFileManagerTab tab;
        
        private CommonFileSystemEntryFileManager selected_history_entry;

        public ObservableCollection<CommonFileSystemEntryFileManager> HistoryEntries { get; private set; }
        public CommonFileSystemEntryFileManager SelectedHistoryEntry { get => selected_history_entry;
            private set => SetProperty(ref selected_history_entry, value); }

        
        public FileManagerNavigationHistoryViewModel(IFileManagerTab tab)
        {
            this.tab = tab ?? throw new ArgumentNullException(nameof(tab));
            HistoryEntries = new ObservableCollection<CommonFileSystemEntryFileManager>();
        }

        public void Save(CommonFileSystemEntryFileManager file_system_entry)
        {
            if (file_system_entry == null) throw new ArgumentNullException($"{nameof(file_system_entry)} can not be null");
            // Only back-to-back duplicates are skipped, compared by FullPath, so visiting A, B, A
            // stores three entries.
            if (HistoryEntries.Count > 0 && HistoryEntries.Last().FullPath == file_system_entry.FullPath) return;
            HistoryEntries.Add(file_system_entry);
            SelectedHistoryEntry = file_system_entry;
            // The trim runs after adding, so the cap is ten: an eleventh Save drops index 0 and
            // keeps entries two through eleven.
            if (HistoryEntries.Count > 10) HistoryEntries.RemoveAt(0);
        }

        public void SetNavigating(bool is_navigating) => Navigating(is_navigating);

        protected override void SafeDispose()
        {
            HistoryEntries.Clear();
        }
    }
}

/*
 * Drives the search panel of one file manager tab. The search runs on the tab's server logic
 * against the tab's current path, and state changes are published through OnStatusChanged as
 * SEARCHING, DONE, STOPPED, OPENED or CLOSED. IsSearching marks a running request and IsActive
 * marks that results are being shown. Stop cancels the current token source and clears both flags,
 * and Close stops, clears the text and hides the panel.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ClientCommand;
using ClientExtensions.Contracts.FileManager;
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Types;
using ClientUserControls.AbstractClasses;
using Extensions.CommonTypes.FileType;
using System.Linq;

namespace ClientUserControls.ViewModels.FileManager
{
    public sealed class FileManagerSearchViewModel : FileManagerBase
    {
        private readonly IFileManagerTab tab;

        private bool is_open;
        private string search_text;
        private bool is_searching;
        private bool is_active;
        private CancellationTokenSource cancellation_token_source;
        
        public event EventHandler<(SearchStatus search_status, CommonFileSystemEntryFileManager[])> OnStatusChanged;

        public bool IsOpen
        {
            get => is_open;
            private set => this.SetProperty(ref is_open, value);
        }

        public string SearchText
        {
            get => search_text; set => this.SetProperty(ref search_text, value);
        }
        
        public bool IsSearching
        {
            get => is_searching;
            private set => this.SetProperty(ref is_searching, value);
        }

        public bool IsActive
        {
            get => is_active;
            private set => this.SetProperty(ref is_active, value);
        }
        
        public SyncCommand CloseSearchCommand { get; }
        
        public IAsyncCommand StartSearchAsyncCommand { get; }

        public SyncCommand StopSearchCommand { get; }

        public FileManagerSearchViewModel(IFileManagerTab tab)
        {
            this.tab = tab;

            // This captured flag is updated on each SearchText change, and the start command's
            // can-execute reads it, so blank or whitespace text keeps searching disabled.
            bool can_start_search = false;
                        
            this.PropertyChanged += (_, args) =>
            {
                if (args.PropertyName.Equals(nameof(SearchText)))
                {
                    can_start_search = !String.IsNullOrWhiteSpace(SearchText);
                }
            };
            
            CloseSearchCommand = new SyncCommand(Close);

            StartSearchAsyncCommand = new AsyncCommand(async _ =>
            {
                if (IsSearching is false)
                {
                    // A fresh token source per run lets Stop cancel the search that is currently
                    // running.
                    cancellation_token_source = new CancellationTokenSource();
                    await StartAsync(SearchText, tab.FullPath, cancellation_token_source.Token);
                }
            }, a => can_start_search);

            StopSearchCommand = new SyncCommand(() => Stop(false));
            
        }

        private void SetSearching(bool searching)
        {
            if (IsSearching == searching) return;
            IsSearching = searching;
            if (IsSearching) OnStatusChanged?.Invoke(this, (SearchStatus.SEARCHING, null));
        }
        
        public async Task StartAsync(string search, string dir, CancellationToken cancellation_token)
        {
            // A second start while a search is running, or with an already cancelled token, does
            // nothing.
            if (IsSearching || cancellation_token.IsCancellationRequested) return;
            SetSearching(true);
            CommonFileSystemEntryFileManager[] files_from_search = await tab.ServerLogic.SearchFilesAsync(search.Trim(' '), dir, cancellation_token);
                
            // When the tab has a folder id, that folder itself is dropped from the results.
            if (tab.FolderId != null)
            {
                CommonFileSystemEntryFileManager[] results = files_from_search.Where(r => r.Id != tab.FolderId).ToArray();

                SetSearching(false);
                
                // Results are published only if the search was not cancelled in the meantime;
                // after Stop, DONE is not raised and IsActive stays false.
                if (!cancellation_token.IsCancellationRequested)
                {
                    IsActive = true;
                    OnStatusChanged?.Invoke(this, (SearchStatus.DONE, results));
                }
            }
            else 
            {
                SetSearching(false);
                if (!cancellation_token.IsCancellationRequested)
                {
                    IsActive = true;
                    OnStatusChanged?.Invoke(this, (SearchStatus.DONE, files_from_search));
                }
            }
        }

        public void Stop(bool clear_search_text)
        {
            if(clear_search_text) SearchText = String.Empty;
            // With no running search and no shown results there is nothing to cancel, so at most
            // the text is cleared.
            if (!IsSearching && !IsActive) return;
            cancellation_token_source.Cancel();
            // STOPPED is raised before IsSearching drops, and SetSearching(false) raises no event
            // of its own.
            OnStatusChanged?.Invoke(this, (SearchStatus.STOPPED, null));
            SetSearching(false);
            IsActive = false;
        }

        public void Open()
        {
            IsOpen = true;
            OnStatusChanged?.Invoke(this, (SearchStatus.OPENED, null));
        }

        public void Close()
        {
            // Close does nothing when the panel is already closed, so CLOSED is raised once per
            // open.
            if (!IsOpen) return;
            Stop(true);
            OnStatusChanged?.Invoke(this, (SearchStatus.CLOSED, null));

            IsOpen = false;
        }

        public void SetNavigating(bool is_navigating) => Navigating(is_navigating);

        protected override void SafeDispose()
        {
            // Disposal closes the panel only if a search is running or results are shown.
            if(IsSearching || IsActive) Close();
        }
    }
}

/*
 * Models one node of a file tree that is filled in lazily from a file manager logic service. A
 * directory node starts with one placeholder child (a parameterless instance with IsDummy set),
 * which lets the tree show an expander before the contents load. ExploreElementsAsync later fills
 * Children from the entries listed in BaseEntry. It fetches each entry again through
 * file_manager_logic and builds a child node whose parent is this node. A root node (null parent)
 * initializes itself in the constructor and gets level 1; if it already lists entries, it opens at
 * once and drops its placeholder. File nodes instead get an icon looked up by file extension.
 */
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts.Logic.FileManager;
using ClientExtensions.Models;
using ClientExtensions.Types;
using ClientLogic;
using Extensions.CommonTypes.FileType;
using Extensions.Exceptions.Net;
using Extensions.Interfaces.Logic.MainServer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Extensions;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.ServiceModel;

namespace ClientUserControls.ViewModels.CommonItem.FileManager
{
    public class FileSystemObjectInfo : DefaultBase
    {
        #region Свойства
        /// <summary>
        /// Both logic services are handed to every child built in ExploreElementsAsync; the
        /// placeholder instance leaves them null.
        /// </summary>
        private readonly IFileManagerLogic file_manager_logic;
        private readonly IFileManagerIOLogic file_manager_io_logic;

        /// <summary>
        /// Внутренние объекты
        /// </summary>
        private ObservableCollection<FileSystemObjectInfo> children;
        /// <summary>
        /// Holds real nodes and, for a directory not yet explored, one placeholder; Id lookups skip
        /// placeholders because their BaseEntry is null.
        /// </summary>
        public ObservableCollection<FileSystemObjectInfo> Children
        {
            get => children;
            set => SetProperty(ref children, value);
        }

        /// <summary>
        /// Свойство - наличие фиктивного объекта внутри
        /// -------------------------------------------------
        /// </summary>
        private bool is_dummy;
        public bool IsDummy
        {
            get => is_dummy;
            set => SetProperty(ref is_dummy, value);
        }

        /// <summary>
        /// Выбран ли объект
        /// -------------------------------------------------
        /// </summary>
        private bool is_checked;
        public bool IsChecked
        {
            get => is_checked;
            set => SetProperty(ref is_checked, value);
        }

        /// <summary>
        /// Свойство - Открыт ли объект
        /// -------------------------------------------------
        /// </summary>
        private bool is_expanded;
        public bool IsExpanded
        {
            get => is_expanded;
            set => SetProperty(ref is_expanded, value);
        }

        /// <summary>
        /// Иконка объекта для файлов
        /// </summary>
        private BitmapFrame file_icon;
        public BitmapFrame FileIcon
        {
            get => file_icon;
            set => SetProperty(ref file_icon, value);
        }

        /// <summary>
        /// Родительский объект
        /// </summary>
        private FileSystemObjectInfo parent_file_system_info;
        public FileSystemObjectInfo ParentFileSystemInfo
        {
            get => parent_file_system_info;
            set => SetProperty(ref parent_file_system_info, value);
        }

        /// <summary>
        ///Базовый класс объекта 
        /// </summary>
        private CommonFileSystemEntryFileManager base_entry;
        public CommonFileSystemEntryFileManager BaseEntry
        {
            get => base_entry;
            set => SetProperty(ref base_entry, value);
        }

        /// <summary>
        /// Свойство - Доступна ли видимость этого свойства или нет
        /// -------------------------------------------------
        /// </summary>
        private bool is_entry_visible;
        public bool IsEntryVisible
        {
            get => is_entry_visible;
            set => SetProperty(ref is_entry_visible, value);
        }

        /// <summary>
        /// Свойство - Доступен ли чекбокс
        /// -------------------------------------------------
        /// </summary>
        private bool is_checkbox_enabled;
        public bool IsCheckboxEnabled
        {
            get => is_checkbox_enabled;
            set => SetProperty(ref is_checkbox_enabled, value);
        }


        /// <summary>
        /// Свойство - Доступен ли выбран ли весь директори весь вузлы
        /// </summary>
        private bool is_cascade_selection;
        public bool IsCascadeSelection
        {
            get => is_cascade_selection;
            set => SetProperty(ref is_cascade_selection, value);
        }

        /// <summary>
        /// Свойство - Доступен ли выбран ли весь директори весь вузлы
        /// </summary>
        private bool is_single_selection;
        public bool IsSingleSelection
        {
            get => is_single_selection;
            set => SetProperty(ref is_single_selection, value);
        }

        /// <summary>
        /// Свойство - Уровень объекта
        /// -------------------------------------------------
        /// </summary>
        private int entry_level;
        /// <summary>
        /// A root node gets 1 and each explored child gets its parent's level plus one, so a root's
        /// grandchild is 3.
        /// </summary>
        public int EntryLevel
        {
            get => entry_level;
            set => SetProperty(ref entry_level, value);
        }

        /// <summary>
        /// Свойство - Был ли раскрыт объект
        /// -------------------------------------------------
        /// </summary>
        private bool was_expanded;
        public bool WasExpanded
        {
            get => was_expanded;
            set => SetProperty(ref was_expanded, value);
        }

        /// <summary>
        /// Builds the placeholder only: Children, BaseEntry and both services stay null, so a
        /// placeholder must never be initialized or explored.
        /// </summary>
        private FileSystemObjectInfo()
        {
            IsDummy = true;
        }
        #endregion

        public FileSystemObjectInfo(IFileManagerLogic file_manager_logic, IFileManagerIOLogic file_manager_io_logic, CommonFileSystemEntryFileManager info, FileSystemObjectInfo parent)
            : this()
        {
            // The chained parameterless constructor has just set IsDummy to true, so a real node
            // has to clear it here.
            IsDummy = false;

            this.file_manager_logic = file_manager_logic;
            this.file_manager_io_logic = file_manager_io_logic;
            // Created before InitializeAsync runs, because AddDummy adds to it.
            Children = new ObservableCollection<FileSystemObjectInfo>();
            BaseEntry = info;

            ParentFileSystemInfo = parent;

            if (ParentFileSystemInfo == null)
            {// Срабатывает при выборе диска. Получаем все вложения и скрываем при необходимости что не надо
                // Started without waiting. For a directory the body has no await and finishes
                // before this line returns; for a file the icon can arrive after the constructor
                // ends.
                InitializeAsync().ConfigureAwait(true);
                EntryLevel = 1;
            }
        }

        /// <summary>
        /// Распаковать объект на данный момент
        /// </summary>
        public async Task InitializeAsync()
        {
            if (BaseEntry.IsDirectory)
            {
                // Every directory gets a placeholder first, whether or not it has entries.
                AddDummy();

                // Only a root that already lists entries opens at once: a root with 3 entries
                // drops its placeholder and expands, while a root with 0 entries, or any child
                // directory, keeps the placeholder and stays collapsed.
                if (BaseEntry.CommonFileSystemEntriesFileManager.Length > 0 && ParentFileSystemInfo == null)
                {
                    IsExpanded = true;

                    if (GetDummy() != null) RemoveDummy();
                }
            }
            else
            {
                // Files get no placeholder; only their icon is loaded.
                await UpdateFileIconAsync(BaseEntry.FullPath);
            }
        }

        /// <summary>
        /// Распаковать объект от сервера
        /// </summary>
        public async Task ExploreElementsAsync()
        {
            List<CommonFileSystemEntryFileManager> directories = new List<CommonFileSystemEntryFileManager>();
            List<CommonFileSystemEntryFileManager> files = new List<CommonFileSystemEntryFileManager>();

            // With no entry or no listing, the method returns and Children stays as it was.
            if (BaseEntry == null || BaseEntry.CommonFileSystemEntriesFileManager == null)
            {
                return;
            }

            foreach (CommonFileSystemEntryFileManager entry in BaseEntry.CommonFileSystemEntriesFileManager)
            {
                // Entries that already have a real child with the same Id are skipped, so calling
                // this again adds only new entries.
                FileSystemObjectInfo existed_entry = Children.FirstOrDefault(info => !info.IsDummy && info.BaseEntry.Id == entry.Id);

                // Each attribute is tested as a bit flag; for example Hidden|Archive gives a
                // non-zero Hidden test and is skipped. An entry named "~" is also dropped.
                if ((entry.FileAttributes & FileAttributes.System) != 0
                    || (entry.FileAttributes & FileAttributes.Hidden) != 0
                    || (entry.FileAttributes & FileAttributes.Temporary) != 0
                    || entry.Name == "~" || existed_entry != null)
                {//Отсеиваем файлы и папка, которые нам не нужны
                    continue;
                }

                if (entry.IsDirectory)
                {
                    directories.Add(entry);
                }
                else
                {
                    files.Add(entry);
                }
            }

            // Directories come first, sorted by name. Files follow, sorted by extension and then
            // by name, so "b.txt", "a.txt" and "c.doc" become c.doc, a.txt, b.txt.
            List<CommonFileSystemEntryFileManager> all_entries = new List<CommonFileSystemEntryFileManager>();

            //Сортируем по имени и добавляем к папкам
            all_entries.AddRange(directories.OrderBy(manager => manager.Name));
            //Сортируем фалы по расширению, по мне так логично
            all_entries.AddRange(files.OrderBy(manager => Path.GetExtension(manager.FullPath)).ThenBy(manager => manager.Name));

            foreach (CommonFileSystemEntryFileManager entry in all_entries)
            {
                try
                {
                    // Each entry is fetched again by full path, one call at a time. The child's
                    // BaseEntry is this fetched record, not the listed entry.
                    CommonFileSystemEntryFileManager common_entry = await file_manager_logic.GetFileSystemEntryAsync(entry.FullPath, CancellationToken.None);

                    FileSystemObjectInfo file_system_object = new FileSystemObjectInfo(file_manager_logic, file_manager_io_logic, common_entry, this);
                    // Checked again against the fetched Id; when a real child already has it, the
                    // new node is dropped unused.
                    FileSystemObjectInfo duplicate = Children.FirstOrDefault(info => !info.IsDummy && info.BaseEntry.Id == file_system_object.BaseEntry.Id);

                    if (duplicate == null)
                    {
                        // The parent here is non-null, so a child directory gets only a
                        // placeholder and a file gets its icon. The node is added after this, so
                        // it appears already in that state.
                        await file_system_object.InitializeAsync();
                        file_system_object.EntryLevel = EntryLevel + 1;
                        Children.Add(file_system_object);
                    }
                }
                catch (FaultException<AccessDeniedException> ex)
                {
                    // An access-denied fault shows a warning with the fault's message and stops
                    // the loop; children added before it stay.
                    await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.FolderInformationControl, new DialogBaseData("Предупреждение", ex.Message, "Ок", null, false));
                    break;
                }
            }
        }

        /// <summary>
        /// Получить EmptyFileSystemObject из массива объектов
        /// </summary>
        /// <returns>EmptyFileSystemObject</returns>
        public FileSystemObjectInfo GetDummy()
        {
            // Returns the first placeholder, or null when there is none.
            return Children.FirstOrDefault(info => info.IsDummy);
        }

        /// <summary>
        /// Убрать из объекта EmptyFileSystemObject
        /// </summary>
        public void RemoveDummy()
        {
            // Removes just the first placeholder. When there is none, GetDummy gives null, no item
            // matches, and nothing is removed.
            Children.Remove(GetDummy());
        }

        /// <summary>
        /// Обновить иконку для файла
        /// </summary>
        /// <param name="full_path">Путь до файла</param>
        private async Task UpdateFileIconAsync(string full_path)
        {
            // Icons are keyed by extension alone, so "C:\a\report.pdf" asks for ".pdf".
            FileIcon = await file_manager_io_logic.GetFileIconAsync(Path.GetExtension(full_path));
        }

        /// <summary>
        /// Добавить EmptyFileSystemObject
        /// </summary>
        private void AddDummy()
        {
            // A placeholder is a parameterless instance with no entry of its own.
            Children.Add(new FileSystemObjectInfo());
        }


    }
}

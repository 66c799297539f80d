using ClientCommand;
using ClientLogic;
using ClientUserControls.ViewModels.CommonItem.FileManager;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using ClientExtensions.AbstractClasses;
using ClientUserControls.Views.FileManager;

namespace ClientUserControls.ViewModels.FileManager
{
    /// <summary>
    /// Tree view model: loads branches on expand, applies the visibility mode and selection mode to
    /// each entry, and runs single, multiple or cascading checkbox logic. IsLoading is raised for
    /// the duration of each check, uncheck or expand handler.
    /// </summary>
    public class TreeViewFileManagerViewModel : DefaultBase
    {
        #region Private client variables

        /// <summary>
        /// Таймер, с помощью которого мы убираем дэшборд загрузки элементов дерева. 
        /// Таймер заходит на событие <see cref="Timer_Elapsed"/>.
        /// </summary>
        private Timer timer = new Timer(1000);

        #endregion

        #region Public dependency variables

        /// <summary>
        /// Коллекция, содержащая всю информаию о нашем дереве
        /// </summary>
        private ObservableCollection<FileSystemObjectInfo> tree_view_items_collection;

        /// <summary>
        /// Данное свойство определяет выбор элементов, и определяет,
        /// каким образом они могут выбраться в дереве
        /// </summary>
        private TreeViewFileManagerSelectionMods selection_mode;

        /// <summary>
        /// Данное свойство определяет видимость элементов в коллекции,
        /// то есть это может вид категории, в которой могут или
        /// не могут быть видимы ток файлы или директории. 
        /// </summary>
        private TreeViewFileManagerVisibilityMods visibility_mode;

        /// <summary>
        /// Данное свойство определяет, можно ли вообще проставлять "ГОЛОЧКИ".
        /// Оно глобально, если выставлен false, то ни одна из коллекций не будет
        /// иметь возможность ставить "ГОЛОЧКИ" - это ВАЖНО. Это свойство работает
        /// в паре с selection mode и visible mode!
        /// </summary>
        private bool allow_checking;

        /// <summary>
        /// Данное свойство определяет, можно ли раскрывать элементы дерева. Это свойство
        /// глобальное и работает со всей коллекцией сразу. Если включено, то то, все 
        /// комментарии по поводу <see cref="allow_checking"/> исчезают. 
        /// </summary>
        private bool allow_expanding;

        /// <summary>
        /// Сохранить отмеченную информацию (не элемент) о нажатом чекбоксе в дереве
        /// </summary>
        private FileSystemObjectInfo clicked_entry;

        /// <summary>
        /// Сохранить отмеченные списки файлов и папок по типу фильтрации <see cref="selection_mode"/>
        /// Этот список определяет, к какому типу относится выборка. Выборка, которая
        /// определяет коллекцию отмеченных папок, находящихся на любом уровне дерева,
        /// будет относиться к типу <see cref="TreeViewFileManagerSelectionMods.MultipleFolders"/>
        ///  и т.д. <see cref="TreeViewFileManagerSelectionMods"/>
        /// </summary>
        private List<FileSystemObjectInfo> selected_entries_list;

        /// <summary>
        /// When true, SetParentCheckbox pushes a check or uncheck up one level to the direct parent
        /// only; when false, parents are never changed automatically.
        /// </summary>
        private bool is_parent_auto_selection_enabled;

        private bool is_loading;
        #endregion

        #region Public dependency properties

        /// <summary>
        /// Коллекция, содержащая всю информаию о нашем дереве
        /// </summary>
        public ObservableCollection<FileSystemObjectInfo> TreeViewItemsCollection
        {
            get => tree_view_items_collection;
            set => SetProperty(ref tree_view_items_collection, value);
        }

        /// <summary>
        /// Данное свойство определяет выбор элементов, и определяет,
        /// каким образом они могут выбраться в дереве 
        /// </summary>
        public TreeViewFileManagerSelectionMods SelectionMode { get => selection_mode; set => SetProperty(ref selection_mode, value); }

        /// <summary>
        /// Данное свойство определяет видимость элементов в коллекции,
        /// то есть это может вид категории, в которой могут или
        /// не могут быть видимы ток файлы или директории
        /// </summary>
        public TreeViewFileManagerVisibilityMods VisibilityMode { get => visibility_mode; set => SetProperty(ref visibility_mode, value); }

        /// <summary>
        /// Данное свойство определяет, можно ли вообще проставлять "ГОЛОЧКИ".
        /// Оно глобально, если выставлен false, то ни одна из коллекций не будет
        /// иметь возможность ставить "ГОЛОЧКИ" - это ВАЖНО
        /// </summary>
        public bool AllowChecking { get => allow_checking; set => SetProperty(ref allow_checking, value); }

        /// <summary>
        /// Данное свойство определяет, можно ли раскрывать элементы дерева. Это свойство
        /// глобальное и работает со всей коллекцией сразу. Если включено, то то, все 
        /// комментарии по поводу <see cref="allow_checking"/> исчезают. <see cref="SelectionMode"/>
        /// </summary>
        public bool AllowExpanding { get => allow_expanding; set => SetProperty(ref allow_expanding, value); }

        /// <summary>
        /// Сохранить отмеченную информацию (не элемент) о нажатом чекбоксе в дереве
        /// </summary>
        public FileSystemObjectInfo ClickedEntry { get => clicked_entry; set => SetProperty(ref clicked_entry, value); }
        
        /// <summary>
        /// Сохранить отмеченные списки файлов и папок по типу фильтрации <see cref="selection_mode"/>
        /// Этот список определяет, к какому типу относится выборка. Выборка, которая
        /// определяет коллекцию отмеченных папок, находящихся на любом уровне дерева,
        /// будет относиться к типу <see cref="TreeViewFileManagerSelectionMods.MultipleFolders"/>
        ///  и т.д. <see cref="TreeViewFileManagerSelectionMods"/>
        /// </summary>
        private List<FileSystemObjectInfo> SelectedEntriesList { get => selected_entries_list; set => SetProperty(ref selected_entries_list, value); }

        ///<summary>
        ///Проверять родительский checkbox в случае, если хоть один из дочерних checkbox выделен
        /// </summary>
        public bool IsParentAutoSelectionEnabled { get => is_parent_auto_selection_enabled; set => SetProperty(ref is_parent_auto_selection_enabled, value); }

        /// <summary>
        /// Отображать полупрозрачную рамку с колесом, указывая на то, что действие
        /// выполняется (происходит какая-то обработка в методах). Из вне необходимо
        /// включить его при вызове метода <see cref="TreeViewFileManagerView"/>,
        /// который раскрывает его. Но его можно и убрать, в экстренных случаях
        /// </summary>
        public bool IsLoading { get => is_loading; set => SetProperty(ref is_loading, value); }

        #endregion

        #region Public commands

        public SyncCommand<FileSystemObjectInfo> UncheckedCommand { get; }
        public IAsyncCommand<FileSystemObjectInfo> CheckedCommand { get; }
        public SyncCommand<FileSystemObjectInfo> ClickCommand { get; }

        #endregion

        #region Public and private client methods

        /// <summary>
        /// Конструктор класса
        /// </summary>
        public TreeViewFileManagerViewModel()
        {
            // The timer is never started in the shown code, so IsLoading is cleared only by the
            // handlers that set it.
            IsLoading = false;

            // Used only by the single-selection modes to remember which entry is currently
            // checked.
            SelectedEntriesList = new List<FileSystemObjectInfo>();

            TreeViewItemsCollection = new ObservableCollection<FileSystemObjectInfo>();

            UncheckedCommand = new SyncCommand<FileSystemObjectInfo>(Unchecked);
            // Checking is async because cascade modes may load the whole subtree before checking
            // it.
            CheckedCommand = new AsyncCommand<FileSystemObjectInfo>(async cb => await CheckedAsync(cb));
            ClickCommand = new SyncCommand<FileSystemObjectInfo>(Click);

            //Инициализируем правила
            timer.Elapsed += Timer_Elapsed;
        }

        #region Timer tick

        /// <summary>
        /// По срабатыванию таймера прячет окно загрузки файл менеджера
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            IsLoading = false;
        }
        #endregion

        /// <summary>
        /// Данный метод вызывается в любом случае, в независимости от типа конструкции. 
        /// Если будет передана <see cref="TreeViewFileManager{TreeViewFileManagerViewModel}.DataContext"/> 
        /// или <see cref="TreeViewFileManager{TreeViewFileManagerViewModel}.TreeViewItemsCollection"/>,
        /// то автоматически последует подключение класса <see cref="TreeViewFileManagerViewModel"/>,
        /// и будет произведено событие, которое подгрузит всю информацию и активирует
        /// файл менеджер. НО это только проболженное первоначальное состояние, позволяющее
        /// выбрать диск для дальнейших действий, а точнее 1-й уровень дерева
        /// </summary>
        /// <param name="base_entry">Коллекция, содержащая разделы локального дерева,
        /// то есть: информацию о файлах и папках></param>
        public void ActivateFileManager(ObservableCollection<FileSystemObjectInfo> base_entry)
        {
            // Replaces the whole root collection; entries already in it are not passed through
            // AcceptSelectedOptions here, so the root level keeps whatever flags they were built
            // with.
            TreeViewItemsCollection = base_entry;
        }

        #region Local and Server Cycles and Auto-Selection

        /// <summary>
        /// Инициализировать объект и раскрыть его, но только он будет пуст
        /// </summary>
        private async Task InitializeAndExploreEntryAsync(FileSystemObjectInfo entry)
        {
            // Placeholder children stand in for unloaded branches and carry no real entry, so they
            // are skipped everywhere.
            if (entry.IsDummy) return;

            // Options are applied to the entry before loading and then to each loaded child, so
            // new children get visibility and checkbox rules before they are shown.
            AcceptSelectedOptions(entry);

            await entry.ExploreElementsAsync();

            for (var i = 0; i < entry.Children.Count; i++)
            {
                var sub_entry = entry.Children[i];

                AcceptSelectedOptions(sub_entry);
            }
        }

        /// <summary>
        /// Данный рекурсивный вызов позволяет пройтись от "текущей папки" до корневого дерева
        /// сняв все галочки. <remarks>Касается только чекбоксов и определенных
        /// параметров <see cref="TreeViewFileManagerSelectionMods"/></remarks>
        /// </summary>
        /// <param name="entry">папка и файл</param>
        private void UncheckAllEntries(FileSystemObjectInfo entry)
        {
            if (entry.IsDummy) return;

            //Обновляем таким образом, чтобы не вызвынать данный метод
            entry.IsChecked = false;

            // Recurses over the children already loaded; branches never explored are left as they
            // are, so this only covers the loaded part of the subtree.
            for (var i = 0; i < entry.Children.Count; i++) UncheckAllEntries(entry.Children[i]);
        }

        /// <summary>
        /// Абсолютно все GUI-элементы внутри для входной директории, кроме тех,
        /// что трекнуты отмечены.
        /// <remarks>Касается только чекбоксов и определенных
        /// параметров <see cref="TreeViewFileManagerSelectionMods"/></remarks>
        /// </summary>
        /// <param name="entry"></param>
        private void CheckAllEntries(FileSystemObjectInfo entry)
        {
            if (entry.IsDummy) return;
            //Обновляем таким образом, чтобы не вызвынать данный метод
            entry.IsChecked = true;

            for (var i = 0; i < entry.Children.Count; i++) CheckAllEntries(entry.Children[i]);
        }

        /// <summary>
        /// Загрузить все под папки и файлы из любой точки дерева
        /// </summary>
        /// <param name="entry">Обьект указывающий на папку или файл</param>
        private async Task ExploreAllEntriesDownToTheTree(FileSystemObjectInfo entry)
        {
            await InitializeAndExploreEntryAsync(entry);

            // The dummy check comes after the call because InitializeAndExploreEntryAsync already
            // returns early for dummies; this only stops recursion.
            if (entry.IsDummy) return;

            // Sequential awaits load the tree depth-first one branch at a time; a deep or wide
            // folder means many awaited loads before the check completes.
            for (var i = 0; i < entry.Children.Count; i++) await ExploreAllEntriesDownToTheTree(entry.Children[i]);
        }

        /// <summary>
        /// Входной метод, принимающий решение об том, какие элементы будут видны при инициализации
        /// </summary>
        /// <param name="entry"></param>
        private void AcceptSelectedOptions(FileSystemObjectInfo entry)
        {
            if (entry.IsDummy) return;
            //Видимость элемента
            switch (VisibilityMode)
            {
                case TreeViewFileManagerVisibilityMods.HideFiles:
                    // HideFiles does not remove files, it only marks them invisible, so they still
                    // count in Children for level checks.
                    entry.IsEntryVisible = entry.BaseEntry.IsDirectory;
                    break;
                case TreeViewFileManagerVisibilityMods.ShowFiles:
                    entry.IsEntryVisible = true;
                    break;
            }

            //Доступность чек-бокса, относящихся к элементу и его собственной
            //доступности
            switch (SelectionMode)
            {
                case TreeViewFileManagerSelectionMods.MultipleFiles:
                    // The mode switch only ever sets the cascade and single flags to true;
                    // switching SelectionMode later does not clear flags already set on existing
                    // entries.
                    entry.IsCheckboxEnabled = !entry.BaseEntry.IsDirectory;
                    break;
                case TreeViewFileManagerSelectionMods.MultipleFolders:
                    entry.IsCheckboxEnabled = entry.BaseEntry.IsDirectory;
                    break;
                case TreeViewFileManagerSelectionMods.MultipleFilesAndFolders:
                    entry.IsCheckboxEnabled = true;
                    break;
                case TreeViewFileManagerSelectionMods.CascadeMultipleFolders:
                    entry.IsCheckboxEnabled = entry.BaseEntry.IsDirectory;
                    entry.IsCascadeSelection = true;
                    break;
                case TreeViewFileManagerSelectionMods.CascadeMultipleFilesAndFolders:
                    entry.IsCheckboxEnabled = true;
                    entry.IsCascadeSelection = true;
                    break;
                case TreeViewFileManagerSelectionMods.OneFile:
                    entry.IsCheckboxEnabled = !entry.BaseEntry.IsDirectory;
                    entry.IsSingleSelection = true;
                    break;
                case TreeViewFileManagerSelectionMods.OneFolder:
                    entry.IsCheckboxEnabled = entry.BaseEntry.IsDirectory;
                    entry.IsSingleSelection = true;
                    break;
                case TreeViewFileManagerSelectionMods.OneFileOrFolder:
                    entry.IsCheckboxEnabled = true;
                    entry.IsSingleSelection = true;
                    break;
                // Any unlisted mode falls back to every checkbox enabled without cascade or single
                // flags.
                default:
                    entry.IsCheckboxEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Установить родителя для только что найденного первого checked чекбокса в любой точке дерева,
        /// что был внесен в список <see cref="FileSystemObjectInfo.IsChecked"/>. <see cref="SelectedEntriesList"/>
        /// </summary>
        private void SetParentCheckbox(FileSystemObjectInfo entry, bool check)
        {
            //Если он корневой, то он - хаб и эта настройка на него не распространяется
            if (entry.ParentFileSystemInfo != null && IsParentAutoSelectionEnabled) entry.ParentFileSystemInfo.IsChecked = check;
        }

        #endregion

        #region Local methods

        /// <summary>
        /// Records the entry whose checkbox was clicked; the cascade branches compare EntryLevel
        /// against it to tell the user's own click from the changes that follow.
        /// </summary>
        private void Click(FileSystemObjectInfo cb)
        {
            ClickedEntry = cb;
        }

        /// <summary>
        /// Удаляет из списка <see cref="SelectedEntriesList"/> выделенные чекбоксы
        /// и сам объект также перебирается только с типом <see cref="TreeViewFileManagerSelectionMods.OneFile"/>,
        /// <see cref="TreeViewFileManagerSelectionMods.OneFolder"/> и <see cref="TreeViewFileManagerSelectionMods.OneFileOrFolder"/>
        /// </summary>
        private void FlushEntriesOnSingleSelection(FileSystemObjectInfo entry)
        {
            // Clears the previous single selection before the new entry is added; the parameter is
            // not used.
            for (var i = 0; i < SelectedEntriesList.Count; i++)
            {
                var info = SelectedEntriesList[i];

                info.IsChecked = false;
            }

            // After this the list is empty, so one-item modes hold at most one entry.
            SelectedEntriesList.Clear();
        }

        /// <summary>
        /// Удалить из списка все выделенные чекбоксы <see cref="SelectedEntriesList"/> без проверки
        /// </summary>
        private void FlushAllSelectedEntries()
        {
            // Like FlushEntriesOnSingleSelection this clears the list once the entries are
            // unchecked.
            for (var i = 0; i < SelectedEntriesList.Count; i++)
            {
                var info = SelectedEntriesList[i];

                info.IsChecked = false;
            }

            SelectedEntriesList.Clear();
        }

        /// <summary>
        /// Проверить состояние вложений архивов. Для случая, когда пользователь убирает галочки
        /// определенного пункта. Если есть хоть один чекбокс выделен, то ни чего не изменяется
        /// в противном случае убирается родительский чекбокс
        /// </summary> 
        /// <param name="entry">информация о файле</param>
        /// <param name="check_only_directories">Проверить ток на статус папки,иначе отметки
        /// будут присоединены как к папкам,так и к файлам!</param> 
        /// <returns>если вернется null, значит ток в том случае, если мы проверили все имеющиеся чекбоксы,
        /// в противном случае, если хоть кто-то не был обработан, то либо true либо false, тогда можно
        /// будет проставить или убрать "голочку" у родительского элемента. Также следует учесть, что
        /// проверка производится внутри конкретного элемента, а не со всего дерева - это важно</returns>
        private bool? CheckCurrentLevelSelection(FileSystemObjectInfo entry, bool check_only_directories)
        {
            // Root entries must be filtered out by the caller; the cascade branches do so with a
            // null-parent check.
            if (entry.ParentFileSystemInfo == null)
                throw new ArgumentOutOfRangeException(paramName: nameof(entry),
                    $"Проверка состояния родительского чекбокса не должна включать в себя начальное вхождение, поскольку у него нет родителя.");

            var parent_entry = entry.ParentFileSystemInfo;

            if (check_only_directories)
            {
                //Ставим отметку родительскому чекбоксу особого вида
                if (parent_entry.Children.Where(info => info.BaseEntry.IsDirectory).All(info => info.IsChecked)) return true;

                if (parent_entry.Children.Where(info => info.BaseEntry.IsDirectory).All(info => !info.IsChecked)) return false;
            }
            else
            {
                //Ставим отметку родительскому чекбоксу просто, либо ставим если 
                //не все отмечены, либо убираем если все заполнены
                if (parent_entry.Children.All(info => info.IsChecked)) return true;

                if (parent_entry.Children.All(info => !info.IsChecked)) return false;
            }

            // Null means siblings are mixed, some checked and some not.
            return null;
        }
        #endregion

        #region Local gates

        /// <summary>
        /// Снятие выдпеления с GUI-элементов
        /// </summary>
        private void Unchecked(FileSystemObjectInfo entry)
        {
            if (entry.IsDummy) return;

            // IsLoading is set and cleared within this synchronous method, so the overlay is not
            // redrawn while it runs.
            IsLoading = true;

            switch (SelectionMode)
            {
                case TreeViewFileManagerSelectionMods.MultipleFiles:

                    break;
                case TreeViewFileManagerSelectionMods.MultipleFolders:
                    break;
                case TreeViewFileManagerSelectionMods.MultipleFilesAndFolders:
                    break;
                case TreeViewFileManagerSelectionMods.CascadeMultipleFolders:

                    //0-й уровень не трогается (это все кроме первого уровня, входного)

                    if (!(entry.EntryLevel < ClickedEntry.EntryLevel)) UncheckAllEntries(entry);

                    //У первого входного, который имеет различный тип чекбокса нет смысла проверять 
                    //родительский чекбокс, поэтому он не проверяется и далее работать не будет
                    if (entry.ParentFileSystemInfo != null)
                    {
                        var isChecked = CheckCurrentLevelSelection(entry, true);

                        //если есть хоть одна отметка (любая) по условию
                        if (isChecked == false) SetParentCheckbox(entry, false);
                    }
                    //Если 1-й, то мы это воспринимаем по-старому
                    else entry.IsChecked = false;

                    break;
                //Бездействие - abc(d) => ab? --- a?(d) - где ? на новом уровне независим
                case TreeViewFileManagerSelectionMods.CascadeMultipleFilesAndFolders:

                    if (!(entry.EntryLevel < ClickedEntry.EntryLevel)) UncheckAllEntries(entry);

                    if (entry.ParentFileSystemInfo != null)
                    {
                        var isChecked = CheckCurrentLevelSelection(entry, false);

                        //если есть хоть одна отметка (любая) по условию
                        if (isChecked == false) SetParentCheckbox(entry, false);
                    }
                    else entry.IsChecked = false;
                    break;
                case TreeViewFileManagerSelectionMods.OneFile:
                    // The list is emptied, so the entry can be checked again.
                    FlushAllSelectedEntries();
                    break;
                case TreeViewFileManagerSelectionMods.OneFolder:
                    FlushAllSelectedEntries();
                    break;
                case TreeViewFileManagerSelectionMods.OneFileOrFolder:
                    FlushAllSelectedEntries();
                    break;
            }

            IsLoading = false;
        }

        /// <summary>
        /// Установка выдпеления GUI-элементов
        /// </summary>
        /// <param name="entry">GUI-элемент, информация о файле или папке</param>
        private async Task CheckedAsync(FileSystemObjectInfo entry)
        {
            //Пропускаем заглушку
            if (entry.IsDummy) return;

            IsLoading = true;

            switch (SelectionMode)
            {
                case TreeViewFileManagerSelectionMods.MultipleFiles:

                    break;
                case TreeViewFileManagerSelectionMods.MultipleFolders:
                    break;
                case TreeViewFileManagerSelectionMods.MultipleFilesAndFolders:
                    break;

                //Это такой список, который позволяет заполняться при обработке родительского
                //чекбокса при любом условии, независимости от одиночной выборке или нет
                //и работать таким образом, что если чекбоксы были выставлены в самом дне
                //древа, по веткам, то их родительские директории будут отмечены чекбоксами
                //в любом случае, первого или последнего уровня.
                //Таким образом, область, в которой мы можем выбирать, постоянно разрастается
                //(но не может быть больше по объему, чем то, что это возможно вообще)
                case TreeViewFileManagerSelectionMods.CascadeMultipleFolders:

                    // The parent is checked before descending, so one checked child is enough to
                    // mark its parent.
                    SetParentCheckbox(entry, true);

                    //У нас ПОВТОРНОРАСКРЫТИЕ чекбоксов идет только при условии первого запуска
                    //чекбокса и если уровень не является входным, то есть = 0. 

                    if (!(entry.EntryLevel < ClickedEntry.EntryLevel))
                    {
                        // The subtree is fully loaded before checking, otherwise CheckAllEntries
                        // would only reach loaded children.
                        await ExploreAllEntriesDownToTheTree(entry);

                        CheckAllEntries(entry);
                    }
                    break;

                //Данное условие будет принимать участие ток если ВЫБРАН чекбокс на False
                case TreeViewFileManagerSelectionMods.CascadeMultipleFilesAndFolders:

                    SetParentCheckbox(entry, true);

                    if (!(entry.EntryLevel < ClickedEntry.EntryLevel))
                    {
                        await ExploreAllEntriesDownToTheTree(entry);

                        CheckAllEntries(entry);
                    }
                    break;
                case TreeViewFileManagerSelectionMods.OneFile:
                    FlushEntriesOnSingleSelection(entry);
                    // Added after the flush so the new entry itself is not unchecked.
                    SelectedEntriesList.Add(entry);
                    break;
                case TreeViewFileManagerSelectionMods.OneFolder:
                    FlushEntriesOnSingleSelection(entry);
                    SelectedEntriesList.Add(entry);
                    break;
                case TreeViewFileManagerSelectionMods.OneFileOrFolder:
                    FlushEntriesOnSingleSelection(entry);
                    SelectedEntriesList.Add(entry);
                    break;
            }

            IsLoading = false;
        }

        #endregion

        #region Server gates
        internal async Task OnEntryExpandedAsync(FileSystemObjectInfo entry)
        {
            // WasExpanded makes loading happen once per entry; collapsing and re-expanding does
            // not reload.
            if (entry.IsDummy || entry.WasExpanded) return;

            IsLoading = true;

            //Избавляемся от не нужных проверок
            entry.WasExpanded = true;

            //Убираем костылика, ибо мы его не используем, но проверки могут быть
            if (entry.GetDummy() != null) entry.RemoveDummy();

            await InitializeAndExploreEntryAsync(entry);

            IsLoading = false;
        }

        internal void OnEntryCollapsed(FileSystemObjectInfo entry)
        {
            if (entry.IsDummy) return;
        }

        #endregion

        #endregion

        #region Structure

        /// <summary>
        /// Определяет видимость файлов и папок внутрь категории раскрытия 
        /// или к чему можно применять действие по выделению
        /// </summary>
        public enum TreeViewFileManagerSelectionMods
        {
            /// <summary>
            /// Можно отметить любое количество файлов, но только файлов
            /// </summary>
            MultipleFiles,

            /// <summary>
            /// Можно отметить любое количество папок, но только папки
            /// </summary>
            MultipleFolders,

            /// <summary>
            /// Можно отметить и папку и файл
            /// </summary>
            MultipleFilesAndFolders,

            /// <summary>
            /// папка выделена, все внутренние папки тоже
            /// Таким образом - отмечающиеся папки плюс папки внутри не требуют нажатия,
            /// то есть они будут сами отмечены. Отметки происходят во всех папках внутри
            /// (если они есть) + обязательно выделить папку на первом уровне следует
            /// </summary>
            CascadeMultipleFolders,

            /// <summary>
            /// Обработка папок и файлов <remarks>
            /// Папка выделена на любом уровни - присоединяяется категория - называется
            /// уровень по порядку. (папка-файл файл) Поле первой отметки
            /// все файлы, которые внутри (если они есть) отмечаются. Папки могут быть выделены,
            /// но файлы не могут <see cref="TreeViewFileManagerVisibilityMods.ShowFiles"/></remarks>
            /// </summary>
            CascadeMultipleFilesAndFolders,

            /// <summary>
            /// Множественный выбор файлов на одном уровне раскрытия может быть 1,
            /// уровни не учитываются
            /// с другим уровнем<remarks>Следует выбирать только файлы на одном любом из уровня</remarks>
            /// </summary>
            OneFile,

            /// <summary>
            /// переключатели стоят только на 1-м уровне как и говорится
            /// с другим уровнем<remarks>Следует выбирать только папки на одном любом из уровня</remarks>
            /// </summary>
            OneFolder,

            /// <summary>
            /// переключатели стоят только на 1-м уровне как и говорится
            /// с другим уровнем <remarks>Следует выбирать любое количество исключительно файлов или папок
            /// на одном любом из уровня</remarks>
            /// </summary>
            OneFileOrFolder
        }

        /// <summary>
        /// определяет видимость файлов и папок в коллекции элементов
        /// </summary>
        public enum TreeViewFileManagerVisibilityMods
        {
            /// <summary>
            /// удаляет файлы из списка при заполнении коллекции
            /// </summary>
            HideFiles,


            /// <summary>
            /// отображает как папки, так и файлы 
            /// </summary>
            ShowFiles,
        }

        #endregion
    }

}

using Prism.Commands;
using Prism.Regions;
using Prism.Services.Dialogs;
using ClientProjects.Models;
using ClientProjects.CommonItems;
using ClientProjects.Views;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Prism.Ioc;
using System.Linq;
using System.Collections.Specialized;
using System;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ClientLogic.PublicLogic;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using System.ComponentModel.DataAnnotations;
using Extensions;
using Extensions.Enums.FrontEnd;
using ClientLogic;
using ClientDialogControl.Extentions;
using ClientExtensions.Contracts.AdditionalTabParameters;
using ClientCommand;
using ClientExtensions.Contracts.Logic.Navigation;
using Extensions.CommonTypes.GeneralType;
using ClientExtensions.Models;
using ClientExtensions.Helpers;
using Extensions.LocalSettingsModels;

namespace ClientProjects.ViewModels
{ 
    /// <summary>
    /// ViewModel страницы, содержащей проекты
    /// </summary>
    public class PageProjectsViewModel : PrismDialogBase
    {
        #region Поля
        /// <summary>
        /// Модель страницы, которая содержит всю необходимую информацию и коллекции
        /// </summary>
        PageProjectsModel model;

        /// <summary>
        /// Коллекция проектов, организованных в <see cref="ProjectElement"/>
        /// </summary>
        ObservableCollection<ProjectElement> projects;

        /// <summary>
        /// Строка поиска
        /// </summary>
        string search;

        /// <summary>
        /// Выбранный проект
        /// </summary>
        ProjectElement selected_project;

        /// <summary>
        /// Сохраненная ширина списка, указанная в меню раскрытия гиперссылки
        /// </summary>
        double saved_width;
        
        /// <summary>
        /// Можно ли создать проект (если не ГИП и не замГИП)
        /// </summary>
        bool can_create_project;

        /// <summary>
        /// Сёрвис навигации
        /// </summary>
        readonly INavigationLogic navigation_logic;

        /// <summary>
        /// Первая ли загрузка (для задержки интерфейсной блокировки)
        /// </summary>
        bool is_first_load;

        /// <summary>
        /// В данный момент навигация по проекту
        /// </summary>
        bool navigation_in_process;
        /// <summary>
        /// ListBox, с которого вызван метод
        /// </summary>
        ListBox current_list_box;

        /// <summary>
        /// Менеджер фильтования
        /// </summary>
        FilterManager filtering;

        /// <summary>
        /// Интерраптер событий (нужен, чтобы не фильтровать слишком часто)
        /// </summary>
        readonly ITimerActionInterrupter interrupter;

        /// <summary>
        /// Виден ли прогресс бар
        /// </summary>
        bool is_progress_bar_visible;

        /// <summary>
        /// Максимум прогресс бара
        /// </summary>
        double progress_bar_max;

        /// <summary>
        /// Текущее положение прогресс бара
        /// </summary>
        double progress_bar_current;

        /// <summary>
        /// Id of the last project that was selected. It is only updated when the new selection
        /// is not null, so clearing the selection keeps the last id.
        /// </summary>
        int selected_project_id;
        #endregion

        #region Свойства
        /// <summary>
        /// Модель страницы со всей необходимой информацией
        /// </summary>
        internal PageProjectsModel Model 
        {
            get => model;
            set 
            {
                model = value;
                //Уведомление всех подписок об обновлении модели
                RaisePropertyChanged(nameof(Model));
            }
        }

        /// <summary>
        /// Проекты, которые будут показываться на странице (после фильтрации)
        /// </summary>
        public ObservableCollection<ProjectElement> Projects 
        {
            get => projects;
            set 
            {
                projects = value;
                //Уведомление всех подписок об обновлении проектов
                RaisePropertyChanged(nameof(Projects));
            }
        }

        /// <summary>
        /// Строка поиска
        /// </summary>
        public string Search
        {
            get => search;
            set => SetProperty(ref search, value);
        }

        /// <summary>
        /// Можно ли создавать проект
        /// </summary>
        public bool CanCreateProject
        {
            get => can_create_project;
            set => SetProperty(ref can_create_project, value);
        }

        /// <summary>
        /// Выбранный проект
        /// </summary>
        public ProjectElement SelectedProject
        {
            get => selected_project;
            set 
            {
                //Если выбран новый элемент
                if (value != null) 
                {
                    // Remember the id of the newly selected project; a null value keeps the last
                    // id. ReplaceProjectAsync uses it to reselect a
                    // replaced project after the selection was cleared.
                    selected_project_id = value.Project.Id;
                }

                SetProperty(ref selected_project, value);
            }
        }

        /// <summary>
        /// Сохраннёная ширина списка, указанная в меню раскрытия гиперссылки
        /// </summary>
        public double SavedWidth
        {
            get => saved_width;
            set => SetProperty(ref saved_width, value);
        }

        /// <summary>
        /// Первая ли загрузка
        /// </summary>
        public bool IsFirstLoad
        {
            get => is_first_load;
            set => SetProperty(ref is_first_load, value);
        }

        /// <summary>
        /// Текущий список (ListBox), из которого был вызван метод
        /// (он нужен для того, чтобы выделить элемент при перемещении на следующую страницу)
        /// </summary>
        private ListBox CurrentListBox
        {
            get => current_list_box;
            set => current_list_box = value;
        }

        /// <summary>
        /// Менеджер фильтрации
        /// </summary>
        public FilterManager Filtering
        {
            get => filtering;
            set => SetProperty(ref filtering, value);
        }

        /// <summary>
        /// Виден ли прогресс бар
        /// </summary>
        public bool IsProgressBarVisibile
        {
            get => is_progress_bar_visible;
            set => SetProperty(ref is_progress_bar_visible, value);
        }

        /// <summary>
        /// Максимальное значения прогресс бара
        /// </summary>
        public double ProgressBarMax
        {
            get => progress_bar_max;
            set => SetProperty(ref progress_bar_max, value);
        }

        /// <summary>
        /// Текущее положение прогресс бара
        /// </summary>
        public double ProgressBarCurrent
        {
            get => progress_bar_current;
            set => SetProperty(ref progress_bar_current, value);
        }
        #endregion

        #region Команды
        /// <summary>
        /// Была нажата гиперссылка для перехода на страницу с описанием проектов
        /// </summary>
        public IAsyncCommand HelpLinkCommand { get; }
        /// <summary>
        /// Была нажата кнопка для создания проекта
        /// </summary>
        public IAsyncCommand CreateProjectCommand { get; }
        /// <summary>
        /// Был изменён размер ListBox
        /// </summary>
        public SyncCommand<double> ProjectListboxSizeChangedCommand { get; }
        /// <summary>
        /// Нажат элемент ListBox
        /// </summary>
        public SyncCommand NavigateOnSelectedProjectViewCommand { get; }
        /// <summary>
        /// Курсор мыши наведён на элемент ListBox
        /// </summary>
        public SyncCommand<ListBoxItem> MouseEnterProjectElementCommand { get; }
        /// <summary>
        /// Курсор мыши ушёл с элемента ListBox
        /// </summary>
        public SyncCommand<ListBoxItem> MouseLeaveProjectElementCommand { get; }
        /// <summary>
        /// Был вызван метод очистки фильтров
        /// </summary>
        public SyncCommand ClearFiltersCommand { get; }
        /// <summary>
        /// Был загружен ListBox
        /// </summary>
        public SyncCommand<ListBox> ListBoxLoadedCommand { get; }
        /// <summary>
        /// Runs the filtering pass directly, without going through the interrupter's timer.
        /// </summary>
        public SyncCommand StartFilteringCommand { get; }
        #endregion

        #region Конструктор
        /// <summary>
        /// The page starts in its first load. A typed search goes to the filter manager and is
        /// applied once typing pauses; filter check boxes run StartFilteringCommand directly.
        /// </summary>
        public PageProjectsViewModel()
        {
            IsFirstLoad = true;
            Projects = new ObservableCollection<ProjectElement>();
            Filtering = new FilterManager();
            navigation_logic = LANROTONavigation.Instace.NavigationLogic;
            interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(StartFiltering, TimeSpan.FromMilliseconds(500));

            HelpLinkCommand = new AsyncCommand(async _ => await HelpLinkAsync());
            CreateProjectCommand = new AsyncCommand(async _ => await CreateProjectAsync());
            ProjectListboxSizeChangedCommand = new SyncCommand<double>(ProjectListboxSizeChanged);
            NavigateOnSelectedProjectViewCommand = new SyncCommand(() => NavigateOnSelectedProjectView(SelectedProject));
            MouseEnterProjectElementCommand = new SyncCommand<ListBoxItem>(MouseEnterProjectElement);
            MouseLeaveProjectElementCommand = new SyncCommand<ListBoxItem>(MouseLeaveProjectElement);
            ClearFiltersCommand = new SyncCommand(ClearFilters);
            ListBoxLoadedCommand = new SyncCommand<ListBox>(list_box => CurrentListBox = list_box);
            StartFilteringCommand = new SyncCommand(StartFiltering);

            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName != nameof(Search)) return;
                Filtering.SearchString = Search;
                interrupter.StartOrRestartTimer();
            };
        }
        #endregion

        #region Приватные методы
        /// <summary>
        /// Начать процесс фильтрации (интерраптер)
        /// </summary>
        private void StartFiltering()
        {
            //Блокировать интерфейс
            interrupter.StopTimer();
            IsProgressBarVisibile = true;

            //Проверить, есть ли включённые фильтры
            Filtering.CheckAnyFilterEnabled();

            //Начать расфильтровать все проекты
            for (int i = 0; i < Projects.Count; i++)
            {
                // Progress follows the loop index, so it runs from 0 up to Count minus 1.
                ProgressBarCurrent = i;

                ProjectElement project = Projects[i];
                Filtering.FilterProject(project);
            }

            //Сохранить настройки фильтрации & разблокировать интерфейс
            SaveFilters();
            IsProgressBarVisibile = false;
        }

        private void SaveFilters() 
        {
            // Only the names of selected filters are persisted. LoadSettings matches them back by
            // name.
            Model.page_project_settings.SearchFilters =
                    new List<string>(Filtering.SearchOptionsFiltersCollection.Where(filter => filter.IsSelected)
                    .Select(filter => filter.Name));

            Model.page_project_settings.CreationTimeFilters =
                new List<string>(Filtering.CreationFiltersCollection.Where(filter => filter.IsSelected)
                .Select(filter => filter.Name));

            Model.page_project_settings.StatusLastChangeFilters =
                new List<string>(Filtering.LastChangeOfStatusFiltersCollection
                .Where(filter => filter.IsSelected)
                .Select(filter => filter.Name));

            Model.page_project_settings.ManHoursFilters =
                new List<string>(Filtering.CurrentManHoursFiltersCollection
                .Where(filter => filter.IsSelected)
                .Select(filter => filter.Name));

            Model.page_project_settings.StatusFilters =
                new List<string>(Filtering.StatusFiltersCollection
                .Where(filter => filter.IsSelected)
                .Select(filter => filter.Name));

            Model.page_project_settings.GipFilters =
                new List<int>(Filtering.GipFiltersCollection
                .Where(filter => filter.IsSelected)
                .Select(filter => (filter.AdditionalData is int) ? (int)filter.AdditionalData : 0));

            //Сохранить фильтры в настройки
            Model.local_settings.SaveState(Model.page_project_settings);
        }

        /// <summary>
        /// Инициализировать страницу проектов
        /// </summary>
        private async Task InitializeAsync()
        {
            //Инициализировать менеджер фильтров (загрузить ГИПов и статусы)
            await Filtering.InitializeAsync();

            //Загрузить настройки (ширины фильтров, ширина ListBox и формат)
            LoadSettings();

            //Проверить, включены ли какие-либо фильтры
            Filtering.CheckAnyFilterEnabled();

            //Запускаем работу прогрес бара
            ProgressBarCurrent = 0;
            //Инициализируем 1 порцию проектов
            await Model.InitializeAsync();

            //Установить максимум прогресс бара, показать прогресс бар, если проектов больше, чем 1 порция
            ProgressBarMax = Model.amount;
            // The bar is shown only when the model reports a nonzero amount. With zero projects it
            // stays hidden.
            IsProgressBarVisibile = (ProgressBarMax == 0) ? false : true;

            //Будет задержка при добавлении каждых 10 проектов в список
            byte counter = 0;
            // Only the first portion already in Model.Projects is added here. Later projects
            // arrive through the CollectionChanged handler subscribed below.
            foreach (ProjectElement project_element in Model.Projects)
            {
                if (counter == 10)
                {
                    // Yield to the dispatcher once every 10 added projects so the progress bar can
                    // repaint during loading. The counter is reset to 0 here, so it never goes
                    // past 10.
                    await Task.Delay(1); //async/await необходим, чтобы можно было видеть прогресс инициализаци
                    counter = 0;
                }

                AddProject(project_element);
                counter++;
            }

            //Когда 1 порция загружена, первая загрузка завершена
            IsFirstLoad = false;
            //Прогрес бар можно скрыть
            IsProgressBarVisibile = false;

            //На обновление коллекции проектов подписываю событие
            Model.Projects.CollectionChanged += Model_Projects_CollectionChanged;

            //Проверка, может ли пользователь создавать проект (не замГИП и не ГИП)
            CanCreateProject = await Model.general_info_logic.CanCreateProjectAsync(System.Threading.CancellationToken.None).HandleMethodExceptions();

            navigation_logic.OnOpenProject += Navigation_logic_OnOpenProject;

            //Загрузить подразделения
            LANROTOGeneral.Instace.GetDepartmentsAsync().ForgetSafely();
        }

        /// <summary>
        /// Opens a project requested from elsewhere. It navigates here with the extra tab
        /// parameters, so the selection change below must not navigate a second time.
        /// </summary>
        private void Navigation_logic_OnOpenProject(object sender, CommonEventArgs<IAdditionalTabParameters> e)
        {
            //Если у кого-то биндится, то это странно..
            if (e.UserObject == null)
                return;

            //Режим навигации, в этом режиме не нужно менять linkbox, этот режим потребляется при нажании на кнопку inwork
            navigation_in_process = true;

            // SingleOrDefault throws if two elements share an Id, so project ids in Projects must
            // stay unique.
            ProjectElement found_project = Projects.SingleOrDefault(element => element.Project.Id == e.UserObject.ProjectId);
            if (found_project != null)
            {
                //Перейти на страницу проекта
                NavigationParameters parameters = new NavigationParameters
                {
                    { "ProjectItem", new Tuple<ProjectElement, IAdditionalTabParameters>(found_project, e.UserObject) },
                    { nameof(IsDialog), IsDialog }
                };
                // Falls back to the container's region manager when this instance has none, for
                // example when the page is shown as a dialog.
                IRegionManager region_manager = RegionManager ?? ContainerLocator.Current.Resolve<IRegionManager>();
                region_manager.RequestNavigate("ProjectRegion", nameof(ProjectView), parameters);

                //Для красоты прокручиваю до проекта и выделаю его, вдруг это первая загрузка
                CurrentListBox?.ScrollIntoView(found_project);
                // Set after navigation so the list highlights the opened project.
                SelectedProject = found_project;
            }
        }

        /// <summary>
        /// Загрузка настроек (ширины фильтров, ширина ListBox и формат)
        /// </summary>
        private void LoadSettings()
        {
            //Загрузить сохранённую ширину
            if (Model.page_project_settings.ProjectsListWidth > 600 || Model.page_project_settings.ProjectsListWidth < 100)
            {
                //Для первой загрузки, если не было сохранников
                SavedWidth = 350;
            }
            else
            {
                SavedWidth = Model.page_project_settings.ProjectsListWidth;
            }

            //Загрузить сохранённые фильтры
            if (Model.page_project_settings.SearchFilters != null)
            {
                //Очищаем предыдущие сохранения
                foreach(Filter filter in Filtering.SearchOptionsFiltersCollection)
                {
                    filter.IsSelected = false;
                }

                //Выделяем сохранённые фильтры
                foreach (string search_filter in Model.page_project_settings.SearchFilters)
                {
                    // Saved names with no matching filter are skipped. SingleOrDefault throws if
                    // two filters share a name.
                    Filter filter = Filtering.SearchOptionsFiltersCollection.SingleOrDefault(filter => filter.Name == search_filter);
                    if (filter != null)
                    {
                        filter.IsSelected = true;
                    }
                }
            }

            if (Model.page_project_settings.CreationTimeFilters != null)
            {
                //Очищаем предыдущие сохранения
                foreach (Filter filter in Filtering.CreationFiltersCollection)
                {
                    filter.IsSelected = false;
                }

                //Выделяем сохранённые фильтры
                foreach (string creation_time_filter in Model.page_project_settings.CreationTimeFilters)
                {
                    Filter filter = Filtering.CreationFiltersCollection.SingleOrDefault(filter => filter.Name == creation_time_filter);
                    if (filter != null)
                    {
                        filter.IsSelected = true;
                    }
                }
            }

            if (Model.page_project_settings.StatusFilters != null)
            {
                //Очищаем предыдущие сохранения
                foreach (Filter filter in Filtering.StatusFiltersCollection)
                {
                    filter.IsSelected = false;
                }

                //Выделяем сохранённые фильтры
                foreach (string status_filter in Model.page_project_settings.StatusFilters)
                {
                    Filter filter = Filtering.StatusFiltersCollection.SingleOrDefault(filter => filter.Name == status_filter);
                    if (filter != null)
                    {
                        filter.IsSelected = true;
                    }
                }
            }

            if (Model.page_project_settings.StatusLastChangeFilters != null)
            {
                //Очищаем предыдущие сохранения
                foreach (Filter filter in Filtering.LastChangeOfStatusFiltersCollection)
                {
                    filter.IsSelected = false;
                }

                //Выделяем сохранённые фильтры
                foreach (string status_lc_filter in Model.page_project_settings.StatusLastChangeFilters)
                {
                    Filter filter = Filtering.LastChangeOfStatusFiltersCollection.SingleOrDefault(filter => filter.Name == status_lc_filter);
                    if (filter != null)
                    {
                        filter.IsSelected = true;
                    }
                }
            }

            if (Model.page_project_settings.ManHoursFilters != null)
            {
                //Очищаем предыдущие сохранения
                foreach (Filter filter in Filtering.CurrentManHoursFiltersCollection)
                {
                    filter.IsSelected = false;
                }

                //Выделяем сохранённые фильтры
                foreach (string m_hours_filter in Model.page_project_settings.ManHoursFilters)
                {
                    Filter filter = Filtering.CurrentManHoursFiltersCollection.SingleOrDefault(filter => filter.Name == m_hours_filter);
                    if (filter != null)
                    {
                        filter.IsSelected = true;
                    }
                }
            }

            if (Model.page_project_settings.GipFilters != null)
            {
                //Очищаем предыдущие сохранения
                foreach (Filter filter in Filtering.GipFiltersCollection)
                {
                    filter.IsSelected = false;
                }

                //Выделяем сохранённые фильтры
                foreach (int gip_id in Model.page_project_settings.GipFilters)
                {
                    // Matched by the int in AdditionalData. Filters without an int never match.
                    Filter filter = Filtering.GipFiltersCollection.SingleOrDefault(filter => (filter.AdditionalData is int) ? (int)filter.AdditionalData == gip_id : false);
                    if (filter != null)
                    {
                        filter.IsSelected = true;
                    }
                }
            }
        }

        #region Обработчик события изменения коллекции
        /// <summary>
        ///Метод, который вызывается каждый раз, когда коллекция проектов обновляется
        /// </summary>
        /// <param name="sender">Обновлённая коллекция</param>
        /// <param name="e">Аргументы события</param>
        private async void Model_Projects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            //В зависимости от того, как обновлялась коллекция, произойдет то или иное событие

            switch (e.Action) 
            {
                //Был добавлен новый проект
                case NotifyCollectionChangedAction.Add:
                    // Only the first new or old item of the event is handled. A batch add or
                    // remove would reflect just one project here.
                    switch (e.NewItems[0])
                    {
                        case ProjectElement project:
                            AddProject(project);
                            break;
                    }
                    break;

                //Проект был удалён
                case NotifyCollectionChangedAction.Remove:
                    switch (e.OldItems[0])
                    {
                        case ProjectElement project:
                            RemoveProject(project);
                            break;
                    }
                    break;

                //Проект был обновлён
                case NotifyCollectionChangedAction.Replace:
                    switch (e.NewItems[0])
                    {
                        case ProjectElement project:
                            // The handler is async void, so an exception from the replace cannot
                            // be awaited by the caller.
                            await ReplaceProjectAsync(project);
                            break;
                    }
                    break;
            }

            // Ends the first-load state once the list holds at least Model.amount projects. This
            // covers the case where a project was removed while loading.
            if (IsFirstLoad == true &&  Model.amount <= Projects.Count) 
            {
                //Вообще закрыть прогрес бар, если уже все проекты загружены (если вдруг проект был удалён, пока думал)
                IsFirstLoad = false;
            }
        }

        private void AddProject(ProjectElement project) 
        {
            //Нужно помнить, это первый запуск метода? Или метод уже был запущен
            project.IsNewInSession = !IsFirstLoad;

            //Добавить проект
            Projects.Add(project);

            //Если был первый запуск, то сбросить выделение элемента
            if (IsFirstLoad) 
            {
                // During the first load the selection is cleared after every add, so nothing ends
                // up selected.
                SelectedProject = null;
            }

            //Отфильтровать новый проект
            Filtering.FilterProject(project);

            //Если проект был создан текущим пользователем, то перейти на его страницу
            if (project.ProjectGip.Id == LANROTOGeneral.Instace.MyProfile.Id && project.IsNewInSession)
            {
                SelectedProject = project;
            }

            //Продолжает работу от верхней границы прогресс бара
            if (ProgressBarCurrent < ProgressBarMax) 
            {
                ProgressBarCurrent++;
            }

            //Если загружены уже все проекты, то прогресс бар можно убрать
            if (ProgressBarMax - ProgressBarCurrent <= 1) 
            {
                IsProgressBarVisibile = false;
            }
        }

        private void RemoveProject(ProjectElement project)
        {
            // Matched by Project.Id, not by reference, because the event may carry a different
            // instance for the same project.
            ProjectElement removed_project = Projects.SingleOrDefault(element => element.Project.Id == project.Project.Id);
            if (removed_project != null) 
            {
                //Если выделенный проект равен обновляемому
                if (SelectedProject?.Project.Id == removed_project.Project.Id) 
                {
                    // Cleared first, then the first other project in the list is selected. When no
                    // other project exists, the selection stays null.
                    SelectedProject = null;

                    //Выделить первый проект из списка
                    SelectedProject = Projects.FirstOrDefault(element => removed_project.Project.Id != element.Project.Id);
                }

                //Очищение View, если он был открыт для обновляемого проекта
                RemoveRegion(removed_project);

                //Удалить проект
                Projects.Remove(removed_project);
            }
        }

        /// <summary>
        /// Keeps the replaced project at the same index and carries over its IsNewInSession flag.
        /// For example, an old element at index 3 is swapped for the new one at index 3.
        /// </summary>
        private async Task ReplaceProjectAsync(ProjectElement project)
        {
            //Поиск исходного проекта
            ProjectElement existed_project = Projects.SingleOrDefault(element => element.Project.Id == project.Project.Id);

            //Если исходный проект был найден
            if (existed_project != null) 
            {
                //Новый проект запоминает, был ли он новым в текущей сессии
                project.IsNewInSession = existed_project.IsNewInSession;

                //Сохранить индекс, чтобы добавить элемент на его место
                int index_of = Projects.IndexOf(existed_project);

                //Обновить свойства проекта
                await project.InitializeAsync(true);
                // Status and notifications are refreshed before filtering, so FilterProject sees
                // the updated state.
                project.CheckStatusAndNotifications(false);

                //Отфильтровать проект, вдруг поменялись фильтры
                Filtering.FilterProject(project);

                //Удалить старый проект и вставить новый
                Projects.Remove(Projects[index_of]);
                // Removing first and then inserting at the saved index keeps every other element's
                // position unchanged.
                Projects.Insert(index_of, project);

                //Если обновлённый проект был открыт, то обновить открытую страницу
                if (project.Project.Id == selected_project_id && project.IsVisible)
                {
                    // Reselects only when the replaced project was the last remembered selection
                    // and is still visible after filtering.
                    SelectedProject = project;
                    CurrentListBox?.ScrollIntoView(project);
                }
            }
        }
        #endregion

        /// <summary>
        /// Очистить фильтры
        /// </summary>
        private void ClearFilters()
        {
            //Оставить внутреннюю реализацию менеджеру фильтрации, так он будет все данные о фильтрации хранить сам
            Filtering.ClearAllFilters();
            //Начать процесс фильтрации
            interrupter.StartOrRestartTimer();
        }
        
        /// <summary>
        /// Удаление View
        /// </summary>
        /// <param name="removed_project">Удалённый проект</param>
        private void RemoveRegion(ProjectElement removed_project)
        {
            //Поиск View среди регионов
            IRegionManager region_manager = RegionManager ?? ContainerLocator.Current.Resolve<IRegionManager>();
            var project_view = region_manager.Regions["ProjectRegion"].Views.FirstOrDefault(view =>
            {
                // The open view is found by its DataContext's project id, because views in the
                // region are not keyed by project.
                return (view is FrameworkElement frameworkElement) && (frameworkElement.DataContext is ProjectViewModel viewModel)
                    && (viewModel.Project != null) && (viewModel.Project.Project.Id == removed_project.Project.Id);
            });

            //Если нашлась модель, то удалить
            if (project_view != null) 
            {
                // The view model is disposed and detached from the view before the view leaves the
                // region.
                IRegion region = region_manager.Regions["ProjectRegion"];
                ((ProjectViewModel)((ProjectView)project_view).DataContext).Dispose();
                ((ProjectView)project_view).DataContext = null;
                region.Remove(project_view);
            }

            //Необходимо предупредить пользователя, он должен видеть, что приложение работает исправно
            Model.project_event_notification.RemovedFromProjectEvent(removed_project.Project.Id,
                new PushCommonMessage(99999999, "Исключение из проекта", string.Empty, $"Вы были исключены из проекта {removed_project.Project.Name}", false));
        }

        /// <summary>
        /// Перейти по гиперссылке (Как реализовать: https://prismlibrary.com/docs/commands.html)
        /// </summary>
        private async Task HelpLinkAsync() 
        {
            try
            {
                LANROTONavigation.NavigateExternalUrl("https://docs.example/Documentation/Projects");
            }
            catch (Exception) 
            {
                // Any failure to open the help page is shown to the user as an info dialog instead
                // of propagating.
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Не удалось осуществить переход по ссылке.");
            }
        }

        /// <summary>
        /// Была нажата кнопка для создания проекта
        /// </summary>
        private async Task CreateProjectAsync()
        {
            // Only one create-project dialog is kept. If it is already open, it is brought forward
            // instead of opened again.
            UserControl? dialog = LANROTODialog.Instace.PrismDialogLogic.GetOpenedDialog("DialogCreateProjectView");

            //Если диалог уже открыт
            if (dialog != null)
            {
                LANROTODialog.Instace.PrismDialogLogic.ActivateOpenedDialog("DialogCreateProjectView");
            }

            //Иначе открыть новый диалог
            else
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog("DialogCreateProjectView");
            }
        }

        /// <summary>
        /// Был изменён размер ListBox
        /// </summary>
        /// <param name="lb_width">Новая ширина</param>
        private void ProjectListboxSizeChanged(double lb_width)
        {
            //Сохранить новую ширину, чтобы восстановить её при следующем открытии
            Model.page_project_settings.ProjectsListWidth = lb_width;
            // Settings are written on every resize event, not only when the page closes.
            Model.local_settings.SaveState(Model.page_project_settings);
        }

        /// <summary>
        /// Был нажат элемент ListBox - проект. Перейти на страницу проекта (Как реализовать: https://prismlibrary.com/docs/regions/how-to-navigate.html)
        /// </summary>
        private void NavigateOnSelectedProjectView(ProjectElement project, IAdditionalTabParameters? tab_parameters = null)
        {
            // Clicks are ignored until the first portion has finished loading.
            if (project == null || IsFirstLoad == true)
                return;

            //Режим навигации, в этом режиме не нужно менять linkbox, этот режим потребляется при нажании на кнопку inwork
            if (navigation_in_process)
            {
                // Consumes the flag set by Navigation_logic_OnOpenProject, so that selection
                // change does not navigate a second time.
                navigation_in_process = false;
                return;
            }
            
            NavigationParameters parameters = new NavigationParameters
            {
                { "ProjectItem", new Tuple<ProjectElement, IAdditionalTabParameters?>(project, tab_parameters) },
                { nameof(IsDialog), IsDialog }
            };
            IRegionManager region_manager = RegionManager ?? ContainerLocator.Current.Resolve<IRegionManager>();
            region_manager.RequestNavigate("ProjectRegion", nameof(ProjectView), parameters);
        }

        /// <summary>
        /// Курсор мыши наведён на элемент ListBox
        /// </summary>
        /// <param name="lbi">Элемент ListBoxItem</param>
        private void MouseEnterProjectElement(ListBoxItem lbi)
        {
            //Кнопка закрепления становится видимой
            if (lbi.DataContext is ProjectElement project)
                project.CheckPinOpacity(true);
        }

        /// <summary>
        /// Курсор мыши ушёл с элемента ListBox
        /// </summary>
        /// <param name="lbi">Элемент ListBoxItem</param>
        private void MouseLeaveProjectElement(ListBoxItem lbi)
        {
            //Кнопка закрепления становится невидимой
            if (lbi.DataContext is ProjectElement project) 
            {
                project.CheckPinOpacity(false);
            }
        }
        #endregion

        #region Реализация интерфейсных методов
        /// <summary>
        /// При переходе на страницу создать объект жизни и запустить инициализацию
        /// </summary>
        /// <param name="context">Контекст навигации</param>
        public override void OnNavigatedTo(NavigationContext context)
        {
            base.OnNavigatedTo(context);
            // The Model null check makes initialization run once per instance, whether the page is
            // reached by navigation or opened as a dialog.
            if (Model == null)
            {
                Model = new PageProjectsModel();
                InitializeAsync().ForgetSafely();
            }
        }

        /// <summary>
        /// Вызывается при открытии диалога
        /// </summary>
        protected override void InitializeContent()
        {
            if (Model == null)
            {
                Model = new PageProjectsModel();
                InitializeAsync().ForgetSafely();
                // The window title includes the file version of the entry assembly.
                Title = "СДП - " + FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).FileVersion + " - Проекты";
            }
        }

        /// <summary>
        /// Вызывается при закрытии диалога
        /// </summary>
        public override void OnDialogClosed()
        {
            base.OnDialogClosed();
            // When the dialog closes, the projects page is restored in the main navigation.
            LANROTONavigation.Instace.NavigationLogic.RestorePage(MainPageName.PageProjects);
        }

        /// <summary>
        /// Кнопка принятия (окей), всегда включена
        /// </summary>
        protected override bool CanAccept()
        {
            // Accept is always allowed on this page.
            return true;
        }
        #endregion
    }
}

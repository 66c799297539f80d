/*
 * Backs one project's entry in an analytics list: a bitmap of the project and its top-level
 * stages, with tooltips, popups and click actions over that picture. LoadDataAsync pulls stages
 * from IProjectByGipLogic and builds a MainEngineersProjectElementControl from the project and
 * those stages. It records that control's element rectangles in ElementsPositions and renders it
 * into ProjectImage. The mouse commands then map the pointer to a layout slot through
 * GetMousePosition and act on it: show hints, open the project tab, flip a stage flag on the
 * server, copy a name, or toggle the notes and notifications popups. Both popups share Notes and
 * Notifications, and opening one popup clears the other's list.
 */
using ClientCommand;
using ClientExtensions.Contracts.AdditionalTabParameters;
using ClientExtensions.Events.AdditionalTabParameters;
using ClientExtensions.Events.AdditionalTabParameters.Tabs;
using ClientExtensions.Helpers;
using ClientExtensions.Types;
using ClientLogic;
using ClientLogic.PublicLogic;
using ClientUserControls.ViewModels.Analytics.CommonItems;
using ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems;
using ClientUserControls.Views.Analytics.MainEngineersTab;
using CoreLogicC;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ClientUserControls.ViewModels.Analytics.MainEngineersTab
{
    /// <summary>
    /// Every mouse command hit-tests against ElementsPositions, so LoadDataAsync must complete
    /// before the image receives mouse input.
    /// </summary>
    public class MainEngineerProjectElement : BindableBase
    {
        private Visibility element_visibility;

        public Visibility ElementVisibility
        {
            get => element_visibility;
            set
            {
                element_visibility = value;
                RaisePropertyChanged(nameof(ElementVisibility));
            }
        }

        /// <summary>
        /// Holds only top-level, non-deleted stages; a List raises no change events, so adding to
        /// it doesn't refresh bindings on its own.
        /// </summary>
        private List<CommonProjectStageByGipInfo> stages;
        public List<CommonProjectStageByGipInfo> Stages
        {
            get => stages;
            set
            {
                stages = value;
                RaisePropertyChanged(nameof(Stages));
            }
        }
        /// <summary>
        /// Filled from the project's own notes on load and refilled from the server when the notes
        /// popup opens; most left clicks clear it.
        /// </summary>
        private ObservableCollection<NoteElement> notes;
        public ObservableCollection<NoteElement> Notes
        {
            get => notes;
            set
            {
                notes = value;
                RaisePropertyChanged(nameof(Notes));
            }
        }
        /// <summary>
        /// Filled from the project's system notifications on load and refilled with unprocessed
        /// ones when its popup opens; most left clicks clear it.
        /// </summary>
        private ObservableCollection<NotificationCenterItemViewModel> notifications;
        public ObservableCollection<NotificationCenterItemViewModel> Notifications
        {
            get => notifications;
            set
            {
                notifications = value;
                RaisePropertyChanged(nameof(Notifications));
            }
        }
        private CommonProjectByGipInfo project;
        public CommonProjectByGipInfo Project
        {
            get => project;
            set
            {
                project = value;
                RaisePropertyChanged(nameof(Project));
            }
        }
        /// <summary>
        /// Used for every fetch and flag change, and handed on to each NoteElement.
        /// </summary>
        private readonly IProjectByGipLogic project_by_gip_logic;
        public string ProjectName
        {
            get => project_name;
            set
            {
                project_name = value;
                RaisePropertyChanged(nameof(ProjectName));
            }
        }
        public BitmapImage ProjectImage
        {
            get => project_image;
            set
            {
                project_image = value;
                RaisePropertyChanged(nameof(ProjectImage));
            }
        }
        private string new_note_string;
        public string NewNoteString
        {
            get => new_note_string;
            set
            {
                new_note_string = value;
                RaisePropertyChanged(nameof(NewNoteString));
            }
        }
        public IAsyncCommand SetNewNoteCommand { get; }
        private string project_name;
        private BitmapImage project_image;
        /// <summary>
        /// GetMousePosition reads indices 0 to 10 as the matching ProjectElementsName values and
        /// every higher index as a repeating group of four: Stage, DocumentationSend,
        /// StageConfirmed, ActSigned. For those stage slots, id is what Stages.Find and the server
        /// calls match against.
        /// </summary>
        public (double width, double height, Point start_point, int id)[] ElementsPositions { get; set; }
        public SyncCommand<Image> MouseMoveCommand { get; }
        public IAsyncCommand<Image> MouseLmbCommand { get; }
        public SyncCommand<Image> MouseRmbCommand { get; }
        public SyncCommand<Image> MouseLeaveCommand { get; }
        private string tooltip;
        public string Tooltip
        {
            get => tooltip;
            set
            {
                tooltip = value;
                RaisePropertyChanged(nameof(Tooltip));
            }
        }
        private bool tooltip_is_open;
        public bool TooltipIsOpen
        {
            get => tooltip_is_open;
            set
            {
                tooltip_is_open = value;
                RaisePropertyChanged(nameof(TooltipIsOpen));
            }
        }
        /// <summary>
        /// A StaysOpen flag is set true only by the Notes or Notifications click that opens that
        /// popup. Every other left click and MouseLeave clear it.
        /// </summary>
        private bool notifications_popup_stays_open;
        private bool notes_popup_stays_open;
        public bool NotificationsPopupStaysOpen
        {
            get => notifications_popup_stays_open;
            set
            {
                notifications_popup_stays_open = value;
                RaisePropertyChanged(nameof(NotificationsPopupStaysOpen));
            }
        }
        public bool NotesPopupStaysOpen
        {
            get => notes_popup_stays_open;
            set
            {
                notes_popup_stays_open = value;
                RaisePropertyChanged(nameof(NotesPopupStaysOpen));
            }
        }
        private bool notifications_popup_is_open;
        private bool notes_popup_is_open;
        private bool tooltip_stays_open;
        public bool NotificationsPopupIsOpen
        {
            get => notifications_popup_is_open;
            set
            {
                notifications_popup_is_open = value;
                RaisePropertyChanged(nameof(NotificationsPopupIsOpen));
            }
        }
        public bool NotesPopupIsOpen
        {
            get => notes_popup_is_open;
            set
            {
                notes_popup_is_open = value;
                RaisePropertyChanged(nameof(NotesPopupIsOpen));
            }
        }

        /// <summary>
        /// Stays false until the admin check started in the constructor completes;
        /// SetNewNoteCommand's can-execute reads it on each query.
        /// </summary>
        private bool can_work_with_notes;

        public bool CanWorkWithNotes
        {
            get => can_work_with_notes;
            set
            {
                can_work_with_notes = value;
                RaisePropertyChanged(nameof(CanWorkWithNotes));
            }
        }


        public MainEngineerProjectElement(CommonProjectByGipInfo project, IProjectByGipLogic project_by_gip_logic)
        {
            // The collections exist before LoadDataAsync runs, so bindings and handlers never see
            // null lists.
            Notes = new ObservableCollection<NoteElement>();
            Notifications = new ObservableCollection<NotificationCenterItemViewModel>();
            Stages = new List<CommonProjectStageByGipInfo>();

            ElementVisibility = Visibility.Visible;

            Project = project;
            ProjectName = Project.ShortName;

            this.project_by_gip_logic = project_by_gip_logic;

            // The admin check isn't awaited. Its continuation sets CanWorkWithNotes later: true
            // when the current profile's Id equals Project.IdUserGIP or when the check returns
            // true.
            IAdminControlPanelLogic admin_logic =
                CoreLogicC.CoreLogicFactory.Instance.AdminControlPanelLogic;
            admin_logic.CanShowAdminControlAsync(CancellationToken.None)
                .ContinueWith(t =>
            {
                CanWorkWithNotes = Project.IdUserGIP == LANROTOGeneral.Instace.MyProfile.Id ||
                    t.Result;
            });

            SetNewNoteCommand = new AsyncCommand(async _ => await SetNewNoteAsync(), _ => CanWorkWithNotes);
            MouseMoveCommand = new SyncCommand<Image>(MouseMove);
            MouseLmbCommand = new AsyncCommand<Image>(MouseLmbAsync);
            MouseRmbCommand = new SyncCommand<Image>(MouseRmb);
            MouseLeaveCommand = new SyncCommand<Image>(MouseLeave);
        }

        /// <summary>
        /// Adds to Stages, Notes and Notifications without clearing them first. Stages must be
        /// filled before the control is built, because the control lays itself out from that list.
        /// </summary>
        public async Task LoadDataAsync()
        {
            var stages = await project_by_gip_logic.GetProjectStageInfoByIdProjectAsync(Project.Id, CancellationToken.None);
            // Child stages (with an IdParent) and stages marked deleted are dropped here and never
            // reach the layout.
            foreach (var stage in stages.Where(stage => !stage.IdParent.HasValue && !stage.IsDelete))
            {
                Stages.Add(stage);
            }
            foreach (var project_note in Project.CommonProjectNotes)
            {
                Notes.Add(new NoteElement(project_note, project_by_gip_logic));
            }
            foreach (var notification in Project.CommonSystemNotifications)
            {
                Notifications.Add(new NotificationCenterItemViewModel(
                    "Системное сообщение",
                    notification.Message,
                    IconType.spescial_notification,
                    notification.UtcDateTime));
            }

            // ElementsPositions and ProjectImage come from this one control instance, so every
            // recorded rectangle matches a spot on the bitmap.
            var control = new MainEngineersProjectElementControl(Project, Stages);
            ElementsPositions = control.GetElementsPositions();
            ProjectImage = ImageHelper.GetImageFromControl(control);
        }

        public DateTime GetMaxDate()
        {
            // Max over nullable EndDate skips nulls and gives null when Stages is empty or no
            // stage has an end date; 31 Dec 9999 is returned then. Example: end dates of 1 Mar and
            // null give 1 Mar.
            return Stages.Max(element => element.EndDate) ?? new DateTime(9999, 12, 31);
        }
        public int GetDaysLeft()
        {
            // The appended 0 keeps Min from throwing on an empty list and caps the result at 0. A
            // stage ending in 5 days still gives 0, and only overdue stages give a negative count.
            // Stages with a null EndDate are skipped.
            return Stages.Where(stage_element => stage_element.EndDate.HasValue).Select(stage_element => (int)(stage_element.EndDate - DateTime.Today).Value.TotalDays).Concat(new[] { 0 }).Min();
        }

        /// <summary>
        /// Runs on each move over the image. Header cells show a hint but keep the current cursor,
        /// while the three stage flag cells show a hand with no tooltip.
        /// </summary>
        private void MouseMove(Image img)
        {
            var click_place = GetMousePosition(img);

            switch (click_place.element)
            {
                case ProjectElementsName.Stage:
                    int index = click_place.id;
                    // The hit's id is matched against stage Id, and the stage name is followed by
                    // the click hint.
                    Tooltip = Stages.Find(info => info.Id == index).StageName +
                        Environment.NewLine +
                        "ЛКМ - переход в Разделы проекта и скролл до этапа. ПКМ - копировать название этапа";
                    TooltipIsOpen = true;
                    Mouse.SetCursor(Cursors.Hand);
                    break;
                case ProjectElementsName.ProjectName:
                    Tooltip = Project.ShortName +
                        Environment.NewLine +
                        "ЛКМ - переход в начало Разделов проекта. ПКМ - копировать название проекта.";
                    TooltipIsOpen = true;
                    Mouse.SetCursor(Cursors.Hand);
                    break;
                case ProjectElementsName.Notifications:
                    // Count is whatever the collection holds now: the load fills it, while most
                    // left clicks clear it. After that the hint stays hidden until a Notifications
                    // click refills the list.
                    if (Notifications.Count > 0)
                    {
                        Tooltip = "Неотработанные уведомления по проекту";
                        TooltipIsOpen = true;
                        Mouse.SetCursor(Cursors.Hand);
                    }
                    else
                    {
                        TooltipIsOpen = false;
                        Mouse.SetCursor(Cursors.Arrow);
                    }
                    break;
                case ProjectElementsName.Notes:
                    Tooltip = "Примечания проекту";
                    TooltipIsOpen = true;
                    Mouse.SetCursor(Cursors.Hand);
                    break;
                case ProjectElementsName.StageHeader:
                    Tooltip = "Этап проекта";
                    TooltipIsOpen = true;
                    break;
                case ProjectElementsName.DocSendHeader:
                    Tooltip = "Документация по этапу отправлена?";
                    TooltipIsOpen = true;
                    break;
                case ProjectElementsName.StgConfHeader:
                    Tooltip = "Этап согласован?";
                    TooltipIsOpen = true;
                    break;
                case ProjectElementsName.ActSigndHeader:
                    Tooltip = "Акты подписаны?";
                    TooltipIsOpen = true;
                    break;
                case ProjectElementsName.DocumentationSend:
                    TooltipIsOpen = false;
                    Mouse.SetCursor(Cursors.Hand);
                    break;
                case ProjectElementsName.StageConfirmed:
                    TooltipIsOpen = false;
                    Mouse.SetCursor(Cursors.Hand);
                    break;
                case ProjectElementsName.ActSigned:
                    TooltipIsOpen = false;
                    Mouse.SetCursor(Cursors.Hand);
                    break;
                case ProjectElementsName.None:
                    TooltipIsOpen = false;
                    Mouse.SetCursor(Cursors.Arrow);
                    break;
                default:
                    TooltipIsOpen = false;
                    Mouse.SetCursor(Cursors.Arrow);
                    break;
            }
        }
        /// <summary>
        /// Both StaysOpen flags are dropped first, and only the Notes and Notifications cases set
        /// theirs back to true. Any other left click therefore leaves both false.
        /// </summary>
        private async Task MouseLmbAsync(Image img)
        {
            NotificationsPopupStaysOpen = false;
            NotesPopupStaysOpen = false;

            var click_place = GetMousePosition(img);

            switch (click_place.element)
            {
                case ProjectElementsName.Stage:
                    // index is declared in this section, but switch sections share one scope, so
                    // the later sections assign and reuse the same variable.
                    int index = click_place.id;
                    NotificationsPopupIsOpen = false;
                    Notifications.Clear();
                    NotesPopupIsOpen = false;
                    Notes.Clear();
                    var stage = Stages.Find(info => info.Id == index);
                    // Opens the project on its ProjectControl tab, with the stage name carried in
                    // ProjectControlParameters.
                    ProjectControlParameters pcp = new ProjectControlParameters(
                        stage.StageName,
                        "",
                        true);
                    {
                        IAdditionalTabParameters stage_prm = new ProjectTabParameters(
                    Project.Id, pcp, ProjectTabName.ProjectControl);
                        LANROTONavigation.Instace.NavigationLogic.OpenProject(
                Project.Id, stage_prm);
                    }
                    break;
                case ProjectElementsName.DocumentationSend:
                    index = click_place.id;
                    NotificationsPopupIsOpen = false;
                    Notifications.Clear();
                    NotesPopupIsOpen = false;
                    Notes.Clear();
                    // Sends the negation of the stage's DocumentationSent value as held in Stages,
                    // wrapped in ClientExceptionHandler.HandleMethodExceptions.
                    await ClientExceptionHandler.HandleMethodExceptions(
                        project_by_gip_logic.SetDocumentationSentAsync(
                            index,
                            !Stages.Find(info => info.Id == index).DocumentationSent,
                            CancellationToken.None
                            )
                        );
                    break;
                case ProjectElementsName.StageConfirmed:
                    index = click_place.id;
                    NotificationsPopupIsOpen = false;
                    Notifications.Clear();
                    NotesPopupIsOpen = false;
                    Notes.Clear();
                    // Sends the negation of the stage's Confirm value from Stages, wrapped the
                    // same way.
                    await ClientExceptionHandler.HandleMethodExceptions(
                        project_by_gip_logic.SetConfirmFlagAsync(
                            index,
                            !Stages.Find(info => info.Id == index).Confirm,
                            CancellationToken.None
                            )
                        );
                    break;
                case ProjectElementsName.ActSigned:
                    index = click_place.id;
                    NotificationsPopupIsOpen = false;
                    Notifications.Clear();
                    NotesPopupIsOpen = false;
                    Notes.Clear();
                    // Sends the negation of ActsSigned from Stages and awaits the call directly.
                    await project_by_gip_logic.SetActsSignedAsync(
                        index,
                        !Stages.Find(info => info.Id == index).ActsSigned,
                        CancellationToken.None
                        );
                    break;
                case ProjectElementsName.ProjectName:
                    NotificationsPopupIsOpen = false;
                    Notifications.Clear();
                    NotesPopupIsOpen = false;
                    Notes.Clear();
                    // Unlike the Stage case, no ProjectControlParameters is passed, so no stage is
                    // named for the tab.
                    IAdditionalTabParameters prm = new ProjectTabParameters(
                    Project.Id, null, ProjectTabName.ProjectControl);
                    LANROTONavigation.Instace.NavigationLogic.OpenProject(
            Project.Id, prm);
                    break;
                case ProjectElementsName.Notifications:
                    NotesPopupIsOpen = false;
                    NotificationsPopupStaysOpen = true;
                    Notes.Clear();
                    // Toggles against the bound state: a first click opens the popup and fetches,
                    // and a second click closes it and clears the list. If the fetch returns
                    // nothing, the popup is shut again and its StaysOpen flag dropped.
                    NotificationsPopupIsOpen = !NotificationsPopupIsOpen;
                    if (NotificationsPopupIsOpen)
                    {
                        await GetNotificationsAsync();
                        if (Notifications.Count < 1)
                        {
                            NotificationsPopupIsOpen = false;
                            NotificationsPopupStaysOpen = false;

                        }
                    }
                    else
                    {
                        Notifications.Clear();
                    }
                    break;
                case ProjectElementsName.Notes:
                    NotificationsPopupIsOpen = false;
                    NotesPopupStaysOpen = true;
                    Notifications.Clear();
                    // Opening reloads notes from the server; closing also discards any unsent
                    // draft in NewNoteString.
                    NotesPopupIsOpen = !NotesPopupIsOpen;
                    if (NotesPopupIsOpen)
                    {
                        await GetNotesAsync();
                    }
                    else
                    {
                        Notes.Clear();
                        NewNoteString = string.Empty;
                    }
                    break;
                case ProjectElementsName.None:
                    NotificationsPopupIsOpen = false;
                    Notifications.Clear();
                    NotesPopupIsOpen = false;
                    Notes.Clear();
                    break;
                // Header cells land here and leave both popups as they are.
                default:
                    break;
            }
        }
        /// <summary>
        /// A right click always closes both popups first. Only the stage and project name cells
        /// copy text, and each copy shows a short confirmation popup at the pointer.
        /// </summary>
        private void MouseRmb(Image img)
        {
            NotificationsPopupIsOpen = false;
            NotesPopupIsOpen = false;

            var click_place = GetMousePosition(img);
            switch (click_place.element)
            {
                case ProjectElementsName.Stage:
                    int index = click_place.id;
                    Clipboard.SetText(Stages.Find(info => info.Id == index).StageName);
                    TextBlock content = new TextBlock
                    {
                        Text = @"Название этапа скопировано",
                        Background = new SolidColorBrush(Colors.White)
                    };
                    CreatePopup(content, img);
                    break;
                case ProjectElementsName.ProjectName:
                    // Copies ProjectName, which starts as Project.ShortName but has a public
                    // setter.
                    Clipboard.SetText(ProjectName);
                    TextBlock content1 = new TextBlock
                    {
                        Text = @"Название проекта скопировано",
                        Background = new SolidColorBrush(Colors.White)
                    };
                    CreatePopup(content1, img);
                    break;
            }
        }
        /// <summary>
        /// Closes the tooltip and drops the StaysOpen flags, but leaves the IsOpen flags unchanged,
        /// so an open popup isn't closed here.
        /// </summary>
        private void MouseLeave(Image img)
        {
            TooltipIsOpen = false;
            NotificationsPopupStaysOpen = false;
            NotesPopupStaysOpen = false;
        }
        /// <summary>
        /// Scans ElementsPositions in order, and the first rectangle containing the point wins. X
        /// is inclusive on both edges while Y excludes the bottom edge, so side-by-side rectangles
        /// sharing an edge resolve to the lower index. No hit, including an empty array, gives
        /// (None, -1).
        /// </summary>
        private (ProjectElementsName element, int id) GetMousePosition(UIElement image_element)
        {
            var ans = (element: ProjectElementsName.None, id: -1);

            // The point is relative to the image and is compared with the control's recorded
            // rectangles without any scaling.
            Point mp = Mouse.GetPosition(image_element);
            var size = ElementsPositions.Length;
            for (int i = 0; i < size; ++i)
            {
                var info = ElementsPositions[i];
                if (mp.X >= info.start_point.X && mp.X <= info.start_point.X + info.width && mp.Y >= info.start_point.Y && mp.Y < info.start_point.Y + info.height)
                {
                    int element = i;
                    // Indices above 10 are folded onto 7 to 10 by stepping down by four. Example:
                    // index 13 becomes 9, StageConfirmed, and index 15 goes to 11 and then 7,
                    // Stage. Every index of 11 or more lands in that range, so a hit never yields
                    // None, and the id still comes from the matched entry.
                    if (i > (int)ProjectElementsName.ActSigned)
                    {
                        while (element != (int)ProjectElementsName.Stage &&
                            element != (int)ProjectElementsName.DocumentationSend &&
                            element != (int)ProjectElementsName.StageConfirmed &&
                            element != (int)ProjectElementsName.ActSigned)
                        {
                            element -= 4;
                        }
                    }
                    ans = ((ProjectElementsName)element, info.id);
                    break;
                }
                else
                {
                    ans = (ProjectElementsName.None, -1);
                }
            }
            return ans;
        }
        private void CopyProjectName()
        {
            Clipboard.SetText(Project.ShortName);
        }
        /// <summary>
        /// Replaces Notes with the server's copy, and a null reply leaves the list empty. Each note
        /// takes the current CanWorkWithNotes, which the notes built in LoadDataAsync don't set.
        /// </summary>
        private async Task GetNotesAsync()
        {
            Notes.Clear();
            var project_note_by_id_project = await project_by_gip_logic.GetProjectNoteByIdProjectAsync(Project.Id, CancellationToken.None);

            if (project_note_by_id_project == null) return;

            foreach (var common_project_note in project_note_by_id_project)
            {
                Notes.Add(new NoteElement(common_project_note, project_by_gip_logic)
                {
                    CanUserWorkWithNote = CanWorkWithNotes
                });
            }
        }
        /// <summary>
        /// Blank or whitespace-only drafts are ignored. The handler's callback and the line after
        /// the call both clear the draft, so the box ends up empty once the call returns.
        /// </summary>
        private async Task SetNewNoteAsync()
        {
            if (string.IsNullOrWhiteSpace(NewNoteString)) return;

            await ClientExceptionHandler.HandleMethodExceptions(
                project_by_gip_logic.AddProjectNoteAsync(
                        Project.Id,
                        NewNoteString,
                        CancellationToken.None
                        ),
                null,
                async () => NewNoteString = string.Empty
                );
            NewNoteString = string.Empty;
        }
        /// <summary>
        /// Replaces Notifications with the project's unprocessed ones, sorted oldest first by
        /// UtcDateTime.
        /// </summary>
        private async Task GetNotificationsAsync()
        {
            Notifications.Clear();
            var notification_ids = await project_by_gip_logic.GetUnprocessedNotificationsAsync(Project.Id, CancellationToken.None);
            var ordered_notifications = notification_ids.OrderBy(notification => notification.UtcDateTime);
            foreach (var notification in ordered_notifications)
            {
                Notifications.Add(new NotificationCenterItemViewModel(
                    "Системное сообщение",
                    notification.Message,
                    IconType.spescial_notification,
                    notification.UtcDateTime));
            }
        }

        /// <summary>
        /// Builds an open WPF Popup at the pointer relative to placement_target; with StaysOpen
        /// false, it closes on the next click outside it. No reference is kept, so no code path
        /// closes it.
        /// </summary>
        private void CreatePopup(UIElement content, UIElement placement_target)
        {
            Popup popup = new Popup
            {
                IsOpen = true,
                Placement = System.Windows.Controls.Primitives.PlacementMode.Mouse,
                PlacementTarget = placement_target,
                StaysOpen = false,
                PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Fade,
                Child = content
            };
        }

        /// <summary>
        /// Values 0 to 10 are indices into ElementsPositions, and 7 to 10 are also the targets that
        /// GetMousePosition folds later indices onto, so renumbering or reordering breaks hit
        /// testing. None is the no-hit value.
        /// </summary>
        private enum ProjectElementsName
        {
            ProjectName = 0,
            Notifications = 1,
            Notes = 2,
            StageHeader = 3,
            DocSendHeader = 4,
            StgConfHeader = 5,
            ActSigndHeader = 6,
            Stage = 7,
            DocumentationSend = 8,
            StageConfirmed = 9,
            ActSigned = 10,
            None = 11
        }
    }
}

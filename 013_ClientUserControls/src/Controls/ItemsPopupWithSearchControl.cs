/*
 * A drop-down control: an open button shows a Popup holding a ListBox of
 * IUserOrProjectWithSelection items, with an optional search box. Typing either hides non-matching
 * list rows that already have containers, or, when IsSearchInViewModel is set, passes the text to
 * StartExtendedSearchStopTypingAsyncCommand. Blank text is passed at once; other text waits for a
 * one-second DispatcherTimer tick. OnApplyTemplate fetches the template parts and moves the Popup
 * and TextChanged subscriptions onto them, so those fields stay null until a template is applied.
 * Item buttons raise a routed command whose binding runs the bound commands and may close the
 * popup or rename the open button.
 */
using ClientCommand;
using ClientExtensions.Contracts.Users;
using ClientExtensions.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;


namespace ClientUserControls.Controls
{
    /// <summary>
    /// Declares the named parts that OnApplyTemplate looks up; a template lacking one leaves the
    /// matching field null rather than failing.
    /// </summary>
    [TemplatePart(Name = PART_Popup, Type = typeof(Popup))]
    [TemplatePart(Name = SearchBoxName, Type = typeof(TextBoxEx))]
    [TemplatePart(Name = ItemsControlEx, Type = typeof(ListBox))]
    public sealed class ItemsPopupWithSearchControl : Control
    {
        /// <summary>
        /// These strings must match the names given to the parts in the control template, because
        /// GetTemplateChild finds parts by name.
        /// </summary>
        private const string PART_Popup = "PART_Popup";
        private const string SearchBoxName = "PART_TextBoxExSearch";
        private const string ItemsControlEx = "PART_UserItemsControlEx";
        /// <summary>
        /// The current template Popup; OnApplyTemplate detaches its Opened and Closed handlers
        /// before replacing it.
        /// </summary>
        private Popup popup;
        /// <summary>
        /// Backing field of SearchBox, whose setter keeps the TextChanged handler on the current
        /// box only.
        /// </summary>
        private TextBoxEx search_box;
        private ListBox _items_control;
        /// <summary>
        /// One-shot delay for view-model searches: a keystroke with non-blank text starts it, and
        /// Timer_Tick stops it, so each start yields at most one search.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer;

        #region properties

        public static readonly DependencyProperty OpenButtonIconProperty =
            DependencyProperty.Register("OpenButtonIcon", typeof(IconType), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(IconType.None));
        public IconType OpenButtonIcon
        {
            get { return (IconType)GetValue(OpenButtonIconProperty); }
            set { SetValue(OpenButtonIconProperty, value); }
        }

        public static readonly DependencyProperty OpnBtnMouseOverBackgroundProperty =
            DependencyProperty.Register("OpnBtnMouseOverBackground", typeof(Brush), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(null));
        public Brush OpnBtnMouseOverBackground
        {
            get { return (Brush)GetValue(OpnBtnMouseOverBackgroundProperty); }
            set { SetValue(OpnBtnMouseOverBackgroundProperty, value); }
        }

        public static readonly DependencyProperty OpenButtonTooltipProperty =
            DependencyProperty.Register("OpenButtonTooltip", typeof(string), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(null));
        public string OpenButtonTooltip
        {
            get { return (string)GetValue(OpenButtonTooltipProperty); }
            set { SetValue(OpenButtonTooltipProperty, value); }
        }

        public static readonly DependencyProperty OpenButtonIconButtonMarginProperty =
            DependencyProperty.Register("OpenButtonIconButtonMargin", typeof(Thickness), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(new Thickness()));
        public Thickness OpenButtonIconButtonMargin
        {
            get { return (Thickness)GetValue(OpenButtonIconButtonMarginProperty); }
            set { SetValue(OpenButtonIconButtonMarginProperty, value); }
        }

        public static readonly DependencyProperty OpenButtonIconForegroundProperty =
            DependencyProperty.Register("OpenButtonIconForeground", typeof(Brush), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(null));
        public Brush OpenButtonIconForeground
        {
            get { return (Brush)GetValue(OpenButtonIconForegroundProperty); }
            set { SetValue(OpenButtonIconForegroundProperty, value); }
        }

        public static readonly DependencyProperty OpenButtonIconSizeProperty =
            DependencyProperty.Register("OpenButtonIconSize", typeof(double), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(0.0));
        public double OpenButtonIconSize
        {
            get { return (double)GetValue(OpenButtonIconSizeProperty); }
            set { SetValue(OpenButtonIconSizeProperty, value); }
        }

        public static readonly DependencyProperty OpenButtonFontSizeProperty =
            DependencyProperty.Register("OpenButtonFontSize", typeof(double), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(0.0));
        public double OpenButtonFontSize
        {
            get { return (double)GetValue(OpenButtonFontSizeProperty); }
            set { SetValue(OpenButtonFontSizeProperty, value); }
        }

        public static readonly DependencyProperty OpenButtonTextProperty =
            DependencyProperty.Register("OpenButtonText", typeof(string), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(null));
        public string OpenButtonText
        {
            get { return (string)GetValue(OpenButtonTextProperty); }
            set { SetValue(OpenButtonTextProperty, value); }
        }

        public static readonly DependencyProperty OpenButtonTextForegroundProperty =
            DependencyProperty.Register("OpenButtonTextForeground", typeof(Brush), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(null));
        public Brush OpenButtonTextForeground
        {
            get { return (Brush)GetValue(OpenButtonTextForegroundProperty); }
            set { SetValue(OpenButtonTextForegroundProperty, value); }
        }

        /// <summary>
        /// Only a change to true opens the popup; setting false does not close it. Popup_Closed
        /// writes false back, and because the property binds two-way by default, a bound source
        /// sees the close and can set true again to reopen.
        /// </summary>
        public static readonly DependencyProperty ShowPopupProperty =
            DependencyProperty.Register("ShowPopup", typeof(bool), typeof(ItemsPopupWithSearchControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (dependency_object, e) =>
            {
                if (e.NewValue is bool show && show) ((ItemsPopupWithSearchControl)dependency_object).OpenPopup();
            }));
        public bool ShowPopup
        {
            get { return (bool)GetValue(ShowPopupProperty); }
            set { SetValue(ShowPopupProperty, value); }
        }

        /// <summary>
        /// Read in OnLostFocus; when true, the popup closes as the control loses focus.
        /// </summary>
        public static readonly DependencyProperty CloseWhenLostFocusProperty =
            DependencyProperty.Register("CloseWhenLostFocus", typeof(bool), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(false));
        public bool CloseWhenLostFocus
        {
            get { return (bool)GetValue(CloseWhenLostFocusProperty); }
            set { SetValue(CloseWhenLostFocusProperty, value); }
        }

        /// <summary>
        /// Read in Popup_Closed to empty the search box each time the popup closes.
        /// </summary>
        public static readonly DependencyProperty ClearSearchStringWhenClosedProperty =
            DependencyProperty.Register("ClearSearchStringWhenClosed", typeof(bool), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(false));
        public bool ClearSearchStringWhenClosed
        {
            get { return (bool)GetValue(ClearSearchStringWhenClosedProperty); }
            set { SetValue(ClearSearchStringWhenClosedProperty, value); }
        }

        public static readonly DependencyProperty IsSearchBoxVisibleProperty =
            DependencyProperty.Register("IsSearchBoxVisible", typeof(bool), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(false));
        public bool IsSearchBoxVisible
        {
            get { return (bool)GetValue(IsSearchBoxVisibleProperty); }
            set { SetValue(IsSearchBoxVisibleProperty, value); }
        }

        public static readonly DependencyProperty SearchBoxWaterMarkProperty =
            DependencyProperty.Register("SearchBoxWaterMark", typeof(string), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(null));
        public string SearchBoxWaterMark
        {
            get { return (string)GetValue(SearchBoxWaterMarkProperty); }
            set { SetValue(SearchBoxWaterMarkProperty, value); }
        }

        public static readonly DependencyProperty IsItemButtonVisibleProperty =
            DependencyProperty.Register("IsItemButtonVisible", typeof(bool), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(false));
        public bool IsItemButtonVisible
        {
            get { return (bool)GetValue(IsItemButtonVisibleProperty); }
            set { SetValue(IsItemButtonVisibleProperty, value); }
        }

        public static readonly DependencyProperty ItemButtonTextProperty =
            DependencyProperty.Register("ItemButtonText", typeof(string), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(null));
        public string ItemButtonText
        {
            get { return (string)GetValue(ItemButtonTextProperty); }
            set { SetValue(ItemButtonTextProperty, value); }
        }

        public static readonly DependencyProperty ItemContentProperty =
            DependencyProperty.Register("ItemContent", typeof(object), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(null));
        public object ItemContent
        {
            get
            {
                return GetValue(ItemContentProperty);
            }
            set
            {
                SetValue(ItemContentProperty, value);
            }
        }

        public static readonly DependencyProperty TextInputCheckTypeProperty =
            DependencyProperty.Register("TextInputCheckType", typeof(TextInputCheckType), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(TextInputCheckType.None));
        public TextInputCheckType TextInputCheckType
        {
            get { return (TextInputCheckType)GetValue(TextInputCheckTypeProperty); }
            set { SetValue(TextInputCheckTypeProperty, value); }
        }

        /// <summary>
        /// Read by the SelectionChanged handler added in OnApplyTemplate to obtain the new
        /// open-button text.
        /// </summary>
        public static readonly DependencyProperty PopupSelectedItemProperty =
            DependencyProperty.Register("PopupSelectedItem", typeof(IUserOrProjectWithSelection), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(null));
        public IUserOrProjectWithSelection PopupSelectedItem
        {
            get { return (IUserOrProjectWithSelection)GetValue(PopupSelectedItemProperty); }
            set { SetValue(PopupSelectedItemProperty, value); }
        }

        public static readonly DependencyProperty RenameOpenButtonToSelectedItemNameProperty =
            DependencyProperty.Register("RenameOpenButtonToSelectedItemName", typeof(bool), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(false));

        /// <summary>
        /// Set at the end of OnApplyTemplate to the OpenButtonText in effect then, before any item
        /// click or selection replaces that text.
        /// </summary>
        public string OpenButtonTextDefault { get; private set; }

        public bool RenameOpenButtonToSelectedItemName
        {
            get { return (bool)GetValue(RenameOpenButtonToSelectedItemNameProperty); }
            set { SetValue(RenameOpenButtonToSelectedItemNameProperty, value); }
        }

        public static readonly DependencyProperty PopupSelectionModeProperty =
    DependencyProperty.Register("PopupSelectionMode", typeof(SelectionMode), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(SelectionMode.Single));
        public SelectionMode PopupSelectionMode
        {
            get { return (SelectionMode)GetValue(PopupSelectionModeProperty); }
            set { SetValue(PopupSelectionModeProperty, value); }
        }

        /// <summary>
        /// Both item commands may be set; the ClickItemButtonRoutedCommand handler runs the sync
        /// one first, then the async one, with the same parameter.
        /// </summary>
        public static readonly DependencyProperty ItemButtonSyncCommandProperty =
            DependencyProperty.Register("ItemButtonSyncCommand", typeof(SyncCommand<IUserOrProjectWithSelection>), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(null));
        public SyncCommand<IUserOrProjectWithSelection> ItemButtonSyncCommand
        {
            get { return (SyncCommand<IUserOrProjectWithSelection>)GetValue(ItemButtonSyncCommandProperty); }
            set { SetValue(ItemButtonSyncCommandProperty, value); }
        }

        public static readonly DependencyProperty ItemButtonAsyncCommandProperty =
            DependencyProperty.Register("ItemButtonAsyncCommand", typeof(IAsyncCommand<IUserOrProjectWithSelection>), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(null));
        public IAsyncCommand<IUserOrProjectWithSelection> ItemButtonAsyncCommand
        {
            get { return (IAsyncCommand<IUserOrProjectWithSelection>)GetValue(ItemButtonAsyncCommandProperty); }
            set { SetValue(ItemButtonAsyncCommandProperty, value); }
        }

        public static readonly DependencyProperty HideOnITemButtonClickedProperty =
            DependencyProperty.Register("HideOnITemButtonClicked", typeof(bool), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(false));
        public bool HideOnITemButtonClicked
        {
            get { return (bool)GetValue(HideOnITemButtonClickedProperty); }
            set { SetValue(HideOnITemButtonClickedProperty, value); }
        }

        /// <summary>
        /// Receives the search text in view-model mode; the control starts it with ExecuteAsync and
        /// does not await it.
        /// </summary>
        public static readonly DependencyProperty StartExtendedSearchStopTypingAsyncCommandProperty =
    DependencyProperty.Register("StartExtendedSearchStopTypingAsyncCommand", typeof(IAsyncCommand<string>), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(null));
        public IAsyncCommand<string> StartExtendedSearchStopTypingAsyncCommand
        {
            get { return (IAsyncCommand<string>)GetValue(StartExtendedSearchStopTypingAsyncCommandProperty); }
            set { SetValue(StartExtendedSearchStopTypingAsyncCommandProperty, value); }
        }

        /// <summary>
        /// Source for local filtering in Search. Matches are found here, but rows are shown or
        /// hidden in ItemsControl.Items, so an item counts as a match only if it equals an entry of
        /// this sequence.
        /// </summary>
        public static readonly DependencyProperty ItemsWithSelectionProperty =
    DependencyProperty.Register("ItemsWithSelection", typeof(IEnumerable<IUserOrProjectWithSelection>), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(null));
        public IEnumerable<IUserOrProjectWithSelection> ItemsWithSelection
        {
            get { return (IEnumerable<IUserOrProjectWithSelection>)GetValue(ItemsWithSelectionProperty); }
            set { SetValue(ItemsWithSelectionProperty, value); }
        }

        /// <summary>
        /// Chooses the path in Search_box_TextChanged: true hands the text to the command, false
        /// filters the list rows locally.
        /// </summary>
        public static readonly DependencyProperty IsSearchInViewModelProperty =
    DependencyProperty.Register("IsSearchInViewModel", typeof(bool), typeof(ItemsPopupWithSearchControl), new PropertyMetadata(false));
        public bool IsSearchInViewModel
        {
            get { return (bool)GetValue(IsSearchInViewModelProperty); }
            set { SetValue(IsSearchInViewModelProperty, value); }
        }


        #endregion

        public event EventHandler Closed;
        public event EventHandler Opened;

        /// <summary>
        /// Set by Timer_Tick and cleared by Search_box_TextChanged; while true, the next keystroke
        /// stops the timer before judging the new text.
        /// </summary>
        bool is_searching;
        public bool IsSearching { get => is_searching; private set => is_searching = value; }
        string searching_state_message;
        public string SearchingStateMessage { get => searching_state_message; private set => searching_state_message = value; }

        public SyncCommand ShowPopupCommand { get; }
        /// <summary>
        /// Static routed command for item buttons; it is handled by the CommandBinding that each
        /// instance adds in its constructor.
        /// </summary>
        public static RoutedCommand ClickItemButtonRoutedCommand { get; }

        /// <summary>
        /// Points the default style key at this type so WPF picks this control's theme style and
        /// template, and creates the routed command once for all instances.
        /// </summary>
        static ItemsPopupWithSearchControl()
        {
            ClickItemButtonRoutedCommand = new RoutedCommand("ClickItemButtonRoutedCommand", typeof(ItemsPopupWithSearchControl));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ItemsPopupWithSearchControl), new FrameworkPropertyMetadata(typeof(ItemsPopupWithSearchControl)));
        }

        public ItemsPopupWithSearchControl()
        {
            // With non-blank text in view-model mode, the search runs from this tick one second
            // after the timer starts, not from the keystroke.
            timer = new System.Windows.Threading.DispatcherTimer() { Interval = new TimeSpan(0, 0, 1) };
            timer.Tick += Timer_Tick;
            // Needs the template applied first, since popup is assigned only in OnApplyTemplate.
            ShowPopupCommand = new SyncCommand(() => { popup.IsOpen = true; });
            // args.Parameter is the item the button passed. It goes to both commands, and with
            // RenameOpenButtonToSelectedItemName its FullName becomes the button text; clicking an
            // item named "Ben Hart" leaves OpenButtonText as "Ben Hart".
            CommandBindings.Add(new CommandBinding(ClickItemButtonRoutedCommand, (object sender, ExecutedRoutedEventArgs args) =>
            {
                ItemButtonSyncCommand?.Execute(args.Parameter);
                ((ICommand)ItemButtonAsyncCommand)?.Execute(args.Parameter);
                // Closing here raises Popup.Closed, so Popup_Closed resets ShowPopup and may clear
                // the search box.
                if (HideOnITemButtonClicked) popup.IsOpen = false;
                if (RenameOpenButtonToSelectedItemName && args.Parameter is IUserOrProjectWithSelection selected)
                {
                    OpenButtonText = selected.FullName;
                }
            }));
        }     

        public override void OnApplyTemplate()
        {
            // The as-casts yield null for a missing or mistyped part instead of throwing.
            var template_popup = GetTemplateChild(PART_Popup) as Popup;
            SearchBox = GetTemplateChild(SearchBoxName) as TextBoxEx;
            ItemsControl = GetTemplateChild(ItemsControlEx) as ListBox;

            // The handler is attached only if renaming is on when the template is applied; turning
            // RenameOpenButtonToSelectedItemName on later does not attach it. On each selection
            // change the button text follows PopupSelectedItem, becoming null when that is null.
            if (ItemsControl != null && RenameOpenButtonToSelectedItemName) ItemsControl.SelectionChanged += (sender, args) =>
            {
                OpenButtonText = PopupSelectedItem?.FullName;
                if (HideOnITemButtonClicked) popup.IsOpen = false;
            };

            // Detaching from the previous popup first means events from a replaced popup no longer
            // reach this control.
            if (popup != null)
            {
                popup.Opened -= Popup_Opened;
                popup.Closed -= Popup_Closed;
            }

            popup = template_popup;
            if (popup != null)
            {
                popup.Opened += Popup_Opened;
                popup.Closed += Popup_Closed;
            }
            base.OnApplyTemplate();

            OpenButtonTextDefault = OpenButtonText;
        }

        /// <summary>
        /// Runs however the popup closed, including through HideOnITemButtonClicked and
        /// CloseWhenLostFocus. ShowPopup is reset first, then the search box is cleared, then
        /// Closed is raised, so Closed handlers see both changes.
        /// </summary>
        private void Popup_Closed(object sender, EventArgs e)
        {
            SetValue(ShowPopupProperty, false);
            if (ClearSearchStringWhenClosed)
            {
                SearchBox.Clear();
            }
            Closed?.Invoke(this, EventArgs.Empty);
        }

        private void Popup_Opened(object sender, EventArgs e)
        {
            Opened?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called by the ShowPopup callback; like ShowPopupCommand, it needs popup assigned by
        /// OnApplyTemplate.
        /// </summary>
        private void OpenPopup()
        {
            popup.IsOpen = true;
        }

        /// <summary>
        /// The setter detaches TextChanged from the old box before attaching it to the new one, so
        /// applying the template again leaves no handler on a replaced box and no second handler on
        /// the same box.
        /// </summary>
        protected TextBoxEx SearchBox
        {
            get => search_box;
            set
            {
                if (search_box != null)
                {
                    search_box.TextChanged -= Search_box_TextChanged;
                }

                search_box = value;

                if (search_box != null)
                {
                    search_box.TextChanged += Search_box_TextChanged;
                }
            }
        }

        protected ListBox ItemsControl { get => _items_control; set => _items_control = value; }

        /// <summary>
        /// Stops the timer first so it fires once per start, then runs the command with the text
        /// present at the tick rather than at the keystroke that started the timer. ExecuteAsync is
        /// not awaited; IsSearching then takes the command Task's IsSuccessfullyCompleted value at
        /// that moment.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            IsSearching = true;
            timer.Stop();

            StartExtendedSearchStopTypingAsyncCommand.ExecuteAsync(search_box.Text);
            IsSearching = StartExtendedSearchStopTypingAsyncCommand.Task.IsSuccessfullyCompleted;
        }

        /// <summary>
        /// The cast relies on this handler being attached only to TextBoxEx instances, which the
        /// SearchBox setter ensures.
        /// </summary>
        private void Search_box_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBoxEx box = (TextBoxEx)sender;

            if (IsSearchInViewModel)
            {
                // Leftover searching state is dropped and the timer stopped before the new text is
                // judged below.
                if (IsSearching)
                {
                    timer.Stop();
                    IsSearching = false;
                }

                // Blank or whitespace-only text skips the delay, so clearing the box updates
                // results at once. For example, deleting the only letter "a" leaves "" and runs
                // the command with "".
                if (string.IsNullOrWhiteSpace(box.Text))
                {
                    IsSearching = false;
                    timer.Stop();
                    StartExtendedSearchStopTypingAsyncCommand?.ExecuteAsync(search_box.Text);
                }
                else
                {
                    // Non-blank text only starts the timer; the search itself runs in Timer_Tick.
                    timer.Start();
                }
            }
            else
            {
                // Local filtering proceeds only when the box's templated parent is a control of
                // this type; a box from elsewhere leaves the list untouched.
                ItemsPopupWithSearchControl users_popup_with_search_control = box.TemplatedParent as ItemsPopupWithSearchControl;
                if (users_popup_with_search_control != null)
                {

                    if (search_box.Text.Length > 0)
                    {
                        // At most five matches stay visible.
                        Search(box.Text, 5, ref users_popup_with_search_control);
                    }
                    else
                    {
                        // Empty text undoes the filtering: every row with a container that is not
                        // Visible is made Visible again. ContainerFromItem returns null for rows
                        // without a generated container, such as virtualized ones, so those rows
                        // are skipped.
                        foreach (IUserOrProjectWithSelection item in ItemsControl.Items)
                        {
                            if (ItemsControl.ItemContainerGenerator.ContainerFromItem(item) is ListBoxItem realized && realized.Visibility != Visibility.Visible)
                            {
                                realized.Visibility = Visibility.Visible;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does a case-insensitive substring match on FullName and keeps at most count matches in
        /// source order. It then shows those items' rows and collapses every other row that has a
        /// container. With "an" and the items "Anna Berg", "Ben Hart", "Hanna Ott", the upper-cased
        /// "AN" matches the first and third, so only "Ben Hart" is collapsed. With seven matches
        /// and count 5, the last two matches are collapsed too.
        /// </summary>
        void Search(string search_word, int count, ref ItemsPopupWithSearchControl users_popup_with_search_control)
        {
            var source = users_popup_with_search_control.ItemsWithSelection;
            // With no source, no filtering happens and rows keep the visibility the last search
            // left.
            if (source == null) return;

            // Every item needs a non-null FullName, since ToUpper is called on it.
            var result = source.Where(item => item.FullName.ToUpper().Contains(search_word.ToUpper())).Take(count).ToArray();

            // When nothing matches, rows keep their previous visibility rather than all being
            // hidden.
            if (result.Any())
            {
                foreach (IUserOrProjectWithSelection item in ItemsControl.Items)
                {
                    if (!result.Contains(item))
                    {
                        // lbi is null for items without a generated container, and those are
                        // skipped.
                        ListBoxItem lbi = (ListBoxItem)ItemsControl.ItemContainerGenerator.ContainerFromItem(item);
                        if (lbi != null) lbi.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        ListBoxItem lbi = (ListBoxItem)ItemsControl.ItemContainerGenerator.ContainerFromItem(item);
                        if (lbi != null) lbi.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Setting IsOpen false raises Popup.Closed, which leads to Popup_Closed and its ShowPopup
        /// reset.
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            if (CloseWhenLostFocus)
            {
                if (popup != null)
                {
                    popup.IsOpen = false;
                }
            }
        }
    }
}

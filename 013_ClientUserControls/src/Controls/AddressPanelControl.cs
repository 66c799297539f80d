/*
 * Provides a templated WPF panel for picking addresses: a search box pushes each text change to a
 * bound command, and a list part reports through HasItems whether it holds any entries.
 * OnApplyTemplate looks up both named parts, and the SearchBox and ItemsList setters move the
 * event subscriptions to them. The static routed commands are bound in the constructor and pass
 * their parameter to the bindable add and remove commands. OpenPopUpCommand flips IsPopUpClosed
 * through several steps, and the property's change callback clears the search box whenever the
 * value becomes false.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ClientCommand;
using ClientExtensions.Types;
using Extensions.CommonTypes.LetterType;

namespace ClientUserControls.Controls
{
    /// <summary>
    /// The template should supply a text box and a list box under these names; the lookup uses
    /// `as`, so a missing or wrongly typed part just leaves the matching property null.
    /// </summary>
    [TemplatePart(Name = SearchBoxName, Type = typeof(TextBoxEx))]
    [TemplatePart(Name = ItemsListElement, Type = typeof(ListBox))]
    public sealed class AddressPanelControl : Control
    {
        /// <summary>
        /// These strings must match the x:Name values in the control template, because
        /// OnApplyTemplate finds the parts by name only.
        /// </summary>
        private const string SearchBoxName = "PART_SearchBoxName";
        private const string ItemsListElement = "PART_ItemsList";

        /// <summary>
        /// Written only through SearchBox and ItemsList, so every event subscription is removed
        /// from the part it was added to.
        /// </summary>
        private TextBoxEx search_box;
        private ListBox items_list;

        /// <summary>
        /// The setter detaches TextChanged from the previous box before attaching it to the new
        /// one, so a re-applied template never leaves two boxes sending search text.
        /// </summary>
        protected TextBoxEx SearchBox
        {
            get => search_box;
            set
            {
                if (search_box != null)
                    search_box.TextChanged -= Search_box_TextChanged;

                search_box = value;

                if (search_box != null)
                    search_box.TextChanged += Search_box_TextChanged;
            }
        }

        /// <summary>
        /// When the list changes, the setter moves the CollectionChanged handler to the new list's
        /// Items and recalculates HasItems at once. It does this because CollectionChanged reports
        /// only later changes, not the count the list already has. When the value is null, HasItems
        /// keeps its last value.
        /// </summary>
        protected ListBox ItemsList
        {
            get => items_list;
            set
            {
                if (items_list != null)
                    ((INotifyCollectionChanged)items_list.Items).CollectionChanged -= OnCollectionChanged;

                items_list = value;

                if (items_list != null)
                {
                    ((INotifyCollectionChanged)items_list.Items).CollectionChanged += OnCollectionChanged;
                    // Seeds HasItems from the current count; for example, a list that arrives with
                    // three entries sets it to true before any change event fires.
                    SetValue(HasItemsProperty, items_list.Items.Count > 0);
                }
            }
        }

        /// <summary>
        /// Recomputes HasItems from Items.Count rather than from the event's action, so add, remove
        /// and reset events all end in the same result.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) =>
            SetValue(HasItemsProperty, items_list.Items.Count > 0);

        #region Properties

        public bool IsSearchingInSenders
        {
            get => (bool)GetValue(IsSearchingInSendersProperty);
            set => SetValue(IsSearchingInSendersProperty, value);
        }

        public static readonly DependencyProperty IsSearchingInSendersProperty =
            DependencyProperty.Register("IsSearchingInSenders", typeof(bool), typeof(AddressPanelControl), new PropertyMetadata(false));

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(AddressPanelControl), new PropertyMetadata(null));

        public IconType IconType
        {
            get => (IconType)GetValue(IconTypeProperty);
            set => SetValue(IconTypeProperty, value);
        }

        public static readonly DependencyProperty IconTypeProperty =
            DependencyProperty.Register("IconType", typeof(IconType), typeof(AddressPanelControl), new PropertyMetadata(IconType.None));

        public Brush IconForeground
        {
            get => (Brush)GetValue(IconForegroundProperty);
            set => SetValue(IconForegroundProperty, value);
        }

        public static readonly DependencyProperty IconForegroundProperty =
            DependencyProperty.Register("IconForeground", typeof(Brush), typeof(AddressPanelControl), new PropertyMetadata(null));

        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        public static readonly DependencyProperty IconSizeProperty =
            DependencyProperty.Register("IconSize", typeof(double), typeof(AddressPanelControl), new PropertyMetadata(0d));

        public bool IsPopUpClosed
        {
            get => (bool)GetValue(IsPopUpClosedProperty);
            set => SetValue(IsPopUpClosedProperty, value);
        }

        /// <summary>
        /// The callback runs only when the stored value really changes, and every change to false
        /// empties the search box.
        /// </summary>
        public static readonly DependencyProperty IsPopUpClosedProperty =
            DependencyProperty.Register("IsPopUpClosed", typeof(bool), typeof(AddressPanelControl), new PropertyMetadata(false, (o, args) =>
            {
                // The pattern match guards against a non-bool new value and fires only for false;
                // a change to true leaves the search text as it is.
                if (args.NewValue is bool is_closed && !is_closed)
                {
                    ((AddressPanelControl)o).ClearSearchText();
                }
            }));

        public bool CanAddToSelected
        {
            get => (bool)GetValue(CanAddToSelectedProperty);
            set => SetValue(CanAddToSelectedProperty, value);
        }

        /// <summary>
        /// Defaults to true, unlike the other bool properties here, which start as false.
        /// </summary>
        public static readonly DependencyProperty CanAddToSelectedProperty =
            DependencyProperty.Register("CanAddToSelected", typeof(bool), typeof(AddressPanelControl), new PropertyMetadata(true));

        public IEnumerable Selected
        {
            get => (IEnumerable)GetValue(SelectedProperty);
            set => SetValue(SelectedProperty, value);
        }

        public static readonly DependencyProperty SelectedProperty =
            DependencyProperty.Register("Selected", typeof(IEnumerable), typeof(AddressPanelControl), new PropertyMetadata(null));

        public IEnumerable Available
        {
            get => (IEnumerable)GetValue(AvailableProperty);
            set => SetValue(AvailableProperty, value);
        }

        public static readonly DependencyProperty AvailableProperty =
            DependencyProperty.Register("Available", typeof(IEnumerable), typeof(AddressPanelControl), new PropertyMetadata(null));
        #endregion

        public CornerRadius CornerRadiusRecipient
        {
            get => (CornerRadius)GetValue(CornerRadiusRecipientProperty);
            set => SetValue(CornerRadiusRecipientProperty, value);
        }

        public static readonly DependencyProperty CornerRadiusRecipientProperty =
            DependencyProperty.Register("CornerRadiusRecipient", typeof(CornerRadius), typeof(AddressPanelControl), new PropertyMetadata(default(CornerRadius)));

        public bool CanRemoveSelectedMailbox
        {
            get => (bool)GetValue(CanRemoveSelectedMailboxProperty);
            set => SetValue(CanRemoveSelectedMailboxProperty, value);
        }

        public static readonly DependencyProperty CanRemoveSelectedMailboxProperty =
            DependencyProperty.Register("CanRemoveSelectedMailbox", typeof(bool), typeof(AddressPanelControl), new PropertyMetadata(false));

        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        public static readonly DependencyProperty IsLoadingProperty =
            DependencyProperty.Register("IsLoading", typeof(bool), typeof(AddressPanelControl), new PropertyMetadata(false));

        /// <summary>
        /// The control writes this itself from the list part's item count, so a value set from
        /// outside is overwritten at the next collection change or template application.
        /// </summary>
        public bool HasItems
        {
            get => (bool)GetValue(HasItemsProperty);
            set => SetValue(HasItemsProperty, value);
        }

        public static readonly DependencyProperty HasItemsProperty =
            DependencyProperty.Register("HasItems", typeof(bool), typeof(AddressPanelControl), new PropertyMetadata(false));

        public string SearchResultAnswer
        {
            get => (string)GetValue(SearchResultAnswerProperty);
            set => SetValue(SearchResultAnswerProperty, value);
        }

        public static readonly DependencyProperty SearchResultAnswerProperty =
            DependencyProperty.Register("SearchResultAnswer", typeof(string), typeof(AddressPanelControl), new PropertyMetadata(null));

        /// <summary>
        /// Команда <see cref="SyncCommand"/>, добавляющая выделенный адрес
        /// в поле получателей.
        /// </summary>
        public SyncCommand<CommonMailbox> AddToSelectedCommand
        {
            get => (SyncCommand<CommonMailbox>)GetValue(AddToSelectedCommandProperty);
            set => SetValue(AddToSelectedCommandProperty, value);
        }

        public static readonly DependencyProperty AddToSelectedCommandProperty =
           DependencyProperty.Register("AddToSelectedCommand",
           typeof(SyncCommand<CommonMailbox>),
           typeof(AddressPanelControl), new PropertyMetadata(null));

        /// <summary>
        /// Команда <see cref="SyncCommand"/>, удаляющая выделенный адрес
        /// в поле получателей.
        /// </summary>
        public SyncCommand<int> RemoveFromSelectedCommand
        {
            get => (SyncCommand<int>)GetValue(RemoveFromSelectedCommandProperty);
            set => SetValue(RemoveFromSelectedCommandProperty, value);
        }

        public static readonly DependencyProperty RemoveFromSelectedCommandProperty =
            DependencyProperty.Register("RemoveFromSelectedCommand",
            typeof(SyncCommand<int>),
            typeof(AddressPanelControl), new PropertyMetadata(null));

        /// <summary>
        /// Команда <see cref="SyncCommand"/>, передающая параметр Поиска
        /// для поиска адреса.
        /// </summary>
        public SyncCommand<string> SendSearchTextCommand
        {
            get => (SyncCommand<string>)GetValue(SendSearchTextCommandProperty);
            set => SetValue(SendSearchTextCommandProperty, value);
        }

        public static readonly DependencyProperty SendSearchTextCommandProperty =
            DependencyProperty.Register("SendSearchTextCommand",
            typeof(SyncCommand<string>),
            typeof(AddressPanelControl), new PropertyMetadata(null));

        /// <summary>
        /// Команда <see cref="SyncCommand"/>, очищающая поле поиска.
        /// </summary>
        public SyncCommand ClearSearchTextCommand { get; }

        /// <summary>
        /// Команда <see cref="SyncCommand"/>, открывающая\закрывающая окно поиска.
        /// </summary>
        public SyncCommand OpenPopUpCommand { get; }

        /// <summary>
        /// Does nothing before the template has supplied a search box.
        /// </summary>
        private void ClearSearchText()
        {
            SearchBox?.Clear();
        }

        /// <summary>
        /// Sends the current box text on every change, so a Clear that changes the text also runs
        /// SendSearchTextCommand. When no command is bound, the text goes nowhere.
        /// </summary>
        private void Search_box_TextChanged(object sender, TextChangedEventArgs e)
        {
            SendSearchTextCommand?.Execute(SearchBox.Text);
        }

        /// <summary>
        /// Each template application replaces both parts through their setters, which unhook the
        /// old template's parts first.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            SearchBox = GetTemplateChild(SearchBoxName) as TextBoxEx;
            // Assigning ItemsList here also sets HasItems from the new list's count, so the flag
            // follows the template that is now applied.
            ItemsList = GetTemplateChild(ItemsListElement) as ListBox;
        }

        /// <summary>
        /// Elements inside the template can raise this routed command with a mailbox parameter; the
        /// constructor's binding passes it on to AddToSelectedCommand.
        /// </summary>
        public static RoutedCommand AddToSelectedRoutedCommand { get; }
         = new RoutedCommand(nameof(AddToSelectedRoutedCommand),
            typeof(AddressPanelControl));

        /// <summary>
        /// The binding in the constructor passes this command's parameter to
        /// RemoveFromSelectedCommand, which is typed over int.
        /// </summary>
        public static RoutedCommand RemoveItemRoutedCommand { get; }
           = new RoutedCommand(nameof(RemoveItemRoutedCommand),
               typeof(AddressPanelControl));


        /// <summary>
        /// The bindings sit in the control's own CommandBindings, so routed commands raised inside
        /// its template are handled here. They are added once per instance, and the two
        /// non-dependency commands are created here because they have no setters.
        /// </summary>
        public AddressPanelControl()
        {
            CommandBindings.Add(new CommandBinding(RemoveItemRoutedCommand, (sender, args) =>
            {
                // The parameter is passed on untouched, and nothing is done when no command is
                // bound.
                RemoveFromSelectedCommand?.Execute(args.Parameter);
            }));

            CommandBindings.Add(new CommandBinding(AddToSelectedRoutedCommand, (sender, args) =>
            {
                AddToSelectedCommand?.Execute(args.Parameter);
            }));

            ClearSearchTextCommand = new SyncCommand(() =>
            {
                ClearSearchText();
            });

            // Each assignment differs from the one before it, so all three raise a property
            // change, and the final value is the opposite of the starting one.
            OpenPopUpCommand = new SyncCommand(() =>
            {
                // Starting from true, the steps go false, true, false: the popup ends open and the
                // search box is cleared twice.
                if (IsPopUpClosed)
                {
                    IsPopUpClosed = false;
                    IsPopUpClosed = true;
                    IsPopUpClosed = false;
                }
                else
                {
                    // Starting from false, the steps go true, false, true: the popup ends closed,
                    // and the brief false in the middle clears the search box once.
                    IsPopUpClosed = true;
                    IsPopUpClosed = false;
                    IsPopUpClosed = true;
                }
            });
        }
    }
}

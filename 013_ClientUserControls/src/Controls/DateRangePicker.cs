/*
 * A templated date-range selector that keeps a start date and an end date as two-way dependency
 * properties and derives a display name and a tooltip from the pair. OnApplyTemplate finds the
 * named template parts and wires their events: date pickers set either date, and preset buttons
 * set both. Each change of either date recomputes the text, raises that date's own event and
 * starts a shared 500 ms timer. When the timer elapses, OnDatesChanged is raised on the UI
 * dispatcher, so setting start and end together yields one combined notification. Open and close
 * events from the popup part are re-raised as plain events.
 */
using ClientExtensions;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.Controls
{
    /// <summary>
    /// GetTemplateParts looks up each of these names and wires a part only if it exists with the
    /// listed type, so a template may leave any of them out.
    /// </summary>
    [TemplatePart(Name = "PART_StartDatePicker",             Type = typeof(DatePicker))]
    [TemplatePart(Name = "PART_EndDatePicker",               Type = typeof(DatePicker))]

    [TemplatePart(Name = "PART_CurrentMonthButton",          Type = typeof(Button))]
    [TemplatePart(Name = "PART_NextMonthButton",             Type = typeof(Button))]
    [TemplatePart(Name = "PART_PreviousMonthButton",         Type = typeof(Button))]
    [TemplatePart(Name = "PART_PreviousThreeMonthButton",    Type = typeof(Button))]
    [TemplatePart(Name = "PART_PreviousSixMonthButton",      Type = typeof(Button))]
    [TemplatePart(Name = "PART_FromYearStartButton",         Type = typeof(Button))]
    [TemplatePart(Name = "PART_MonthForwardMonthBack",       Type = typeof(Button))]

    [TemplatePart(Name = "PART_ButtonPopup",                 Type = typeof(ButtonPopup))]
    [TemplatePart(Name = "PART_StartDatePicker",             Type = typeof(DatePicker))]
    [TemplatePart(Name = "PART_EndDatePicker",               Type = typeof(DatePicker))]
    public sealed class DateRangePicker : Control, INotifyPropertyChanged
    {
        /// <summary>
        /// References to template parts. Only GetTemplateParts assigns them, and each stays null if
        /// the template lacks that part.
        /// </summary>
        private ButtonPopup            button_popup;
        private Button                 current_month_button;
        private Button                 next_month_button;
        private Button                 previous_month_button;
        private Button                 previous_3_month_button;
        private Button                 previous_6_month_button;
        private Button                 from_year_start_button;
        private Button                 month_forward_month_back;
        private DatePicker             start_date_picker;
        private DatePicker             end_date_picker;
        /// <summary>
        /// Backing fields for SelectedDateName and SelectedDateRangeTooltip. They are written only
        /// by CalculateDateDiapason, through SetField.
        /// </summary>
        private string                 selected_date_name;
        private string                 selected_date_range_tooltip;
        /// <summary>
        /// A System.Timers.Timer with a 500 ms interval, started by both date callbacks. Its
        /// Elapsed event runs on a thread-pool thread rather than the UI thread, which is why the
        /// Elapsed handler goes through the dispatcher.
        /// </summary>
        private Timer                  dates_changed_timer = new Timer(500d);

        #region Dependency properties

        /// <summary>
        /// Text placed into the tooltip. It has no change callback, so a new value shows only when
        /// CalculateDateDiapason next runs.
        /// </summary>
        public static readonly DependencyProperty PreviewTextProperty = DependencyProperty.Register(nameof(PreviewText), typeof(string),   typeof(DateRangePicker), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The default is the first day of the month that was current when the type was
        /// initialized. The static initializer runs once per process, so later instances keep that
        /// month. It binds two-way by default, so a binding writes changes back to its source
        /// without setting Mode.
        /// </summary>
        public static readonly DependencyProperty SelectedDateStartProperty = DependencyProperty.Register(
            nameof(SelectedDateStart),
            typeof(DateTime),
            typeof(DateRangePicker),
            new FrameworkPropertyMetadata(
                new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1),
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                SelectedDateStartPropertyChangedCallback));

        /// <summary>
        /// The default is the last day of the same month at 23:59:59; for example, February 2024
        /// gives 29 Feb 2024 23:59:59, because DaysInMonth accounts for leap years.
        /// </summary>
        public static readonly DependencyProperty SelectedDateEndProperty   = DependencyProperty.Register(nameof(SelectedDateEnd),   typeof(DateTime), typeof(DateRangePicker),
            new FrameworkPropertyMetadata(
                new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month), 23, 59, 59),
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                SelectedDateEndPropertyChangedCallback));

        /// <summary>
        /// Visibility settings for the preset buttons and the pattern area, all defaulting to
        /// Visible. No code in this class reads them.
        /// </summary>
        public static readonly DependencyProperty CurrentMonthButtonVisibilityProperty = DependencyProperty.Register(
            nameof(CurrentMonthButtonVisibility),
            typeof(Visibility),
            typeof(DateRangePicker),
            new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty PreviousMonthButtonVisibilityProperty = DependencyProperty.Register(
            nameof(PreviousMonthButtonVisibility),
            typeof(Visibility),
            typeof(DateRangePicker),
            new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty PreviousThreeMonthButtonVisibilityProperty = DependencyProperty.Register(
            nameof(PreviousThreeMonthButtonVisibility),
            typeof(Visibility),
            typeof(DateRangePicker),
            new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty PreviousSixMonthButtonVisibilityProperty = DependencyProperty.Register(
            nameof(PreviousSixMonthButtonVisibility),
            typeof(Visibility),
            typeof(DateRangePicker),
            new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty FromYearStartButtonVisibilityProperty = DependencyProperty.Register(
            nameof(FromYearStartButtonVisibility),
            typeof(Visibility),
            typeof(DateRangePicker),
            new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty PatternsVisibilityProperty = DependencyProperty.Register(
            nameof(PatternsVisibility),
            typeof(Visibility),
            typeof(DateRangePicker),
            new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// When true, which is the default, the SelectedDateEnd setter moves the end time to
        /// 23:59:59 of the chosen day.
        /// </summary>
        public static readonly DependencyProperty IncludeLastDayProperty = DependencyProperty.Register(
            nameof(IncludeLastDay),
            typeof(bool),
            typeof(DateRangePicker),
            new PropertyMetadata(true));

        public static readonly DependencyProperty MonthBackAndForwardVisibilityProperty = DependencyProperty.Register(
            nameof(MonthBackAndForwardVisibility),
            typeof(Visibility),
            typeof(DateRangePicker),
            new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty NextMonthButtonVisibilityProperty = DependencyProperty.Register(
            nameof(NextMonthButtonVisibility),
            typeof(Visibility),
            typeof(DateRangePicker),
            new PropertyMetadata(Visibility.Visible));

        public bool IncludeLastDay
        {
            get
            {
                return (bool) GetValue(IncludeLastDayProperty);
            }

            set
            {
                SetValue(IncludeLastDayProperty, value);
            }
        }

        public Visibility PatternsVisibility
        {
            get
            {
                return (Visibility) GetValue(PatternsVisibilityProperty);
            }

            set
            {
                SetValue(PatternsVisibilityProperty, value);
            }
        }

        public Visibility FromYearStartButtonVisibility
        {
            get
            {
                return (Visibility) GetValue(FromYearStartButtonVisibilityProperty);
            }

            set
            {
                SetValue(FromYearStartButtonVisibilityProperty, value);
            }
        }

        public Visibility PreviousSixMonthButtonVisibility
        {
            get
            {
                return (Visibility) GetValue(PreviousSixMonthButtonVisibilityProperty);
            }

            set
            {
                SetValue(PreviousSixMonthButtonVisibilityProperty, value);
            }
        }

        public Visibility NextMonthButtonVisibility
        {
            get
            {
                return (Visibility) GetValue(NextMonthButtonVisibilityProperty);
            }

            set
            {
                SetValue(NextMonthButtonVisibilityProperty, value);
            }
        }

        public Visibility PreviousThreeMonthButtonVisibility
        {
            get
            {
                return (Visibility) GetValue(PreviousThreeMonthButtonVisibilityProperty);
            }

            set
            {
                SetValue(PreviousThreeMonthButtonVisibilityProperty, value);
            }
        }

        public Visibility PreviousMonthButtonVisibility
        {
            get
            {
                return (Visibility) GetValue(PreviousMonthButtonVisibilityProperty);
            }

            set
            {
                SetValue(PreviousMonthButtonVisibilityProperty, value);
            }
        }

        public Visibility CurrentMonthButtonVisibility
        {
            get
            {
                return (Visibility) GetValue(CurrentMonthButtonVisibilityProperty);
            }

            set
            {
                SetValue(CurrentMonthButtonVisibilityProperty, value);
            }
        }

        public Visibility MonthBackAndForwardVisibility
        {
            get
            {
                return (Visibility) GetValue(MonthBackAndForwardVisibilityProperty);
            }

            set
            {
                SetValue(MonthBackAndForwardVisibilityProperty, value);
            }
        }

        public DateTime SelectedDateEnd
        {
            get
            {
                return (DateTime) GetValue(SelectedDateEndProperty);
            }

            // For example, assigning 31 Mar 00:00 stores 31 Mar 23:59:59; with IncludeLastDay
            // false the value is stored unchanged. The adjustment lives only in this CLR setter,
            // which every handler in this class goes through. A WPF binding or a direct SetValue
            // call writes the dependency property without it.
            set
            {
                SetValue(SelectedDateEndProperty,
                    IncludeLastDay
                        ? new DateTime(value.Year, value.Month, value.Day, 23, 59, 59)
                        : value);
            }
        }

        public DateTime SelectedDateStart
        {
            get
            {
                return (DateTime) GetValue(SelectedDateStartProperty);
            }

            set
            {
                SetValue(SelectedDateStartProperty, value);
            }
        }

        public string PreviewText
        {
            get
            {
                return (string) GetValue(PreviewTextProperty);
            }

            set
            {
                SetValue(PreviewTextProperty, value);
            }
        }

        #endregion Dependency properties

        /// <summary>
        /// These are plain notifying properties rather than dependency properties. Bindings learn
        /// of changes through the PropertyChanged event that SetField raises.
        /// </summary>
        public string SelectedDateName
        {
            get => selected_date_name;
            private set => SetField(ref selected_date_name, value);
        }

        public string SelectedDateRangeTooltip
        {
            get => selected_date_range_tooltip;
            private set => SetField(ref selected_date_range_tooltip, value);
        }

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the name of the calling property, so a call from a setter
        /// reports that property.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string property_name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
        }

        /// <summary>
        /// Assigns the value and raises PropertyChanged only when the new value differs by Equals,
        /// and returns whether it changed. Assigning the same text again notifies nobody.
        /// </summary>
        private bool SetField<T>(ref T field, T value, [CallerMemberName] string property_name = null)
        {
            if (Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(property_name);
            return true;
        }


        /// <summary>
        /// Вызывается, когда меняются обе даты
        /// </summary>
        public event EventHandler OnDatesChanged;

        /// <summary>
        /// Вызывается, когда меняется дата начала
        /// </summary>
        public event EventHandler OnStartDateChanged;

        /// <summary>
        /// Вызывается, когда меняется дата окончания
        /// </summary>
        public event EventHandler OnEndDateChanged;

        /// <summary>
        /// Raised when the popup part reports opening or closing. They fire only if the template
        /// supplies PART_ButtonPopup.
        /// </summary>
        public event EventHandler OnPopupOpen;

        public event EventHandler OnPopupClose;

        #endregion Events

        #region Event firing methods

        /// <summary>
        /// Обертка для вызова события OnDatesChanged
        /// </summary>
        private void DatesChanged()
        {
            // Reads both dependency properties, which needs the UI thread; that is why the timer
            // handler invokes this through the dispatcher. The event is declared as EventHandler,
            // so a subscriber must cast the args to CommonEventArgs<DateTime, DateTime> to read
            // both dates.
            OnDatesChanged?.Invoke(this, new CommonEventArgs<DateTime, DateTime>(SelectedDateStart, SelectedDateEnd));
        }

        /// <summary>
        /// Обертка для вызова события OnStartDateChanged
        /// </summary>
        private void StartDateChanged()
        {
            // The args carry only the new start date, and subscribers cast them to
            // CommonEventArgs<DateTime> the same way.
            OnStartDateChanged?.Invoke(this, new CommonEventArgs<DateTime>(SelectedDateStart));
        }

        /// <summary>
        /// Обертка для вызова события OnEndDateChanged
        /// </summary>
        private void EndDateChanged()
        {
            // Fired from the end-date callback with the stored end, which already includes any
            // 23:59:59 adjustment made by the setter.
            OnEndDateChanged?.Invoke(this, new CommonEventArgs<DateTime>(SelectedDateEnd));
        }

        private void PopupOpen()
        {
            OnPopupOpen?.Invoke(this, EventArgs.Empty);
        }

        private void PopupClose()
        {
            OnPopupClose?.Invoke(this, EventArgs.Empty);
        }

        #endregion Event firing methods

        #region EventHandlers

        /// <summary>
        /// Forwards the popup part's routed event as a plain EventHandler event with empty args.
        /// </summary>
        private void Button_popup_OnPopupClose(object sender, RoutedEventArgs e)
        {
            PopupClose();
        }

        private void Button_popup_OnPopupOpen(object sender, RoutedEventArgs e)
        {
            PopupOpen();
        }

        /// <summary>
        /// WPF calls this only when the stored value actually changes, so assigning the same start
        /// again raises nothing. OnDatesChanged follows later from the timer, not inside this call,
        /// and any change made while the timer is already running is covered by that same firing.
        /// </summary>
        private static void SelectedDateStartPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DateRangePicker dateRangePicker)
            {
                dateRangePicker.CalculateDateDiapason();
                dateRangePicker.StartDateChanged();
                dateRangePicker.dates_changed_timer.Start();
            }
        }

        /// <summary>
        /// Same sequence as the start callback. A preset button sets start first and end second, so
        /// the name is computed twice, and the first pass pairs the new start with the old end.
        /// </summary>
        private static void SelectedDateEndPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DateRangePicker dateRangePicker)
            {
                dateRangePicker.CalculateDateDiapason();
                dateRangePicker.EndDateChanged();
                dateRangePicker.dates_changed_timer.Start();
            }
        }

        private void End_date_picker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty AddedItems, as when the picker is cleared, yields default(DateTime), which
            // is 1 Jan 0001. Because the assignment goes through the property setter,
            // IncludeLastDay turns that into 1 Jan 0001 23:59:59.
            SelectedDateEnd = (DateTime) (e.AddedItems.Count > 0 && e.AddedItems[0] is DateTime ? e.AddedItems[0] : default(DateTime));
        }

        private void Start_date_picker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same extraction as for the end date. The start setter does no time adjustment, so a
            // cleared picker leaves 1 Jan 0001 00:00.
            SelectedDateStart = (DateTime) (e.AddedItems.Count > 0 && e.AddedItems[0] is DateTime ? e.AddedItems[0] : default(DateTime));
        }

        /// <summary>
        /// For today 15 Aug, the start is 1 Feb (six months back, with the day forced to 1) and the
        /// end is 31 Jul, the last day of the previous month, so the current month is left out.
        /// </summary>
        private void Previous_6_month_button_Click(object sender, RoutedEventArgs e)
        {
            DateTime prev_date = DateTime.Today.AddMonths(-6);
            DateTime day_back = DateTime.Today.AddMonths(-1);

            SelectedDateStart = new DateTime(prev_date.Year, prev_date.Month, 1);
            SelectedDateEnd = new DateTime(day_back.Year, day_back.Month, DateTime.DaysInMonth(day_back.Year, day_back.Month));
        }

        /// <summary>
        /// For today 15 Aug, the range is 1 May to 31 Jul: three whole months ending with the
        /// previous month.
        /// </summary>
        private void Previous_3_month_button_Click(object sender, RoutedEventArgs e)
        {
            DateTime prev_date = DateTime.Today.AddMonths(-3);
            DateTime day_back = DateTime.Today.AddMonths(-1);

            SelectedDateStart = new DateTime(prev_date.Year, prev_date.Month, 1);
            SelectedDateEnd = new DateTime(day_back.Year, day_back.Month, DateTime.DaysInMonth(day_back.Year, day_back.Month));
        }

        /// <summary>
        /// For today 15 Jan, prev_date is 15 Dec of the year before, giving 1 Dec to 31 Dec of that
        /// year.
        /// </summary>
        private void Previous_month_button_Click(object sender, RoutedEventArgs e)
        {
            DateTime prev_date = DateTime.Today.AddMonths(-1);

            SelectedDateStart = new DateTime(prev_date.Year, prev_date.Month, 1);
            SelectedDateEnd = new DateTime(prev_date.Year, prev_date.Month, DateTime.DaysInMonth(prev_date.Year, prev_date.Month));
        }

        /// <summary>
        /// The whole current month, for example 1 Feb to 29 Feb in a leap year. IncludeLastDay then
        /// moves the end to 23:59:59.
        /// </summary>
        private void Current_month_button_Click(object sender, RoutedEventArgs e)
        {
            SelectedDateStart = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            SelectedDateEnd = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month));
        }

        /// <summary>
        /// Runs from 1 January to today, and with IncludeLastDay the end becomes today at 23:59:59.
        /// </summary>
        private void From_year_start_button_Click(object sender, RoutedEventArgs e)
        {
            SelectedDateStart = new DateTime(DateTime.Today.Year, 1, 1);
            SelectedDateEnd = DateTime.Today;
        }

        /// <summary>
        /// Unlike the other presets, neither day is moved to a month boundary: for today 15 Aug the
        /// range is 15 Jul to 15 Sep. AddMonths clamps to the month's length, so on 31 Mar the
        /// start is the last day of February.
        /// </summary>
        private void Month_forward_month_back_Click(object sender, RoutedEventArgs e)
        {
            SelectedDateStart = DateTime.Today.AddMonths(-1);
            SelectedDateEnd = DateTime.Today.AddMonths(1);
        }

        /// <summary>
        /// The whole next month. For today 15 Dec, next_date is 15 Jan, so the year rolls over and
        /// the range is 1 Jan to 31 Jan.
        /// </summary>
        private void Next_month_button_Click(object sender, RoutedEventArgs e)
        {
            DateTime next_date = DateTime.Today.AddMonths(1);

            SelectedDateStart = new DateTime(next_date.Year, next_date.Month, 1);
            SelectedDateEnd = new DateTime(next_date.Year, next_date.Month, DateTime.DaysInMonth(next_date.Year, next_date.Month));
        }

        #endregion EventHandlers

        /// <summary>
        /// Builds SelectedDateName from month names in the current culture and
        /// SelectedDateRangeTooltip from short date strings. nameMonthForward is taken from the
        /// start date and nameMonthBack from the end date.
        /// </summary>
        private void CalculateDateDiapason()
        {
            const string begin_for         = "За ",
                         post_fix_begin    = "С ",
                         middle_for        = " по ",
                         partialInterval = "(частично)";

            string nameMonthBack = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(SelectedDateEnd.Month);
            string nameMonthForward = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(SelectedDateStart.Month);

            string for_text;

            // When both dates have the same Month value, the name is one month prefixed by
            // begin_for. partialInterval is added if the start is not the 1st, or if the end day
            // differs from the day GeneralClass.GetLastDaysOfMonths gives for the end date.
            if (SelectedDateStart.Month == SelectedDateEnd.Month)
                if (SelectedDateEnd.Day != GeneralClass.GetLastDaysOfMonths(SelectedDateEnd).Day || SelectedDateStart.Day != 1)
                    for_text = $"{begin_for}{partialInterval}{nameMonthForward}";
                else
                    for_text = $"{begin_for}{nameMonthForward}";

            else
            {
                // The start half is marked partial whenever the start day is not the 1st. For
                // example, a start of 5 Mar gives post_fix_begin, then partialInterval, then
                // March's name.
                for_text = SelectedDateStart.Day != 1
                               ? $"{post_fix_begin}{partialInterval}{nameMonthForward}"
                               : $"{post_fix_begin}{nameMonthForward}";

                // Appends middle_for and the end month's name to the start half, putting
                // partialInterval before that name when the end day differs from the day
                // GetLastDaysOfMonths gives.
                for_text = SelectedDateEnd.Day != GeneralClass.GetLastDaysOfMonths(SelectedDateEnd).Day
                               ? $"{for_text}{middle_for}{partialInterval}{nameMonthBack}"
                               : $"{for_text}{middle_for}{nameMonthBack}";
            }

            SelectedDateName = for_text;
            // ToShortDateString follows the current culture. A null PreviewText leaves an empty
            // slot in the interpolated text.
            SelectedDateRangeTooltip = $"Показаны {PreviewText} с {SelectedDateStart.ToShortDateString()} по {SelectedDateEnd.ToShortDateString()}";
        }

        /// <summary>
        /// Each part is optional: a missing or differently typed part is skipped, and its field
        /// stays null.
        /// </summary>
        private void GetTemplateParts()
        {
            if (GetTemplateChild("PART_ButtonPopup") is ButtonPopup button)
            {
                button_popup = button;
                button_popup.OnPopupClose += Button_popup_OnPopupClose;
                button_popup.OnPopupOpen += Button_popup_OnPopupOpen;
            }

            if (GetTemplateChild("PART_MonthForwardMonthBack") is Button month_forward_month_back)
            {
                this.month_forward_month_back = month_forward_month_back;
                this.month_forward_month_back.Click += Month_forward_month_back_Click;
            }

            if (GetTemplateChild("PART_FromYearStartButton") is Button from_year_start_button)
            {
                this.from_year_start_button = from_year_start_button;
                this.from_year_start_button.Click += From_year_start_button_Click;
            }

            if (GetTemplateChild("PART_NextMonthButton") is Button next_month_button)
            {
                this.next_month_button = next_month_button;
                this.next_month_button.Click += Next_month_button_Click;
            }

            if (GetTemplateChild("PART_CurrentMonthButton") is Button current_month_button)
            {
                this.current_month_button = current_month_button;
                this.current_month_button.Click += Current_month_button_Click;
            }

            if (GetTemplateChild("PART_PreviousMonthButton") is Button previous_month_button)
            {
                this.previous_month_button = previous_month_button;
                this.previous_month_button.Click += Previous_month_button_Click;
            }

            if (GetTemplateChild("PART_PreviousThreeMonthButton") is Button previous_3_month_button)
            {
                this.previous_3_month_button = previous_3_month_button;
                this.previous_3_month_button.Click += Previous_3_month_button_Click;
            }

            if (GetTemplateChild("PART_PreviousSixMonthButton") is Button previous_6_month_button)
            {
                this.previous_6_month_button = previous_6_month_button;
                this.previous_6_month_button.Click += Previous_6_month_button_Click;
            }

            if (GetTemplateChild("PART_StartDatePicker") is DatePicker start_date_picker)
            {
                this.start_date_picker = start_date_picker;
                this.start_date_picker.SelectedDateChanged += Start_date_picker_SelectedDateChanged;
            }

            if (GetTemplateChild("PART_EndDatePicker") is DatePicker end_date_picker)
            {
                this.end_date_picker = end_date_picker;
                this.end_date_picker.SelectedDateChanged += End_date_picker_SelectedDateChanged;
            }
        }

        /// <summary>
        /// Parts are wired before the base call. CalculateDateDiapason then fills the name and
        /// tooltip once, because the change callbacks never run for the default dates. The Elapsed
        /// handler is attached here, so OnDatesChanged can only be raised after the template has
        /// been applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            GetTemplateParts();

            base.OnApplyTemplate();

            CalculateDateDiapason();

            dates_changed_timer.Elapsed += DatesChangedTimer_Elapsed;
        }

        /// <summary>
        /// Stopping first keeps the auto-resetting timer from firing again, so one batch of changes
        /// gives one OnDatesChanged. Dispatcher.Invoke blocks this pool thread until the UI thread
        /// has run DatesChanged, which reads dependency properties.
        /// </summary>
        private void DatesChangedTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            dates_changed_timer.Stop();
            Application.Current.Dispatcher.Invoke(DatesChanged);
        }
    }
}

/*
 * Draws a horizontally scrolling timeline in a templated control, with a scroll bar and three
 * strips of cells for years, months and days. Positions are counted in days since
 * DateTime.MinValue, so the scroll value times TicksPerDay gives the DateTime at the left edge.
 * Every property change, size change or scroll event restarts a short one-shot timer. When the
 * timer fires, UpdateMethod runs on the UI thread and recomputes each cell's label, width and
 * template from the scroll position, DayWidth and ActualWidth. The three ObservableCollections of
 * ContentControl are built once and handed to the template's ItemsControls in OnApplyTemplate, and
 * later passes reuse and extend them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Timers;
using System.Collections.ObjectModel;
using System.Threading;

namespace ClientUserControls.Controls
{
    [TemplatePart(Name = ScrollTemplateName, Type = typeof(ScrollBar))]
    [TemplatePart(Name = YearsTemplateName, Type = typeof(ItemsControl))]
    [TemplatePart(Name = MonthsTemplateName, Type = typeof(ItemsControl))]
    [TemplatePart(Name = DaysTemplateName, Type = typeof(ItemsControl))]
    public class LinearCalendar : Control
    {
        private const string ScrollTemplateName = "PART_Scroll";
        private const string YearsTemplateName = "PART_Years";
        private const string MonthsTemplateName = "PART_Months";
        private const string DaysTemplateName = "PART_Days";
        private ScrollBar? scroll_control;
        private ItemsControl? years_control;
        private ItemsControl? months_control;
        private ItemsControl? days_control;
        /// <summary>
        /// Ticks in one day; dividing a DateTime's ticks by this gives its position in days, and
        /// multiplying reverses it.
        /// </summary>
        private const double TicksPerDay = 864000000000.0;
        /// <summary>
        /// The largest tick count DateTime accepts; the day loop stops before building a date at or
        /// past it.
        /// </summary>
        private const long MaxTiks = 3155378975999999999;
        /// <summary>
        /// Upper limit for Maximum, so that Maximum * TicksPerDay stays below MaxTiks.
        /// </summary>
        private static readonly double max_scroll = 3652058d;
        /// <summary>
        /// Three-millisecond delay used to merge bursts of Update calls into one redraw.
        /// </summary>
        private readonly System.Timers.Timer update_delay = new System.Timers.Timer(3);
        private readonly SemaphoreSlim update_sem = new SemaphoreSlim(1, 1);
        /// <summary>
        /// True while UpdateMethod runs, so that setting ScrollValue inside it does not schedule
        /// another pass.
        /// </summary>
        private bool updating = false;
        private readonly ObservableCollection<ContentControl> years;
        private readonly ObservableCollection<ContentControl> months;
        private readonly ObservableCollection<ContentControl> days;


        public static readonly DependencyProperty YearCellTemplateProperty = DependencyProperty.Register(
            "YearCellTemplate",
            typeof(DataTemplate),
            typeof(LinearCalendar),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public DataTemplate YearCellTemplate
        {
            get => GetValue(YearCellTemplateProperty) as DataTemplate;
            set => SetValue(YearCellTemplateProperty, value);
        }


        public static readonly DependencyProperty MonthCellTemplateProperty = DependencyProperty.Register(
            "MonthCellTemplate",
            typeof(DataTemplate),
            typeof(LinearCalendar),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public DataTemplate MonthCellTemplate
        {
            get => GetValue(MonthCellTemplateProperty) as DataTemplate;
            set => SetValue(MonthCellTemplateProperty, value);
        }


        public static readonly DependencyProperty DayCellTemplateProperty = DependencyProperty.Register(
            "DayCellTemplate",
            typeof(DataTemplate),
            typeof(LinearCalendar),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public DataTemplate DayCellTemplate
        {
            get => GetValue(DayCellTemplateProperty) as DataTemplate;
            set => SetValue(DayCellTemplateProperty, value);
        }

        public static readonly DependencyProperty WeekendCellTemplateProperty = DependencyProperty.Register(
            "WeekendCellTemplate",
            typeof(DataTemplate),
            typeof(LinearCalendar),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public DataTemplate WeekendCellTemplate
        {
            get => GetValue(WeekendCellTemplateProperty) as DataTemplate;
            set => SetValue(WeekendCellTemplateProperty, value);
        }

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum",
            typeof(double),
            typeof(LinearCalendar),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure,
                (o, e) => ((LinearCalendar)o).MinimumChange((double)e.NewValue)));

        public double Minimum
        {
            // Returns the clamped field rather than the dependency property value, so a negative
            // value set through the property reads back as 0.
            get => minimum;
            set => SetValue(MinimumProperty, value);
        }

        /// <summary>
        /// Until Minimum is set, the field starts at 1 January 2015 in days, even though the
        /// registered default is 0.0.
        /// </summary>
        private double minimum = new DateTime(2015, 1, 1).Ticks / TicksPerDay;

        private void MinimumChange(double value)
        {
            minimum = value < 0 ? 0 : value;
            if (scroll_control != null)
            {
                scroll_control.Minimum = Minimum;
            }
            Update();
        }

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum",
            typeof(double),
            typeof(LinearCalendar),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure,
                (o, e) => ((LinearCalendar)o).MaximumChange((double)e.NewValue)));

        /// <summary>
        /// Until Maximum is set, the range ends at the current time, in days.
        /// </summary>
        private double maximum = DateTime.Now.Ticks / TicksPerDay;

        public double Maximum
        {
            get => maximum;
            set => SetValue(MaximumProperty, value);
        }

        private void MaximumChange(double value)
        {
            // Values above max_scroll are clamped so the scroll bar cannot reach a day DateTime
            // cannot represent.
            maximum = value > max_scroll ? max_scroll : value;
            if (scroll_control != null)
            {
                scroll_control.Maximum = Maximum;
            }
            Update();
        }

        public static readonly DependencyProperty ScrollValueProperty = DependencyProperty.Register(
            "ScrollValue",
            typeof(double),
            typeof(LinearCalendar),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (o, e) => ((LinearCalendar)o).ScrollValueChange((double)e.NewValue)));

        /// <summary>
        /// Starting position is 1 January 2015 in days, the same as the initial minimum.
        /// </summary>
        private double scroll_value = new DateTime(2015, 1, 1).Ticks / TicksPerDay;

        public double ScrollValue
        {
            get => scroll_value;
            set => SetValue(ScrollValueProperty, value);
        }

        private void ScrollValueChange(double value)
        {
            // The field is set first because the ScrollValue getter and UpdateMethod read the
            // field, not the dependency property.
            scroll_value = value;
            if (scroll_control != null)
            {
                scroll_control.Value = scroll_value;
            }

            // UpdateMethod copies the scroll bar value back into ScrollValue; skipping Update
            // during that pass keeps it from scheduling itself again.
            if (!updating)
            {
                Update();
            }
        }


        public static readonly DependencyProperty DayWidthProperty = DependencyProperty.Register(
            "DayWidth",
            typeof(double),
            typeof(LinearCalendar),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsMeasure,
                (o, e) => ((LinearCalendar)o).DayWidthChange((double)e.NewValue)));

        /// <summary>
        /// Pixels per day; the layout switches to one labelled cell per day above 20 and to full
        /// month names above 2.
        /// </summary>
        private double day_width = 3d;

        public double DayWidth
        {
            get => day_width;
            set => SetValue(DayWidthProperty, value);
        }

        private void DayWidthChange(object value)
        {
            day_width = (double)value;
            Update();
        }


        public LinearCalendar()
        {
            // Each collection starts with one cell because UpdateMethod writes index 0 before its
            // loops run, and the loops only add cells beyond that.
            years = new ObservableCollection<ContentControl> { CreateItem(YearCellTemplateProperty.Name) };
            months = new ObservableCollection<ContentControl> { CreateItem(MonthCellTemplateProperty.Name) };
            days = new ObservableCollection<ContentControl> { CreateItem(DayCellTemplateProperty.Name) };

            SizeChanged += (s, e) => Update();

            update_delay.AutoReset = false;
            update_delay.Elapsed += UpdateTimer_Elapsed;
            // This first request returns early inside UpdateMethod, because no scroll bar exists
            // before the template is applied.
            Update();
        }

        private void Update()
        {
            // Turning the timer off and on restarts the countdown, so only the last request in a
            // burst leads to a redraw.
            update_delay.Enabled = false;
            update_delay.Enabled = true;
        }

        private void UpdateTimer_Elapsed(object? sender, ElapsedEventArgs? e)
        {
            try
            {
                // Elapsed runs on a thread-pool thread, and Invoke moves the work to the UI thread
                // that owns the controls.
                Dispatcher.Invoke(UpdateMethod);
            }
            catch
            {
                //app closed
            }
        }

        private void UpdateMethod()
        {
            if (updating || scroll_control == null)
                return;
            update_sem.Wait();
            updating = true;
            // The viewport is measured in days, so the scroll bar thumb covers the number of days
            // that fit in the control's width.
            scroll_control.ViewportSize = ActualWidth / DayWidth;
            ScrollValue = scroll_control.Value;
            // The fractional part of ScrollValue is kept as time of day, which makes the first
            // cell of each strip a partial one.
            DateTime date = new((long)(ScrollValue * TicksPerDay));
            DateTime tmp;
            int index = 0;
            double width = 0.0;
            int next = 0;
            bool is_weekend = IsWeekend(date.DayOfWeek);

            days[0].Content = DayWidth > 20 ? date.ToString("dd") : null;
            SetCellTemplate(days[index], is_weekend ? WeekendCellTemplateProperty.Name : DayCellTemplateProperty.Name);

            // index is the cell being filled and next is the day offset from date; together they
            // let one cell span several days when days are narrow.
            while (width < ActualWidth)
            {
                index++;
                if (date.Ticks + TimeSpan.TicksPerDay * index >= MaxTiks)
                {
                    break;
                }

                if (index >= days.Count)
                {
                    days.Add(CreateItem(DayCellTemplateProperty.Name));
                }
                while (true)
                {
                    next++;
                    if (date.Ticks + TimeSpan.TicksPerDay * next >= MaxTiks)
                    {
                        break;
                    }

                    tmp = new DateTime(date.Ticks + TimeSpan.TicksPerDay * next);
                    // Truncating to midnight makes widths measure to day boundaries. Example:
                    // DayWidth 30 and ScrollValue 100.5 put date at noon, so the first cell is
                    // (101 − 100.5) × 30 = 15 pixels and the next is 1.5 × 30 − 15 = 30.
                    tmp = new(tmp.Year, tmp.Month, tmp.Day);
                    bool cur_weekend = IsWeekend(tmp.DayOfWeek);

                    // Wide days get one cell each; narrow days are merged into runs that end only
                    // when the day changes between weekday and weekend.
                    if (DayWidth > 20 || cur_weekend != is_weekend)
                    {
                        is_weekend = cur_weekend;
                        // The cell ends where tmp begins, and its width is the pixel offset of tmp
                        // minus the width already laid out.
                        days[index - 1].Width = (tmp.Ticks - date.Ticks) / TicksPerDay * DayWidth - width;
                        // The last visible cell is trimmed so the strip never extends past
                        // ActualWidth.
                        days[index - 1].Width = width + days[index - 1].Width > ActualWidth ? ActualWidth - width : days[index - 1].Width;

                        days[index].Content = DayWidth > 20 ? tmp.ToString("dd") : null;
                        SetCellTemplate(days[index], cur_weekend
                            ? WeekendCellTemplateProperty.Name
                            : DayCellTemplateProperty.Name);

                        width += days[index - 1].Width;
                        break;
                    }
                    is_weekend = cur_weekend;
                }
            }

            index = 0;
            width = 0.0;
            // The month strip reuses date, so the first month cell is also partial and labelled
            // with the month the view starts in.
            months[0].Content = date.ToString(day_width > 2 ? "MMMM" : "MM");
            while (width < ActualWidth)
            {
                // Each step writes months[index + 1], so the list must hold one more cell than the
                // current index.
                if (index + 1 >= months.Count)
                {
                    months.Add(CreateItem(MonthCellTemplateProperty.Name));
                }

                int month_v = date.Month + index + 1;
                // This turns a running month count into a calendar year, with multiples of 12 kept
                // as December of the same year. Example: November 2020 at index 0 gives month_v
                // 12, year 2020 + 1 − 1 = 2020; index 1 gives month_v 13, year 2021, month 1.
                int year_v = date.Year + month_v / 12 - (month_v % 12 == 0 ? 1 : 0);
                // DateTime cannot hold a year past 9999, so the strip stops there.
                if (year_v > 9999)
                {
                    break;
                }
                month_v = month_v % 12 == 0 ? 12 : month_v % 12;
                tmp = new DateTime(year_v, month_v, 1);

                // Width runs from the left edge to the first day of the next month, minus the
                // cells already placed.
                months[index].Width = (tmp.Ticks - date.Ticks) / TicksPerDay * DayWidth - width;
                months[index].Width = width + months[index].Width > ActualWidth ? ActualWidth - width : months[index].Width;
                months[index + 1].Content = tmp.ToString(day_width > 2 ? "MMMM" : "MM");
                width += months[index].Width;

                index++;
            }

            index = 0;
            width = 0.0;
            years[0].Content = date.Year.ToString();
            while (width < ActualWidth)
            {
                if (index + 1 >= years.Count)
                {
                    years.Add(CreateItem(YearCellTemplateProperty.Name));
                }

                // Same pattern as the months: each cell ends at 1 January of the following year.
                int year_v = date.Year + index + 1;
                if (year_v > 9999)
                {
                    // The label past year 9999 is still written so the last cell shows a number,
                    // but no DateTime is built for it.
                    years[index + 1].Content = year_v.ToString();
                    break;
                }
                tmp = new DateTime(year_v, 1, 1);

                years[index].Width = (tmp.Ticks - date.Ticks) / TicksPerDay * DayWidth - width;
                years[index].Width = width + years[index].Width > ActualWidth ? ActualWidth - width : years[index].Width;
                years[index + 1].Content = tmp.Year.ToString();
                width += years[index].Width;

                index++;
            }

            // Clearing the flag and releasing the semaphore let the next timer tick run a full
            // pass.
            updating = false;
            update_sem.Release();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The handler is removed from the previous scroll bar before the template parts are
            // looked up again, so a replaced template does not leave a stale subscription.
            if (scroll_control != null)
            {
                scroll_control.Scroll -= Scroll;
            }
            scroll_control = GetTemplateChild(ScrollTemplateName) as ScrollBar;
            years_control = GetTemplateChild(YearsTemplateName) as ItemsControl;
            months_control = GetTemplateChild(MonthsTemplateName) as ItemsControl;
            days_control = GetTemplateChild(DaysTemplateName) as ItemsControl;
            if (scroll_control != null)
            {
                scroll_control.Scroll += Scroll;
                // The scroll bar picks up the range and position that were stored in fields before
                // the template existed.
                scroll_control.Minimum = Minimum;
                scroll_control.Maximum = Maximum;
                scroll_control.Value = ScrollValue;
            }
            if (years_control != null)
            {
                // Handing over the same collections means later passes change cells in place
                // instead of resetting ItemsSource.
                years_control.ItemsSource = years;
            }
            if (months_control != null)
            {
                months_control.ItemsSource = months;
            }
            if (days_control != null)
            {
                days_control.ItemsSource = days;
            }
        }

        private void Scroll(object sender, ScrollEventArgs e) => Update();

        /// <summary>
        /// The cell's ContentTemplate is bound by path to the named template property on this
        /// control, so assigning a new template later updates every existing cell.
        /// </summary>
        private ContentControl CreateItem(string template)
        {
            ContentControl value = new();
            value.SetBinding(ContentControl.ContentTemplateProperty, new Binding()
            {
                Source = this,
                Path = new PropertyPath(template)
            });
            return value;
        }

        /// <summary>
        /// Replaces the binding on an existing cell, which lets a reused day cell switch between
        /// the day and weekend templates.
        /// </summary>
        private void SetCellTemplate(ContentControl item, string template)
        {
            item.SetBinding(ContentControl.ContentTemplateProperty, new Binding()
            {
                Source = this,
                Path = new PropertyPath(template)
            });
        }

        /// <summary>
        /// Saturday and Sunday count as weekend; all other days use the day template.
        /// </summary>
        private static bool IsWeekend(DayOfWeek day) => day == DayOfWeek.Sunday || day == DayOfWeek.Saturday;
    }
}

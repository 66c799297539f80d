/*
 * Button that, once a loading phase ends, counts down a cooldown second by second and shows the
 * remaining time in a template text block. Changing IsLoading from true to false sets
 * IsCooldownRunning, and its change to true starts a one-second DispatcherTimer. Each tick takes a
 * second off cooldown_holder and writes it with FormatTime. At zero it stops the timer, clears
 * IsCooldownRunning and reloads the holder from DefaultCoolDownTime. Without the text block part,
 * the countdown still runs but shows nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace ClientUserControls.Controls.Buttons
{
    [TemplatePart(Name = PART_CooldownBorder, Type = typeof(Border))]
    [TemplatePart(Name = PART_CooldownTimerTextBlock, Type = typeof(TextBlock))]
    public class CountDownButton : Button
    {
        private const string PART_CooldownBorder = "PART_CooldownBorder";
        private const string PART_CooldownTimerTextBlock = "PART_CooldownTimerTextBlock";

        private Border border_template;
        private TextBlock text_block_template;

        /// <summary>
        /// Remaining cooldown time, written by the constructor, the DefaultCoolDownTime callback
        /// and each tick.
        /// </summary>
        public TimeSpan cooldown_holder;
        public readonly DispatcherTimer cooldown_timer;

        public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.Register("IsLoading", typeof(bool), typeof(CountDownButton), new PropertyMetadata(false, new PropertyChangedCallback((o, args) =>
        {
            // Only the true-to-false change of IsLoading starts a cooldown; setting it to true
            // does nothing here.
            if ((bool)args.OldValue && !(bool)args.NewValue)
            {
                CountDownButton count_down_button = (CountDownButton)o;
                count_down_button.IsCooldownRunning = true;
            }
        })));
        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        public static readonly DependencyProperty IsCooldownRunningProperty = DependencyProperty.Register("IsCooldownRunning", typeof(bool), typeof(CountDownButton), new PropertyMetadata(false, new PropertyChangedCallback((o, args) =>
        {
            CountDownButton count_down_button = (CountDownButton)o;
            // Only a change to true acts here; setting false does not stop the timer, which stops
            // itself when time runs out. Setting true while it is already true raises no change,
            // so a running countdown is not restarted.
            if ((bool)args.NewValue)
                count_down_button.cooldown_timer.Start();
        })));
        public bool IsCooldownRunning
        {
            get => (bool)GetValue(IsCooldownRunningProperty);
            set => SetValue(IsCooldownRunningProperty, value);
        }

        public static readonly DependencyProperty BackgroundMouseOverProperty = DependencyProperty.Register("BackgroundMouseOver", typeof(SolidColorBrush), typeof(CountDownButton), new PropertyMetadata(null));
        public SolidColorBrush BackgroundMouseOver
        {
            get => (SolidColorBrush)GetValue(BackgroundMouseOverProperty);
            set => SetValue(BackgroundMouseOverProperty, value);
        }

        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(CountDownButton), new PropertyMetadata(default(CornerRadius)));
        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public static readonly DependencyProperty DefaultCoolDownTimeProperty = DependencyProperty.Register("DefaultCoolDownTime", typeof(TimeSpan), typeof(CountDownButton), new PropertyMetadata(TimeSpan.FromSeconds(10), new PropertyChangedCallback((o, args) =>
        {
            CountDownButton count_down_button = (CountDownButton)o;
            // Changing the default also overwrites the remaining time, even during a running
            // countdown.
            count_down_button.cooldown_holder = count_down_button.DefaultCoolDownTime;
        })));
        public TimeSpan DefaultCoolDownTime
        {
            get => (TimeSpan)GetValue(DefaultCoolDownTimeProperty);
            set => SetValue(DefaultCoolDownTimeProperty, value);
        }

        /// <summary>
        /// TimeSpan custom format in which the colon must be escaped; the default shows e.g. 00:09.
        /// </summary>
        public static readonly DependencyProperty FormatTimeProperty = DependencyProperty.Register("FormatTime", typeof(string), typeof(CountDownButton), new PropertyMetadata(@"mm\:ss"));
        public string FormatTime
        {
            get => (string)GetValue(FormatTimeProperty);
            set => SetValue(FormatTimeProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // GetTemplateChild returns null for a missing part, and the as casts keep that null,
            // which the tick handler checks before writing.
            border_template = GetTemplateChild(CountDownButton.PART_CooldownBorder) as Border;
            text_block_template = GetTemplateChild(CountDownButton.PART_CooldownTimerTextBlock) as TextBlock;
        }

        public CountDownButton()
        {
            // A DispatcherTimer created with no arguments runs on the dispatcher of the creating
            // thread, so its ticks can update the template text block directly.
            cooldown_timer = new DispatcherTimer();
            cooldown_timer.Interval = TimeSpan.FromSeconds(1);
            cooldown_timer.Tick += CooldownTimer_Tick;
            // No local value is set yet, so this reads the 10-second default from the metadata.
            cooldown_holder = DefaultCoolDownTime;
        }

        private void CooldownTimer_Tick(object sender, EventArgs e)
        {
            // With the 10-second default, the first tick shows 00:09 and the tenth reaches zero,
            // then stops the timer and resets the holder for the next cooldown.
            cooldown_holder = cooldown_holder.Add(TimeSpan.FromSeconds(-1));
            if (text_block_template != null)
                text_block_template.Text = cooldown_holder.ToString(FormatTime);
            if (cooldown_holder <= TimeSpan.Zero)
            {
                cooldown_timer.Stop();
                IsCooldownRunning = false;
                cooldown_holder = DefaultCoolDownTime;
            }
        }
    }
}

using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.ProjectType;
using Prism.Mvvm;
using System;
using System.Windows.Media;
using System.Windows;
using ClientExtensions.Types;

namespace ClientUserControls.ViewModels.Analytics.MainEngineersTab
{
	/// <summary>
	/// Представляет из себя вью-модель элемента стадии проекта
	/// </summary>
	public class MainEngineerStageElement : BindableBase
	{
		/// <summary>
		/// Стадия проекта ГИП
		/// </summary>
		public CommonProjectStageByGipInfo Stage
		{
			get => stage;
			set
			{
				stage = value;
				RaisePropertyChanged(nameof(Stage));
			}
		}
		/// <summary>
		/// Конечная дата стадии проекта в строковом формате
		/// </summary>
		public string EndDate
		{
			get => end_date;
			set
			{
				end_date = value;
				RaisePropertyChanged(nameof(EndDate));
			}
		}
		/// <summary>
		/// Отображаемое количество дней до конечной даты
		/// </summary>
		public string DaysLeft
		{
			get => days_left;
			set
			{
				days_left = value;
				RaisePropertyChanged(nameof(DaysLeft));
			}
		}
		/// <summary>
		/// Видимость дней до конечной даты
		/// </summary>
		public Visibility DaysLeftVisibility
		{
			get => days_left_visibility;
			set
			{
				days_left_visibility = value;
				RaisePropertyChanged(nameof(DaysLeftVisibility));
			}
		}
		/// <summary>
		/// Цвет фона для дней до конечной даты
		/// </summary>
		public SolidColorBrush DaysLeftBackground
		{
			get => days_left_background;
			set
			{
				days_left_background = value;
				RaisePropertyChanged(nameof(DaysLeftBackground));
			}
		}
		/// <summary>
		/// Цвет шрифта для дней до конечной даты
		/// </summary>
		public SolidColorBrush DaysLeftForeground
		{
			get => days_left_foreground;
			set
			{
				days_left_foreground = value;
				RaisePropertyChanged(nameof(DaysLeftForeground));
			}
		}
		/// <summary>
		/// Иконка статуса отправки документов
		/// </summary>
		public IconType DocumentationSendIcon
		{
			get => documentation_send_icon;
			set
			{
				documentation_send_icon = value;
				RaisePropertyChanged(nameof(DocumentationSendIcon));
			}
		}
		/// <summary>
		/// Цвет шрифта для статуса отправки документов
		/// </summary>
		public SolidColorBrush DocumentationSendForeground
		{
			get => documentation_send_foreground;
			set
			{
				documentation_send_foreground = value;
				RaisePropertyChanged(nameof(DocumentationSendForeground));
			}
		}
		/// <summary>
		/// Цвет фона для статуса отправки документов
		/// </summary>
		public SolidColorBrush DocumentationSendBackground
		{
			get => documentation_send_background;
			set
			{
				documentation_send_background = value;
				RaisePropertyChanged(nameof(DocumentationSendBackground));
			}
		}
		/// <summary>
		/// Иконка статуса подтверждения стадии проекта
		/// </summary>
		public IconType StageApprovedIcon
		{
			get => stage_approved_icon;
			set
			{
				stage_approved_icon = value;
				RaisePropertyChanged(nameof(StageApprovedIcon));
			}
		}
		/// <summary>
		/// Цвет шрифта для статуса подтверждения стадии проекта
		/// </summary>
		public SolidColorBrush StageApprovedForeground
		{
			get => stage_approved_foreground;
			set
			{
				stage_approved_foreground = value;
				RaisePropertyChanged(nameof(StageApprovedForeground));
			}
		}
		/// <summary>
		/// Цвет фона для статуса подтверждения стадии проекта
		/// </summary>
		public SolidColorBrush StageApprovedBackground
		{
			get => stage_approved_background;
			set
			{
				stage_approved_background = value;
				RaisePropertyChanged(nameof(StageApprovedBackground));
			}
		}
		/// <summary>
		/// Иконка статуса подписания акта выполненных работ
		/// </summary>
		public IconType ActSignedIcon
		{
			get => act_signed_icon;
			set
			{
				act_signed_icon = value;
				RaisePropertyChanged(nameof(ActSignedIcon));
			}
		}
		/// <summary>
		/// Цвет шрифта для статуса подписания акта выполненных работ
		/// </summary>
		public SolidColorBrush ActSignedForeground
		{
			get => act_signed_foreground;
			set
			{
				act_signed_foreground = value;
				RaisePropertyChanged(nameof(ActSignedForeground));
			}
		}
		/// <summary>
		/// Цвет фона для статуса подписания акта выполненных работ
		/// </summary>
		public SolidColorBrush ActSignedBackground
		{
			get => act_signed_background;
			set
			{
				act_signed_background = value;
				RaisePropertyChanged(nameof(ActSignedBackground));
			}
		}
		/// <summary>
		/// Видимость статуса отправки документов
		/// </summary>
		public Visibility DocumentationSendVisibility
		{
			get => documentation_send_visibility;
			set
			{
				documentation_send_visibility = value;
				RaisePropertyChanged(nameof(DocumentationSendVisibility));
			}
		}
		/// <summary>
		/// Видимость статуса подтверждения стадии проекта
		/// </summary>
		public Visibility StageApprovedVisibility
		{
			get => stage_approved_visibility;
			set
			{
				stage_approved_visibility = value;
				RaisePropertyChanged(nameof(StageApprovedVisibility));
			}
		}
		/// <summary>
		/// Видимость статуса подписания акта выполненных работ
		/// </summary>
		public Visibility ActSignedVisibility
		{
			get => act_signed_visibility;
			set
			{
				act_signed_visibility = value;
				RaisePropertyChanged(nameof(ActSignedVisibility));
			}
		}

		/// <summary>
		/// Создаёт экземпляр класса <see cref="MainEngineerStageElement"/>
		/// </summary>
		/// <param name="stage">Oбъект значения класса "CommonProjectStageByGipInfo"</param>
		public MainEngineerStageElement(CommonProjectStageByGipInfo stage)
		{
			// Stage is assigned first because every later step reads it; a null stage throws here,
			// since Stage.DocumentationSent is read unguarded on the next line.
			Stage = stage;
			// Each of the three marks follows one pattern: true gives a check icon, white on
			// green, and false gives a cross icon, red on white.
			DocumentationSendIcon = Stage.DocumentationSent ? IconType.fa_check : IconType.fa_times;
			DocumentationSendForeground = Stage.DocumentationSent ? Brushes.White : Brushes.Red;
			DocumentationSendBackground = Stage.DocumentationSent ? Brushes.Green : Brushes.White;
			StageApprovedIcon = Stage.Confirm ? IconType.fa_check : IconType.fa_times;
			StageApprovedForeground = Stage.Confirm ? Brushes.White : Brushes.Red;
			StageApprovedBackground = Stage.Confirm ? Brushes.Green : Brushes.White;
			ActSignedIcon = Stage.ActsSigned ? IconType.fa_check : IconType.fa_times;
			ActSignedForeground = Stage.ActsSigned ? Brushes.White : Brushes.Red;
			ActSignedBackground = Stage.ActsSigned ? Brushes.Green : Brushes.White;
			// With no end date, DaysLeft, EndDate and the day brushes stay null and
			// DaysLeftVisibility keeps its default Visible, so all three status marks become
			// visible below.
			if(stage.EndDate is DateTime end_date)
			{
				// The cast truncates toward zero and both dates are taken at midnight, so an end
				// date three days ahead gives 3 and one two days past gives -2.
				int days_left = (Int32)(end_date - DateTime.Today).TotalDays;
				// The count is shown as, for example, "(5д)", and negative counts are kept, as in
				// "(-2д)".
				DaysLeft = "(" + days_left + "д)";
				// This visibility only counts where the count is 2 through 8; above 8 the next
				// branch collapses it whatever the documentation status is.
				DaysLeftVisibility = Stage.DocumentationSent ? Visibility.Collapsed : Visibility.Visible;
				// Example: 9 days or more hides the countdown, 3 to 8 days shows it black on
				// yellow, and 2 days or fewer, overdue included, shows it white on red.
				if(days_left > 8)
				{
					DaysLeftVisibility = Visibility.Collapsed;
				}
				else if (days_left <= 8 && days_left > 2)
				{
					DaysLeftBackground = Brushes.Yellow;
					DaysLeftForeground = Brushes.Black;
				}
				else if (days_left <= 2)
				{
					DaysLeftBackground = Brushes.Red;
					DaysLeftForeground = Brushes.White;
				}
				EndDate = end_date.ToShortDateString();
			}
			// A collapsed countdown covers two cases, far from the deadline or documentation
			// already sent, and then each mark is shown only once the step before it is complete.
			if(DaysLeftVisibility == Visibility.Collapsed)
			{
				// Hidden rather than Collapsed keeps the mark's space in the layout, so the marks
				// do not shift sideways.
				DocumentationSendVisibility = Visibility.Hidden;
				StageApprovedVisibility = Stage.DocumentationSent ? Visibility.Visible : Visibility.Hidden;
				ActSignedVisibility = Stage.Confirm ? Visibility.Visible : Visibility.Hidden;
			}
			else
			{
				// While the countdown is visible, all three marks are shown, so the unfinished
				// ones appear as red crosses.
				DocumentationSendVisibility = Visibility.Visible;
				StageApprovedVisibility = Visibility.Visible;
				ActSignedVisibility = Visibility.Visible;
			}
			// These overrides run last so that a completed step always shows its mark, whatever
			// the countdown branch set.
			if (Stage.DocumentationSent)
			{
				DocumentationSendVisibility = Visibility.Visible;
			}
			if (Stage.Confirm)
			{
				StageApprovedVisibility = Visibility.Visible;
			}
			if (Stage.ActsSigned)
			{
				ActSignedVisibility = Visibility.Visible;
			}
		}
		/// <summary>
		/// Стадия проекта
		/// </summary>
		private CommonProjectStageByGipInfo stage;
		/// <summary>
		/// Конечная дата в строковом представлении
		/// </summary>
		private string end_date;
		/// <summary>
		/// Количество дней до конечной даты
		/// </summary>
		private string days_left;
		/// <summary>
		/// Видимость дней до конечной даты
		/// </summary>
		private Visibility days_left_visibility;
		/// <summary>
		/// Цвет фона для дней до конечной даты
		/// </summary>
		private SolidColorBrush days_left_background;
		/// <summary>
		/// Цвет шрифта для дней до конечной даты
		/// </summary>
		private SolidColorBrush days_left_foreground;
		/// <summary>
		/// Иконка статуса отправки документов
		/// </summary>
		private IconType documentation_send_icon;
		/// <summary>
		/// Цвет фона для статуса подписания актов
		/// </summary>
		private SolidColorBrush act_signed_background;
		/// <summary>
		/// Цвет шрифта для статуса подписания актов
		/// </summary>
		private SolidColorBrush act_signed_foreground;
		/// <summary>
		/// Иконка статуса подписания актов
		/// </summary>
		private IconType act_signed_icon;
		/// <summary>
		/// Цвет фона для статуса подтверждения проекта
		/// </summary>
		private SolidColorBrush stage_approved_background;
		/// <summary>
		/// Цвет шрифта для статуса подтверждения проекта
		/// </summary>
		private SolidColorBrush stage_approved_foreground;
		/// <summary>
		/// Иконка статуса подтверждения проекта
		/// </summary>
		private IconType stage_approved_icon;
		/// <summary>
		/// Цвет фона для статуса отправки документов
		/// </summary>
		private SolidColorBrush documentation_send_background;
		/// <summary>
		/// Цвет шрифта для статуса отправки документов
		/// </summary>
		private SolidColorBrush documentation_send_foreground;
		/// <summary>
		/// Видимость статуса подписания акта
		/// </summary>
		private Visibility act_signed_visibility;
		/// <summary>
		/// Видимость статуса подтверждения проекта
		/// </summary>
		private Visibility stage_approved_visibility;
		/// <summary>
		/// Видимость статуса отправки документации
		/// </summary>
		private Visibility documentation_send_visibility;
	}
}

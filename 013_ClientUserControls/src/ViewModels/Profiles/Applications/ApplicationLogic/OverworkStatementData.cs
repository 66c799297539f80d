/*
 * Models one overwork entry: a day plus start and end times typed as text. Each text setter parses
 * its input, moves the parsed time onto the chosen day and revalidates. The resulting From/To
 * values drive the total hours and its display string. Every change to Date, From or To first
 * sends the old and new (date, from, to) snapshot to the statements settings logic as a draft, and
 * Dispose removes the current one. This is why each constructor sets the settings logic before any
 * setter runs, and sets the date before the times.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts.Settings;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.Attributes;
using ClientLogic;
using Extensions.CommonTypes;
using static Extensions.LocalSettingsModels.StatementsSettingsV2;
using System.Collections.Generic;
 
namespace ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic
{
 
	public sealed class OverworkStatementData : BindableValidableBase, IDisposable
	{
		 
		private IStatementsSettingsLogic statements_settings_logic;

		 
		private string date_validable_string;

		 
		[StringDateTimeValidation(ErrorMessage = "Неправильный формат даты")]
		[StringDateStrictThanMonths(Months = 3, MothsRuleRestriction = DateStrictThanMonthsAttribute.MothsRule.LessThanOrEqualMonths, ErrorMessage = "Дата переработки не может быть раньше трех месячной даты")]
		 
		public string DateValidableString
		{
			get => date_validable_string;
			set
			{
				if (date_validable_string == value)
					return;

				date_validable_string = value;

				ValidateAsync(DateValidableString, nameof(DateValidableString));

				RaisePropertyChanged(nameof(DateValidableString));

				// After a new day parses, From and To are assigned to themselves. This reruns
				// their setters, which move the stored times onto the new day and revalidate them.
				// They are skipped while still null, as during construction.
				if (DateTime.TryParse(value, out DateTime res_date))
				{
					Date = res_date;

					if (FromValidableString != null)
						FromValidableString = FromValidableString;

					if (ToValidableString != null)
						ToValidableString = ToValidableString;

				}
			}
		}

		 
		private DateTime date;
		public DateTime Date
		{
			get => date;
			set
			{
				if (date == value)
					return;

				// The old snapshot is built before the field changes, so the draft store sees both
				// the previous and the new date.
				SaveOverworkDraft(
					new OverworkDraft(date, From, To),
					new OverworkDraft(value, From, To));

				date = value;

			}
		}

		 
		private string from_validable_string;

		 
		[Required(ErrorMessage = "Заполните время")]
		[RegularExpression(@"^(?:(?:0?[0-9]|1[0-9]|2[0-3]):[0-5][0-9])$", ErrorMessage = "Не удается распознать время, введите правильный формат.")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0074:Use compound assignment", Justification = "<Ожидание>")]
		 
		public string FromValidableString
		{
			get => from_validable_string;
			set
			{
				from_validable_string = value;

				// Empty input resets From to midnight of Date. TryParse then fails on it, so From
				// stays at midnight.
				if (string.IsNullOrWhiteSpace(value))
				{
					From = DateTimeHelpers.ChangeTime(Date, 0, 0, 0, 0);
				}

				if (DateTime.TryParse(value, out DateTime res_date))
				{
					// Parsing bare "09:30" gives today's date. For example, with Date 05.03 it is
					// moved to 05.03 09:30.
					if (res_date.Date != Date.Date)
					{
						res_date = DateTimeHelpers.ChangeDateTime(res_date, Date.Year, Date.Month, Date.Day, res_date.Hour, res_date.Minute, res_date.Second, res_date.Millisecond);
					}
					From = res_date;
				}

				// To is revalidated too, because its comparison rule depends on From.
				Validate(FromValidableString, nameof(FromValidableString));
				Validate(ToValidableString, nameof(ToValidableString));

				RaisePropertyChanged(nameof(FromValidableString));
			}
		}

		 
		private DateTime from;
		public DateTime From
		{
			get => from;
			set
			{
				SaveOverworkDraft(
					new OverworkDraft(Date, from, To),
					new OverworkDraft(Date, value, To));

				from = value;
				SetSumOfHours();
			}
		}

		 
		private string to_validable_string;

		 
		[Required(ErrorMessage = "Заполните время")]
		[RegularExpression(@"^(?:(?:0?[0-9]|1[0-9]|2[0-3]):[0-5][0-9]|24:00)$", ErrorMessage = "Не удается распознать время, введите правильный формат.")]
		[TwoPropsDateTimeComparison(FirstPropertyName = nameof(From), OtherPropertyName = nameof(To), Mode = DateComparisonExAttribute.ComparisonMode.LessThanOrEqual, ErrorMessage = "Время завершения переработки не может быть раньше времени начала переработки.\n" +
		"Переработки, заканчивающиеся в 00:00 записываются как 24:00")]
		 
		public string ToValidableString
		{
			get => to_validable_string;
			set
			{
				to_validable_string = value;

				// DateTime.TryParse rejects "24:00", so it is handled here as midnight of the next
				// day. With Date 05.03, To becomes 06.03 00:00 and the method returns early.
				if (value == "24:00")
				{
					DateTime new_time = DateTimeHelpers.ChangeTime(Date.AddDays(1), 0, 0, 0, 0);
					To = new_time;
					RaisePropertyChanged(nameof(ToValidableString));
					Validate(ToValidableString, nameof(ToValidableString));
					return;
				}

				if (string.IsNullOrWhiteSpace(value))
				{
					To = DateTimeHelpers.ChangeTime(Date, 0, 0, 0, 0);
				}

				DateTime new_to;
				DateTime time;
				// This branch covers a To left on another day, for example by an earlier "24:00".
				// The parsed time is pulled back onto Date.
				if (value != "24:00"
					&& To.Date != Date.Date
					&& DateTime.TryParse(value, out time))
				{
					new_to = ChangeToDate(time);
					To = new_to; 
				}
				else
				{
					if (DateTime.TryParse(value, out new_to))
					{
						if (new_to.Date != Date.Date)
						{
							new_to = ChangeToDate(new_to);
						}
						To = new_to;
					}
				}

				Validate(ToValidableString, nameof(ToValidableString));

				RaisePropertyChanged(nameof(ToValidableString));

			}
		}

		 
		private DateTime to;
		public DateTime To
		{
			get => to;
			set
			{
				SaveOverworkDraft(
					new OverworkDraft(Date, from, to),
					new OverworkDraft(Date, From, value));

				to = value;
				SetSumOfHours();
			}
		}

		 
		private TimeSpan sum_of_hours;

		 
		public TimeSpan SumOfHours
		{
			get => sum_of_hours;
			private set
			{
				if (sum_of_hours == value)
					return;

				sum_of_hours = value;
				RaisePropertyChanged(nameof(SumOfHours));

			}
		}

		 
		private string sum_of_hours_string;

		 
		public string SumOfHoursString
		{
			get => sum_of_hours_string;
			private set
			{
				if (sum_of_hours_string == value)
					return;

				sum_of_hours_string = value;
				RaisePropertyChanged(nameof(SumOfHoursString));

			}
		}


		 
		/// <summary>
		/// A negative total, such as an end earlier than the start, counts as an error even when
		/// every attribute rule passes.
		/// </summary>
		public bool HasError =>
			SumOfHours < TimeSpan.Zero
			|| HasErrors;

		 
		public OverworkStatementData(DateTime date, DateTime from, DateTime to)
		{
			statements_settings_logic = LANROTOSettings.Instance.StatementsSettingsLogic;

			// The date is set first so the From/To setters below place their times on that day.
			DateValidableString = date.ToString("dd.MM.yy");
			FromValidableString = from.ToString("HH:mm");
			// An end on a later day is written as the 24-hour form, so it is read back as next-day
			// midnight.
			ToValidableString = Get24HoursToFormatting(from, to);
		}

		 
		public OverworkStatementData()
		{
			statements_settings_logic = LANROTOSettings.Instance.StatementsSettingsLogic;

			DateTime current = DateTime.Now;

			DateValidableString = current.ToString("dd.MM.yy");
			// Both times start at 00:00, so a new entry begins with a zero total.
			FromValidableString = DateTimeHelpers.ChangeTime(current, 0, 0, 0, 0).ToString("HH:mm");
			ToValidableString = DateTimeHelpers.ChangeTime(current, 0, 0, 0, 0).ToString("HH:mm");
		}

		 
		public OverworkStatementData(string date, string from, string to)
		{
			statements_settings_logic = LANROTOSettings.Instance.StatementsSettingsLogic;

			DateValidableString = date;
			FromValidableString = from;

			// An end of "0:00" or "00:00" is treated as the midnight that closes the day, not the
			// start of it.
			if (to == "0:00" || to == "00:00")
			{
				to = "24:00";
			}

			ToValidableString = to;
		}

		#region ADDITIONAL
		 
		/// <summary>
		/// Called after each From or To change. It updates the total and its string together, and
		/// each raises a change notification only when its value differs.
		/// </summary>
		private void SetSumOfHours()
		{
			TimeSpan sum_of_hours = GetSumOfOverworkHours(From, To);
			SumOfHours = sum_of_hours;

			SumOfHoursString = GetOverworkTimeString(sum_of_hours);
		}

		 
		private DateTime ChangeToDate(DateTime date_time) =>
			DateTimeHelpers.ChangeDateTime(date_time, Date.Year, Date.Month, Date.Day, date_time.Hour, date_time.Minute, date_time.Second, date_time.Millisecond);

		 
		private void SaveOverworkDraft(OverworkDraft old_value, OverworkDraft new_value)
		{
			statements_settings_logic.SaveOrChangeOverworkToDraft(
				old_value: old_value,
				new_value: new_value);
		}

		 
		public static TimeSpan GetSumOfOverworkHours(DateTime from, DateTime to)
		{
			TimeSpan span = new TimeSpan();


			// Only a next-day midnight end uses the full difference. For example, 05.03 22:00 to
			// 06.03 00:00 gives 2h.
			if (to.TimeOfDay == TimeSpan.Zero)
			{
				span = to.Subtract(from);
				return span;
			}

			// Otherwise only the times of day are compared. For example, 18:00 to 09:00 gives -9h,
			// which HasError then reports.
			span = to.TimeOfDay.Subtract(from.TimeOfDay);
			return span;
		}

		 
		public string GetOverworkTimeString(TimeSpan sum_of_time) => TimeSpanHelpers.Get24HoursFormatting(sum_of_time);

		 
		public static DateRange GetOverworkDateRange(OverworkStatementData statement_data)
		{
			// A zero total yields null rather than an empty range.
			if (statement_data.SumOfHours == TimeSpan.Zero)
			{
				return null;
			}

			DateRange date_range = new DateRange(statement_data.From, statement_data.To);
			return date_range;
		}

		 
		public static string Get24HoursToFormatting(OverworkStatementData statement_data)
		{
			// Here To's date is compared with From's full date and time. A next-day-midnight To
			// therefore produces the one-day formatting.
			if (statement_data.To.Date > statement_data.From)
			{
				return TimeSpanHelpers.Get24HoursFormatting(TimeSpan.FromDays(1));
			}

			return statement_data.To.ToString("HH:mm");
		}

		 
		public static string Get24HoursToFormatting(DateTime from, DateTime to)
		{

			if (to.Date > from.Date)
			{
				return TimeSpanHelpers.Get24HoursFormatting(TimeSpan.FromDays(1));
			}

			return to.ToString("HH:mm");
		}

		 
		/// <summary>
		/// Entries are equal when their private date, from and to fields match, whatever text
		/// produced them.
		/// </summary>
		public static IEqualityComparer<OverworkStatementData> OverworkComparer { get; } = new DateFromToEqualityComparer();

		 
		private sealed class DateFromToEqualityComparer : IEqualityComparer<OverworkStatementData>
		{
			public bool Equals(OverworkStatementData x, OverworkStatementData y)
			{
				if (ReferenceEquals(x, y)) return true;
				if (ReferenceEquals(x, null)) return false;
				if (ReferenceEquals(y, null)) return false;
				if (x.GetType() != y.GetType()) return false;
				return x.date.Equals(y.date) && x.from.Equals(y.from) && x.to.Equals(y.to);
			}

			public int GetHashCode(OverworkStatementData obj)
			{
				// The multiplier mixes the three hashes, and unchecked lets the multiplication
				// wrap silently instead of throwing on overflow.
				unchecked
				{
					int hashCode = obj.date.GetHashCode();
					hashCode = (hashCode * 397) ^ obj.from.GetHashCode();
					hashCode = (hashCode * 397) ^ obj.to.GetHashCode();
					return hashCode;
				}
			}
		}

		#endregion

		/// <summary>
		/// The draft is identified by the current Date, From and To, so it must run before those
		/// values are changed.
		/// </summary>
		public void Dispose()
		{
			statements_settings_logic.RemoveOverworkDraft(new OverworkDraft(Date, From, To));
			statements_settings_logic = null;
		}

		public override string ToString()
		{
			return $"date: {Date} from: {From} To: {To}";
		}
	}
}

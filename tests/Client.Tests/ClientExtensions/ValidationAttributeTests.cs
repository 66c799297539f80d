using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.Attributes;
using ClientExtensions.Helpers.Attributes.Statements;
using ClientExtensions.Types;
using Extensions.Enums.BackEnd;
using Xunit;

namespace Client.Tests.ClientExtensions
{
    public class ValidationAttributeTests
    {
        private class Statement
        {
            [DateComparison(nameof(End), ComparisonType.LessOrEqual, true)]
            public DateTime Start { get; set; }

            [DateComparison(nameof(Start), ComparisonType.MoreThan, false)]
            [MentorshipDateRestriction(nameof(Start))]
            public DateTime End { get; set; }

            public StatementType Type { get; set; }

            [RequireUnrecordedWorkComment(nameof(Type))]
            public string Notation { get; set; }

            [NumberRange(1024, 51200)]
            public string CacheSize { get; set; }

            [RequiredEnum]
            public StatementType Category { get; set; }

            public DateTime From { get; set; }
            public DateTime To { get; set; }

            [TwoPropsDateTimeComparison(FirstPropertyName = nameof(From), OtherPropertyName = nameof(To), Mode = DateComparisonExAttribute.ComparisonMode.LessThanOrEqual)]
            [StringDateStrictThanMonths(Months = 3, MothsRuleRestriction = DateStrictThanMonthsAttribute.MothsRule.LessThanOrEqualMonths)]
            public string DateText { get; set; }
        }

        /// <summary>
        /// Validates one property value against the whole object, so attributes that name another
        /// property read it from statement.
        /// </summary>
        private static bool Valid(Statement statement, string property, object value)
            => Validator.TryValidateProperty(value, new ValidationContext(statement) { MemberName = property }, new List<ValidationResult>());

        [Fact]
        public void Date_comparison_uses_the_other_property_and_the_date_only_flag()
        {
            // Start is 18:00 and End is 9:00 on the same day, so they differ only in the time.
            var s = new Statement { Start = new DateTime(2024, 5, 10, 18, 0, 0), End = new DateTime(2024, 5, 10, 9, 0, 0) };
            // Same day counts as equal when only dates are compared.
            Assert.True(Valid(s, nameof(s.Start), s.Start));
            Assert.False(Valid(s, nameof(s.Start), s.Start.AddDays(1)));
            // Strict and with time: the end must come after the start.
            Assert.False(Valid(s, nameof(s.End), s.End));
            Assert.True(Valid(s, nameof(s.End), new DateTime(2024, 5, 31, 9, 0, 0)));
        }

        [Fact]
        public void Mentorship_end_is_from_month_end_to_100_days_after_start()
        {
            var s = new Statement { Start = new DateTime(2024, 2, 10) };
            // 2024 is a leap year. With Start on 10 February the month ends on the 29th, so the
            // 28th fails and the 29th passes.
            Assert.False(Valid(s, nameof(s.End), new DateTime(2024, 2, 28, 12, 0, 0)));
            Assert.True(Valid(s, nameof(s.End), new DateTime(2024, 2, 29, 12, 0, 0)));
            Assert.False(Valid(s, nameof(s.End), s.Start.AddDays(101)));
        }

        [Fact]
        public void Comment_is_required_only_for_unrecorded_work()
        {
            var s = new Statement { Type = StatementType.Vacation };
            Assert.True(Valid(s, nameof(s.Notation), ""));
            s.Type = StatementType.UnrecordedWork;
            // A comment of only whitespace counts as missing.
            Assert.False(Valid(s, nameof(s.Notation), "  "));
            Assert.True(Valid(s, nameof(s.Notation), "отчёт"));
        }

        [Fact]
        public void Number_range_enum_and_text_rules()
        {
            var s = new Statement();
            Assert.True(Valid(s, nameof(s.CacheSize), "1024"));
            // 1024 is inside the range and 51201 is outside it. Text that is not a plain number
            // fails.
            Assert.False(Valid(s, nameof(s.CacheSize), "51201"));
            Assert.False(Valid(s, nameof(s.CacheSize), "10 ГБ"));
            // StatementType.None counts as no value.
            Assert.False(Valid(s, nameof(s.Category), StatementType.None));
            Assert.True(Valid(s, nameof(s.Category), StatementType.Mentorship));
            Assert.False(new NoRussianCharactersAttribute().IsValid("mail@почта.рф"));
            Assert.True(new NoRussianCharactersAttribute().IsValid("mail@example.com"));
            Assert.False(new ExcludeCharAttribute(@"*|\/:""<>?").IsValid("Моск/ва"));
        }

        [Fact]
        public void Two_properties_and_months_limit_are_checked_on_the_text_property()
        {
            // From and To fall on the same day, two hours apart, so the two-property rule passes
            // until To moves before From.
            var s = new Statement { From = new DateTime(2024, 1, 1, 20, 0, 0), To = new DateTime(2024, 1, 1, 22, 0, 0) };
            Assert.True(Valid(s, nameof(s.DateText), DateTime.Today.ToShortDateString()));
            Assert.False(Valid(s, nameof(s.DateText), DateTime.Today.AddMonths(-4).ToShortDateString()));
            s.To = s.From.AddMinutes(-1);
            Assert.False(Valid(s, nameof(s.DateText), DateTime.Today.ToShortDateString()));
        }

        [Fact]
        public void Ticks_zero_means_now()
        {
            // Ticks 0 compares against DateTime.Now instead of a fixed date.
            Assert.True(new DateComparisonTicksAttribute(0, ComparisonType.LessThan).IsValid(DateTime.Now.AddMinutes(-1)));
            Assert.False(new DateComparisonTicksAttribute(0, ComparisonType.LessThan).IsValid(DateTime.Now.AddDays(1)));
            Assert.False(new DateComparisonTicksAttribute(new DateTime(1901, 1, 1).Ticks, ComparisonType.GreaterThan).IsValid(new DateTime(1900, 12, 31)));
        }
    }
}

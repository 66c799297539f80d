/*
 * Turns each CommonStatement into a view object for its statement type, setting a list colour and
 * display start/end strings, and renders the statement as either an iTextSharp PDF paragraph or an
 * HTML page. GetApplication picks one private sealed subclass of ApplicationBase per
 * StatementType, and GetApplications maps a whole array through it. Every subclass overrides
 * FormatStatementText to build the PDF body; Mentorship, WorkAfterHours and Bill25 also override
 * GetHtmlStatementAsync. Most bodies share one pattern: a bold request heading, two line breaks,
 * an underlined duration from the inherited CalculateTotalSelectedTimeAsync, then the period.
 * Project names, users and reasons are fetched through CoreLogicFactory.Instance while rendering,
 * with CancellationToken.None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using ClientExtensions;
using ClientUserControls.Helpers.Applications;
using ClientUserControls.ViewModels.Dialog.Applications;
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic.Additional;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic;

/// <summary>
/// Static factory plus the per-type subclasses; the subclasses are private, so callers only ever
/// see them as ApplicationBase.
/// </summary>
internal static class ApplicationsClientLogic
{
    /// <summary>
    /// Maps the statement's StatementType to its subclass and passes the same statement to its
    /// constructor, which fills the colour and display fields at once. StatementType.None and any
    /// value without a case throw ArgumentOutOfRangeException, so a new enum member needs its own
    /// case and subclass here before such statements can be shown.
    /// </summary>
    internal static ApplicationBase GetApplication(CommonStatement common_statement)
    {
        switch (common_statement.StatementType)
        {
            case StatementType.BusinessTrip:
                return new BusinessTripApplication(common_statement);
            case StatementType.DayOff:
                return new DayOffApplication(common_statement);
            case StatementType.Vacation:
                return new VacationApplication(common_statement);
            case StatementType.SickLeave:
                return new SickLeave(common_statement);
            case StatementType.UnrecordedWork:
                return new UnrecordedWorkApplication(common_statement);
            case StatementType.Mentorship:
                return new MentorshipApplication(common_statement);
            case StatementType.WorkAfterHours:
                return new WorkAfterHoursApplication(common_statement);
            case StatementType.Bill25:
                return new Bill25Application(common_statement);
            // None is rejected separately from the default branch; its exception carries no
            // parameter name or message.
            case StatementType.None:
                throw new ArgumentOutOfRangeException();
            // Any enum value not handled above ends up here, and the message includes the
            // offending type.
            default:
                throw new ArgumentOutOfRangeException(nameof(common_statement),
                    $"Неподдерживаемый тип заявления {common_statement.StatementType}");
        }
    }

    /// <summary>
    /// Select is deferred, so nothing is built until the result is enumerated; each enumeration
    /// creates fresh objects, and an unsupported type only throws at that point, not at this call.
    /// </summary>
    internal static IEnumerable<ApplicationBase> GetApplications(CommonStatement[] common_statements)
    {
        return common_statements.Select(GetApplication);
    }

    /// <summary>
    /// Vacation statement: the dates carry no time of day, both in the list and in the PDF.
    /// </summary>
    private sealed class VacationApplication : ApplicationBase
    {
        /// <summary>
        /// Format "d" is the current culture's short date, so the list shows the date only; the
        /// time part of StartPeriod and EndPeriod is dropped.
        /// </summary>
        public VacationApplication(CommonStatement common_statement) : base(common_statement)
        {
            TypeColor = new SolidColorBrush(Colors.Gold);
            DisplayDateTimeStart = common_statement.StartPeriod.ToString("d");
            DisplayDateTimeEnd = common_statement.EndPeriod.ToString("d");
        }

        /// <summary>
        /// Builds the PDF body, indented 40 points and left aligned: a bold heading, a blank line,
        /// the underlined duration, then the period as short dates, each followed by the literal
        /// ".г".
        /// </summary>
        protected override async Task<Paragraph> FormatStatementText()
        {
            var paragraph_body = new Paragraph
            {
                Alignment = Element.ALIGN_LEFT,
                IndentationLeft = 40
            };
            // The heading ends with several spaces, and two Newline chunks follow, which leaves a
            // blank line before the duration text.
            paragraph_body.Add(PdfHelper.GetChunk("Прошу предоставить мне отпуск     ",
                new Font(PdfHelper.base_font, 14, Font.BOLD)));
            paragraph_body.Add(Chunk.Newline);
            paragraph_body.Add(Chunk.Newline);
            paragraph_body.Add(PdfHelper.GetChunk("продолжительностью "));
            paragraph_body.Add(PdfHelper.GetChunk(PdfHelper.SetWhiteSpaces(3) +
                                                  await CalculateTotalSelectedTimeAsync(Statement.StartPeriod,
                                                      Statement.EndPeriod, Statement.StatementType, true) +
                                                  PdfHelper.SetWhiteSpaces(3),
                new Font(PdfHelper.base_font, 14, Font.BOLD)).SetUnderline(1, -2));
            // The period is assembled from separate chunks, so their order is the printed order:
            // separator, start date, suffix, "по", end date, suffix.
            paragraph_body.Add(PdfHelper.GetChunk(", c "));
            paragraph_body.Add(PdfHelper.GetChunk(Statement.StartPeriod.ToShortDateString() ?? ""));
            paragraph_body.Add(PdfHelper.GetChunk(".г "));
            paragraph_body.Add(PdfHelper.GetChunk("по "));
            paragraph_body.Add(PdfHelper.GetChunk(Statement.EndPeriod.ToShortDateString() ?? ""));
            paragraph_body.Add(PdfHelper.GetChunk(".г "));
            paragraph_body.Add(Chunk.Newline);
            return paragraph_body;
        }
    }

    /// <summary>
    /// Day-off statement: unlike vacation, both the list and the PDF include the time of day.
    /// </summary>
    private sealed class DayOffApplication : ApplicationBase
    {
        public DayOffApplication(CommonStatement common_statement) : base(common_statement)
        {
            TypeColor = new SolidColorBrush(Colors.Fuchsia);
            // Format "g" is the culture's short date plus short time, so partial-day leave shows
            // its hours.
            DisplayDateTimeStart = common_statement.StartPeriod.ToString("g");
            DisplayDateTimeEnd = common_statement.EndPeriod.ToString("g");
        }

        /// <summary>
        /// Same layout as the vacation body, but the period uses the fixed pattern dd.MM.yyyy, a
        /// literal letter, then HH:mm in 24-hour time, so the output does not follow the culture.
        /// </summary>
        protected override async Task<Paragraph> FormatStatementText()
        {
            var paragraph_body = new Paragraph
            {
                Alignment = Element.ALIGN_LEFT,
                IndentationLeft = 40
            };
            paragraph_body.Add(PdfHelper.GetChunk("Прошу предоставить мне отгул     ",
                new Font(PdfHelper.base_font, 14, Font.BOLD)));
            paragraph_body.Add(Chunk.Newline);
            paragraph_body.Add(Chunk.Newline);
            paragraph_body.Add(PdfHelper.GetChunk("продолжительностью "));
            paragraph_body.Add(PdfHelper.GetChunk(PdfHelper.SetWhiteSpaces(3) +
                                                  await CalculateTotalSelectedTimeAsync(Statement.StartPeriod,
                                                      Statement.EndPeriod, Statement.StatementType, true) +
                                                  PdfHelper.SetWhiteSpaces(3),
                new Font(PdfHelper.base_font, 14, Font.BOLD)).SetUnderline(1, -2));
            paragraph_body.Add(PdfHelper.GetChunk(", c "));
            // The trailing space after the start value separates it from the following "по" chunk.
            paragraph_body.Add(PdfHelper.GetChunk($"{Statement.StartPeriod:dd.MM.yyyyг HH:mm} "));
            paragraph_body.Add(PdfHelper.GetChunk("по "));
            paragraph_body.Add(PdfHelper.GetChunk($"{Statement.EndPeriod:dd.MM.yyyyг HH:mm}"));
            paragraph_body.Add(Chunk.Newline);
            return paragraph_body;
        }
    }

    /// <summary>
    /// Sick-leave statement; its list display and PDF layout match the vacation statement,
    /// differing only in colour and heading text.
    /// </summary>
    private sealed class SickLeave : ApplicationBase
    {
        public SickLeave(CommonStatement common_statement) : base(common_statement)
        {
            TypeColor = new SolidColorBrush(Colors.DarkTurquoise);
            DisplayDateTimeStart = common_statement.StartPeriod.ToString("d");
            DisplayDateTimeEnd = common_statement.EndPeriod.ToString("d");
        }

        /// <summary>
        /// Same body as the vacation statement: bold heading, underlined padded duration, date-only
        /// period with the ".г" suffix after each date.
        /// </summary>
        protected override async Task<Paragraph> FormatStatementText()
        {
            var paragraph_body = new Paragraph
            {
                Alignment = Element.ALIGN_LEFT,
                IndentationLeft = 40
            };
            paragraph_body.Add(PdfHelper.GetChunk("Прошу предоставить мне больничный     ",
                new Font(PdfHelper.base_font, 14, Font.BOLD)));
            paragraph_body.Add(Chunk.Newline);
            paragraph_body.Add(Chunk.Newline);
            paragraph_body.Add(PdfHelper.GetChunk("продолжительностью "));
            paragraph_body.Add(PdfHelper.GetChunk(PdfHelper.SetWhiteSpaces(3) +
                                                  await CalculateTotalSelectedTimeAsync(Statement.StartPeriod,
                                                      Statement.EndPeriod, Statement.StatementType, true) +
                                                  PdfHelper.SetWhiteSpaces(3),
                new Font(PdfHelper.base_font, 14, Font.BOLD)).SetUnderline(1, -2));
            paragraph_body.Add(PdfHelper.GetChunk(", c "));
            paragraph_body.Add(PdfHelper.GetChunk(Statement.StartPeriod.ToShortDateString() ?? ""));
            paragraph_body.Add(PdfHelper.GetChunk(".г "));
            paragraph_body.Add(PdfHelper.GetChunk("по "));
            paragraph_body.Add(PdfHelper.GetChunk(Statement.EndPeriod.ToShortDateString() ?? ""));
            paragraph_body.Add(PdfHelper.GetChunk(".г "));
            paragraph_body.Add(Chunk.Newline);
            return paragraph_body;
        }
    }

    /// <summary>
    /// Business-trip statement: shows date and time and may add the linked project's short name to
    /// the PDF.
    /// </summary>
    private sealed class BusinessTripApplication : ApplicationBase
    {
        public BusinessTripApplication(CommonStatement common_statement) : base(common_statement)
        {
            TypeColor = new SolidColorBrush(Colors.MediumBlue);
            DisplayDateTimeStart = common_statement.StartPeriod.ToString("g");
            DisplayDateTimeEnd = common_statement.EndPeriod.ToString("g");
        }

        /// <summary>
        /// Builds the common body with a dd.MM.yyyy HH:mm period, then, only when IdProject is set,
        /// awaits a project lookup and adds a further line with its short name after a blank line.
        /// </summary>
        protected override async Task<Paragraph> FormatStatementText()
        {
            var paragraph_body = new Paragraph
            {
                Alignment = Element.ALIGN_LEFT,
                IndentationLeft = 40
            };
            paragraph_body.Add(PdfHelper.GetChunk("Прошу предоставить мне командировку     ",
                new Font(PdfHelper.base_font, 14, Font.BOLD)));
            paragraph_body.Add(Chunk.Newline);
            paragraph_body.Add(Chunk.Newline);
            paragraph_body.Add(PdfHelper.GetChunk("продолжительностью "));
            paragraph_body.Add(PdfHelper.GetChunk(PdfHelper.SetWhiteSpaces(3) +
                                                  await CalculateTotalSelectedTimeAsync(Statement.StartPeriod,
                                                      Statement.EndPeriod, Statement.StatementType, true) +
                                                  PdfHelper.SetWhiteSpaces(3),
                new Font(PdfHelper.base_font, 14, Font.BOLD)).SetUnderline(1, -2));
            paragraph_body.Add(PdfHelper.GetChunk(", c "));
            paragraph_body.Add(PdfHelper.GetChunk($"{Statement.StartPeriod:dd.MM.yyyyг HH:mm} "));
            paragraph_body.Add(PdfHelper.GetChunk("по "));
            paragraph_body.Add(PdfHelper.GetChunk($"{Statement.EndPeriod:dd.MM.yyyyг HH:mm}"));
            paragraph_body.Add(Chunk.Newline);
            // Without IdProject the lookup is skipped entirely and the paragraph ends after the
            // period line. The lookup uses CancellationToken.None, so rendering waits for it with
            // no way to cancel.
            if (Statement.IdProject.HasValue) {
                var project_info = await CoreLogicFactory.Instance.StatementLogic.GetShortProjectInfoByIdAsync(
                    Statement.IdProject.Value,
                    CancellationToken.None);
                paragraph_body.Add(Chunk.Newline);
                paragraph_body.Add(PdfHelper.GetChunk("Принадлежность проекту: " + project_info.ShortName));
            }

            return paragraph_body;
        }
    }

    /// <summary>
    /// Unrecorded-work statement; its PDF body has the same structure as the business trip,
    /// including the optional project line.
    /// </summary>
    private sealed class UnrecordedWorkApplication : ApplicationBase
    {
        public UnrecordedWorkApplication(CommonStatement common_statement) : base(common_statement)
        {
            TypeColor = new SolidColorBrush(Colors.Brown);
            DisplayDateTimeStart = common_statement.StartPeriod.ToString("g");
            DisplayDateTimeEnd = common_statement.EndPeriod.ToString("g");
        }

        /// <summary>
        /// Builds the heading, the underlined duration and the dd.MM.yyyy HH:mm period, then adds
        /// the project's short name only when IdProject has a value.
        /// </summary>
        protected override async Task<Paragraph> FormatStatementText()
        {
            var paragraph_body = new Paragraph
            {
                Alignment = Element.ALIGN_LEFT,
                IndentationLeft = 40
            };
            paragraph_body.Add(PdfHelper.GetChunk("Прошу предоставить мне время на неучтенную работу     ",
                new Font(PdfHelper.base_font, 14, Font.BOLD)));
            paragraph_body.Add(Chunk.Newline);
            paragraph_body.Add(Chunk.Newline);
            paragraph_body.Add(PdfHelper.GetChunk("продолжительностью "));
            paragraph_body.Add(PdfHelper.GetChunk(PdfHelper.SetWhiteSpaces(3) +
                                                  await CalculateTotalSelectedTimeAsync(Statement.StartPeriod,
                                                      Statement.EndPeriod, Statement.StatementType, true) +
                                                  PdfHelper.SetWhiteSpaces(3),
                new Font(PdfHelper.base_font, 14, Font.BOLD)).SetUnderline(1, -2));
            paragraph_body.Add(PdfHelper.GetChunk(", c "));
            paragraph_body.Add(PdfHelper.GetChunk($"{Statement.StartPeriod:dd.MM.yyyyг HH:mm} "));
            paragraph_body.Add(PdfHelper.GetChunk("по "));
            paragraph_body.Add(PdfHelper.GetChunk($"{Statement.EndPeriod:dd.MM.yyyyг HH:mm}"));
            paragraph_body.Add(Chunk.Newline);
            // The project name comes from StatementLogic's short-info lookup, not from
            // GeneralInfoLogic as in the mentorship HTML.
            if (Statement.IdProject.HasValue) {
                var project_info = await CoreLogicFactory.Instance.StatementLogic.GetShortProjectInfoByIdAsync(
                    Statement.IdProject.Value,
                    CancellationToken.None);
                paragraph_body.Add(Chunk.Newline);
                paragraph_body.Add(PdfHelper.GetChunk("Принадлежность проекту: " + project_info.ShortName));
            }

            return paragraph_body;
        }
    }

    /// <summary>
    /// Mentorship statement: it has its own HTML page as well as a PDF body that names the mentee
    /// and their engineer category.
    /// </summary>
    private sealed class MentorshipApplication : ApplicationBase
    {
        public MentorshipApplication(CommonStatement common_statement) : base(common_statement)
        {
            TypeColor = new SolidColorBrush(Colors.LawnGreen);
            DisplayDateTimeStart = common_statement.StartPeriod.ToString("g");
            DisplayDateTimeEnd = common_statement.EndPeriod.ToString("g");
        }

        /// <summary>
        /// Builds a full HTML document as a string. It first loads the linked project (if any), the
        /// duration and every approver's user record, then appends fixed markup pieces in page
        /// order: header, details table, optional user text, approvers table, closing tags.
        /// link_code is written into the details table after "code=".
        /// </summary>
        public override async Task<string?> GetHtmlStatementAsync(string link_code)
        {
            // The logic object is disposed when the method returns, so all awaited lookups that
            // use it must finish inside this method.
            using var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
            var accepting_users = new List<AcceptingStatementUser>();
            CommonProject? linked_project = null;
            // linked_project stays null without IdProject, and the project row is then left out of
            // the page.
            if (Statement.IdProject.HasValue) {
                linked_project = await general_info_logic.GetProjectByIdAsync(
                    Statement.IdProject.Value, CancellationToken.None);
            }

            var duration = await CalculateTotalSelectedTimeAsync(Statement.StartPeriod,
                Statement.EndPeriod, Statement.StatementType, true);
            // Approvers are resolved one await at a time, keeping the order of
            // Statement.AcceptingUsers; that order becomes the row order of the approvers table.
            // Each entry pairs the stored resolution with the loaded user.
            foreach (var accepting_user in Statement.AcceptingUsers) {
                accepting_users.Add(new AcceptingStatementUser(accepting_user.Resolution,
                    await general_info_logic.GetUserByIdAsync(accepting_user.IdUser, CancellationToken.None)));
            }

            var sb = new StringBuilder();

            // Fixed head and the opening of the outer div; it is closed by the final Append, so
            // anything added between them lands inside the div.
            sb.Append(@"
<!DOCTYPE html>
<html lang=""en"">

<head>
    <meta charset=""UTF-8"">
    <meta http-equiv=""X-UA-Compatible"" content=""IE=edge"">
    <meta name=""viewport"" content=""width=device-width, initial-scale=1.0"">
    <title>Document</title>
</head>
<body>
<div style=""margin: 0px 10px 0px 20px"">");

            // Details table: declarant, type description, period in the fixed dd.MM.yyyy HH:mm
            // pattern and the computed duration. The declarant name goes through
            // WebUtility.HtmlEncode, so characters such as < or & print as text.
            sb.Append(@$"
        <table cellpadding=""3"">
            <tr>
                <td>От кого:</td>
                <td>
                     {WebUtility.HtmlEncode(Declarant.FullNameLong)}
                </td>
            </tr>
            <tr>
                <td>Тип:</td>
                <td>
                    {Statement.StatementType.GetEnumDescription()}
                </td>
            </tr>
            <tr>
                <td>Даты:</td>
                <td>
                    c {Statement.StartPeriod:dd.MM.yyyyг HH:mm} по {Statement.EndPeriod:dd.MM.yyyyг HH:mm}
                </td>
            </tr>
            <tr>
                <td>Продолжительность:</td>
                <td>
                    {duration}
                </td>
            </tr>");
            // Optional row, written only when a project was found; its short name is HTML-encoded
            // like the other free-text values.
            if (linked_project != null) {
                sb.Append(@"
            <tr>
                <td>Принадлежность проекту:</td>
                <td>
                   " + WebUtility.HtmlEncode(linked_project.ShortName) + @"
                </td>
            </tr>");
            }

            // The code row is appended after the optional project row and before the details table
            // closes.
            sb.Append(@"
            <tr>
                <td>Код:</td>
                <td>
                   code=" + link_code + @"
                </td>
            </tr>");
            sb.Append(@$"
        </table>");
            // User text is HTML-encoded and wrapped in its own paragraph; null, empty or
            // whitespace-only text leaves out the block completely.
            if (!string.IsNullOrWhiteSpace(Statement.UserText)) {
                sb.Append(@"
        <div>
            <p>
                " + WebUtility.HtmlEncode(Statement.UserText) + @"
            </p>
        </div>");
            }

            // With no approvers the page still shows the Name/Decision header, followed by one
            // placeholder row whose second cell is empty.
            if (accepting_users.Count == 0) {
                sb.Append(@"
        <table style=""margin: 20px 10px 0px 20px"">
            <tr>
                <th>
                    Имя
                </th>
                <th>
                    Решение
                </th>
            </tr>

            <tr>
                <td>
                    Согласующие отсутствуют                    
                </td>
                <td>                    
                </td>
            </tr>
        </table>");
            } else {
                // With approvers, the header row opens a padded table and one row per approver
                // follows.
                sb.Append(@"
        <table cellpadding=""5"" style=""margin: 20px 10px 0px 20px"">
            <tr>
                <th>
                    Имя
                </th>
                <th>
                    Решение
                </th>
            </tr>
            ");
                // Each row holds the HTML-encoded full name and the description text of the
                // resolution enum value.
                foreach (var user in accepting_users) {
                    sb.Append(@"
            <tr>
                <td>
                    " + WebUtility.HtmlEncode(user.AcceptingUser.FullName) + @"
                </td>
                <td>
                    " + user.Resolution.GetEnumDescription() + @"
                </td>
            </tr>");
                }

                sb.Append(@"
        </table>");
            }

            // Closes the div, body and html opened in the first Append.
            sb.Append(@"
</div>
</body>
</html>");

            return sb.ToString();
        }

        /// <summary>
        /// PDF body for mentorship: the heading names the mentee and their engineer category, then
        /// the underlined duration and a date-only period with ".г" suffixes. IdBeginnerUser and
        /// EngineerCategory must both be set: Value on an empty nullable throws
        /// InvalidOperationException before anything is built.
        /// </summary>
        protected override async Task<Paragraph> FormatStatementText()
        {
            using var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
            // The mentee is loaded before the paragraph exists, because their full long name goes
            // into the heading text.
            var beginner = await general_info_logic.GetUserByIdAsync(Statement.IdBeginnerUser!.Value,
                CancellationToken.None);
            // The category is printed as its enum description, not its identifier.
            var engineer_category = Statement.EngineerCategory!.Value.GetEnumDescription();
            var paragraph_body = new Paragraph
            {
                Alignment = Element.ALIGN_LEFT,
                IndentationLeft = 40
            };
            // The category and mentee name are joined into one bold chunk, so they share the
            // heading's 14-point bold font.
            paragraph_body.Add(PdfHelper.GetChunk(
                $"Прошу предоставить мне возможность осуществлять наставничество над {engineer_category} {beginner.FullNameLong}     ",
                new Font(PdfHelper.base_font, 14, Font.BOLD)));
            paragraph_body.Add(Chunk.Newline);
            paragraph_body.Add(Chunk.Newline);
            paragraph_body.Add(PdfHelper.GetChunk("продолжительностью "));
            paragraph_body.Add(PdfHelper.GetChunk(PdfHelper.SetWhiteSpaces(3) +
                                                  await CalculateTotalSelectedTimeAsync(Statement.StartPeriod,
                                                      Statement.EndPeriod, Statement.StatementType, true) +
                                                  PdfHelper.SetWhiteSpaces(3),
                new Font(PdfHelper.base_font, 14, Font.BOLD)).SetUnderline(1, -2));
            paragraph_body.Add(PdfHelper.GetChunk(", c "));
            paragraph_body.Add(PdfHelper.GetChunk(Statement.StartPeriod.ToShortDateString() ?? ""));
            paragraph_body.Add(PdfHelper.GetChunk(".г "));
            paragraph_body.Add(PdfHelper.GetChunk("по "));
            paragraph_body.Add(PdfHelper.GetChunk(Statement.EndPeriod.ToShortDateString() ?? ""));
            paragraph_body.Add(PdfHelper.GetChunk(".г "));
            paragraph_body.Add(Chunk.Newline);
            return paragraph_body;
        }
    }

    /// <summary>
    /// Work-after-hours statement: built from several date ranges rather than one period, with a
    /// total overwork string kept on the object and per-day tables in both the PDF and the HTML.
    /// </summary>
    private sealed class WorkAfterHoursApplication : ApplicationBase
    {
        /// <summary>
        /// Backing field for the TotalTime override; set once from the constructor.
        /// </summary>
        private string? total_time;
        /// <summary>
        /// Backing field for TotalOverworkString, which is settable only during construction.
        /// </summary>
        private string? total_overwork_string;

        /// <summary>
        /// Copies every date range into OverworkDays, derives the display dates from the sorted
        /// days, and computes the total string once; TotalTime is then given the same text.
        /// </summary>
        public WorkAfterHoursApplication(CommonStatement common_statement) : base(common_statement)
        {
            TypeColor = new SolidColorBrush(Colors.DarkSlateGray);
            // The collection is created here before the loop, and days are added in the order of
            // common_statement.DateRanges; the tables later list them in that order, not sorted.
            OverworkDays = new ObservableCollectionEx<OverworkDay>();
            foreach (var date_range in common_statement.DateRanges) {
                OverworkDays.Add(new OverworkDay(date_range.StartPeriod, date_range.EndPeriod));
            }

            // The sorted copy is used only for the display dates. OrderBy is stable, so days with
            // the same date keep their original relative order.
            var overwork_days = OverworkDays.OrderBy(d => d.From.Date).ToArray();
            // Both display values use From of the earliest and latest day in date-only form; the
            // last day's To is not used. With no date ranges, FirstOrDefault returns null and both
            // display strings become null.
            DisplayDateTimeStart = overwork_days.FirstOrDefault()?.From.ToString("d");
            DisplayDateTimeEnd = overwork_days.LastOrDefault()?.From.ToString("d");
            // The total comes from OverworkDay's static helper over all days. TotalOverworkString
            // is init-only, and the constructor is where it can be assigned.
            TotalOverworkString = OverworkDay.GetTotalCalculatedOverworkFormattedString(OverworkDays);
            TotalTime = TotalOverworkString;
        }

        /// <summary>
        /// Override of the base TotalTime that stores the value in this class's field.
        /// </summary>
        public override string? TotalTime {
            get => total_time;
            // Equal values return early, so PropertyChanged is raised only for a real change.
            set {
                if (total_time == value)
                    return;

                total_time = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The private setter is not used after the constructor; the collection can still be
        /// changed through its own methods.
        /// </summary>
        public ObservableCollectionEx<OverworkDay> OverworkDays { get; private set; }

        /// <summary>
        /// Total overwork text shared by the PDF and HTML output, so both show the same figure.
        /// </summary>
        public string? TotalOverworkString {
            get => total_overwork_string;
            // An init accessor that also raises PropertyChanged when the value differs; it runs
            // only during construction.
            private init {
                if (total_overwork_string == value)
                    return;

                total_overwork_string = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// PDF body for overwork: heading, underlined total, a four-column table with one row per
        /// day, then a bold total line. It awaits nothing; the async modifier is only there to
        /// match the base signature.
        /// </summary>
        protected override async Task<Paragraph> FormatStatementText()
        {
            var paragraph_body = new Paragraph
            {
                Alignment = Element.ALIGN_LEFT,
                IndentationLeft = 40
            };
            // The heading has no trailing spaces, unlike the other types; the two Newline chunks
            // still give the blank line.
            paragraph_body.Add(PdfHelper.GetChunk("Прошу разрешения на переработку в следующие даты:",
                new Font(PdfHelper.base_font, 14, Font.BOLD)));
            paragraph_body.Add(Chunk.Newline);
            paragraph_body.Add(Chunk.Newline);
            paragraph_body.Add(PdfHelper.GetChunk("продолжительностью "));
            // The duration here is the precomputed TotalOverworkString rather than
            // CalculateTotalSelectedTimeAsync; a null total concatenates as empty.
            paragraph_body.Add(PdfHelper.GetChunk(PdfHelper.SetWhiteSpaces(3) +
                                                  TotalOverworkString +
                                                  PdfHelper.SetWhiteSpaces(3),
                new Font(PdfHelper.base_font, 14, Font.BOLD)).SetUnderline(1, -2));
            paragraph_body.Add(Chunk.Newline);

            // cols fixes both the table width and the size of each row buffer, so the header and
            // the data rows stay aligned.
            var cols = 4;
            var table = new PdfPTable(cols) {
                HorizontalAlignment = Element.ALIGN_LEFT,
                SpacingBefore = 10.0f,
                SpacingAfter = 3.0f
            };
            // Four bold 12-point header cells fill the first row exactly; PdfPTable starts a new
            // row after every cols cells.
            table.AddCell(new Phrase("Дата", new Font(PdfHelper.base_font, 12, Font.BOLD)));
            table.AddCell(new Phrase("Начало", new Font(PdfHelper.base_font, 12, Font.BOLD)));
            table.AddCell(new Phrase("Конец", new Font(PdfHelper.base_font, 12, Font.BOLD)));
            table.AddCell(new Phrase("Всего", new Font(PdfHelper.base_font, 12, Font.BOLD)));
            // Each day adds exactly cols cells, so the table has one header row plus one row per
            // OverworkDay.
            foreach (var overwork_day in OverworkDays) {
                var row_cells = new string[cols];
                row_cells[0] = overwork_day.From.Date.ToShortDateString();
                // hh\:mm formats the TimeSpan with a literal colon; a start at 9 h 5 min prints
                // "09:05".
                row_cells[1] = overwork_day.From.TimeOfDay.ToString("hh\\:mm");
                // The end column is formatted by OverworkStatementData from both From and To.
                row_cells[2] = OverworkStatementData.Get24HoursToFormatting(overwork_day.From, overwork_day.To);
                // A null TotalString becomes an empty cell.
                row_cells[3] = overwork_day.TotalString ?? "";
                // The ?? "" guards any null value left in the buffer so every cell gets a Phrase.
                for (var j = 0; j < cols; j++) {
                    table.AddCell(new Phrase(row_cells[j] ?? "", new Font(PdfHelper.base_font, 12)));
                }
            }

            // The table is placed inside the paragraph, and the bold total line follows it.
            paragraph_body.Add(table);
            paragraph_body.Add(
                PdfHelper.GetChunk("Всего: " + TotalOverworkString, new Font(PdfHelper.base_font, 14, Font.BOLD)));
            return paragraph_body;
        }

        /// <summary>
        /// HTML page for overwork. The details table holds only declarant, type and code; the
        /// period and duration rows are left out. After the approvers it prints the bold total and
        /// a bordered table with one row per overwork day, in collection order.
        /// </summary>
        public override async Task<string?> GetHtmlStatementAsync(string link_code)
        {
            // Disposed when the method returns, after all awaited lookups.
            using var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;

            CommonUser? beginner = null;
            if (Statement.IdBeginnerUser.HasValue) {
                beginner = await general_info_logic.GetUserByIdAsync(Statement.IdBeginnerUser.Value,
                    CancellationToken.None);
            }

            var accepting_users = new List<AcceptingStatementUser>();
            CommonProject? linked_project = null;
            if (Statement.IdProject.HasValue) {
                linked_project = await general_info_logic.GetProjectByIdAsync(
                    Statement.IdProject.Value, CancellationToken.None);
            }

            var duration = await CalculateTotalSelectedTimeAsync(Statement.StartPeriod,
                Statement.EndPeriod, Statement.StatementType, true);
            foreach (var accepting_user in Statement.AcceptingUsers) {
                accepting_users.Add(new AcceptingStatementUser(accepting_user.Resolution,
                    await general_info_logic.GetUserByIdAsync(accepting_user.IdUser, CancellationToken.None)));
            }

            var sb = new StringBuilder();
            sb.Append(@"
<!DOCTYPE html>
<html lang=""en"">

<head>
    <meta charset=""UTF-8"">
    <meta http-equiv=""X-UA-Compatible"" content=""IE=edge"">
    <meta name=""viewport"" content=""width=device-width, initial-scale=1.0"">
    <title>Document</title>
</head>
<body>
<div style=""margin: 0px 10px 0px 20px"">");

            // Declarant name is HTML-encoded; the type is the enum description.
            sb.Append(@"
        <table cellpadding=""3"">
            <tr>
                <td>От кого:</td>
                <td>
                     " + WebUtility.HtmlEncode(Declarant.FullNameLong) + @"
                </td>
            </tr>
            <tr>
                <td>Тип:</td>
                <td>
                    " + Statement.StatementType.GetEnumDescription() + @"
                </td>
            </tr>     
            ");
            // Code row with link_code appended after "code=".
            sb.Append(@"
            <tr>
                <td>Код:</td>
                <td>
                   code=" + link_code + @"
                </td>
            </tr>");
            sb.Append(@$"
        </table>");
            // User text appears only if it is not null, empty or whitespace, and is HTML-encoded.
            if (!string.IsNullOrWhiteSpace(Statement.UserText)) {
                sb.Append(@"
        <div>
            <p>
                " + WebUtility.HtmlEncode(Statement.UserText) + @"
            </p>
        </div>");
            }

            // With no approvers, a placeholder row keeps the table shape.
            if (accepting_users.Count == 0) {
                sb.Append(@"
        <table style=""margin: 20px 10px 0px 20px"">
            <tr>
                <th>
                    Имя
                </th>
                <th>
                    Решение
                </th>
            </tr>

            <tr>
                <td>
                    Согласующие отсутствуют                    
                </td>
                <td>                    
                </td>
            </tr>
        </table>");
            } else {
                sb.Append(@"
        <table cellpadding=""5"" style=""margin: 20px 10px 0px 20px"">
            <tr>
                <th>
                    Имя
                </th>
                <th>
                    Решение
                </th>
            </tr>
            ");
                // One row per approver, in the order they were resolved, with encoded name and
                // resolution description.
                foreach (var user in accepting_users) {
                    sb.Append(@"
            <tr>
                <td>
                    " + WebUtility.HtmlEncode(user.AcceptingUser.FullName) + @"
                </td>
                <td>
                    " + user.Resolution.GetEnumDescription() + @"
                </td>
            </tr>");
                }

                sb.Append(@"
        </table>");
            }

            // The total sits between the approvers table and the per-day table, using the same
            // string as the PDF.
            sb.Append(@"
        <div style=""padding: 0px; margin: 0px 0px 0px 20px"">
            <p style=""font-weight: bold;"">
                Всего: " + TotalOverworkString + @"
            </p>
        </div>");
            // Bordered table with collapsed borders at 70% width; its header matches the four PDF
            // columns.
            sb.Append(@"
        <table cellpadding=""15"" border=""1"" style=""margin: 0px 10px 0px 20px; border-collapse: collapse; width:70%"">            
            <tr>
                <th>
                    Дата
                </th>
                <th>
                    Начало
                </th>
                <th>
                    Конец
                </th>
                <th>
                    Всего
                </th>
            </tr>
            ");
            // Each row repeats the PDF columns: the culture's short date, the start time as hh:mm,
            // OverworkStatementData's end value and the day total; a null TotalString interpolates
            // as empty text.
            foreach (var overwork_day in OverworkDays) {
                sb.Append($@"
            <tr>
                <td>
                    {overwork_day.From.Date:d}
                </td>
                <td>
                    {overwork_day.From.TimeOfDay:hh\:mm}
                </td>
                <td>
                    {OverworkStatementData.Get24HoursToFormatting(overwork_day.From, overwork_day.To)}
                </td>
                <td>
                    {overwork_day.TotalString}
                </td>
            </tr>");
            }

            // Closes the per-day table before the closing div, body and html.
            sb.Append(@"
        </table>");

            sb.Append(@"
</div>
</body>
</html>");

            return sb.ToString();
        }
    }

    /// <summary>
    /// Bill25 statement: shows date and time, and both outputs may include the description of its
    /// reason.
    /// </summary>
    private sealed class Bill25Application : ApplicationBase
    {
        public Bill25Application(CommonStatement common_statement) : base(common_statement)
        {
            // Coral colour, with "g" display strings giving the culture's short date and time.
            TypeColor = new SolidColorBrush(Colors.Coral);
            DisplayDateTimeStart = common_statement.StartPeriod.ToString("g");
            DisplayDateTimeEnd = common_statement.EndPeriod.ToString("g");
        }

        /// <summary>
        /// Builds the common body with a dd.MM.yyyy HH:mm period and, only when IdBill25Reason is
        /// set, adds a reason line after a blank line.
        /// </summary>
        protected override async Task<Paragraph> FormatStatementText()
        {
            var paragraph_body = new Paragraph
            {
                Alignment = Element.ALIGN_LEFT,
                IndentationLeft = 40
            };
            paragraph_body.Add(PdfHelper.GetChunk("Прошу согласовать мне общепроизводственные работы     ",
                new Font(PdfHelper.base_font, 14, Font.BOLD)));
            paragraph_body.Add(Chunk.Newline);
            paragraph_body.Add(Chunk.Newline);
            paragraph_body.Add(PdfHelper.GetChunk("продолжительностью "));
            paragraph_body.Add(PdfHelper.GetChunk(PdfHelper.SetWhiteSpaces(3) +
                                                  await CalculateTotalSelectedTimeAsync(Statement.StartPeriod,
                                                      Statement.EndPeriod, Statement.StatementType, true) +
                                                  PdfHelper.SetWhiteSpaces(3),
                new Font(PdfHelper.base_font, 14, Font.BOLD)).SetUnderline(1, -2));
            paragraph_body.Add(PdfHelper.GetChunk(", c "));
            paragraph_body.Add(PdfHelper.GetChunk($"{Statement.StartPeriod:dd.MM.yyyyг HH:mm} "));
            paragraph_body.Add(PdfHelper.GetChunk("по "));
            paragraph_body.Add(PdfHelper.GetChunk($"{Statement.EndPeriod:dd.MM.yyyyг HH:mm}"));
            paragraph_body.Add(Chunk.Newline);

            // The reason is fetched from StatementLogic by id with CancellationToken.None; without
            // an id no lookup is made.
            if (Statement.IdBill25Reason.HasValue) {
                var reason = await CoreLogicFactory.Instance.StatementLogic.GetBill25ReasonAsync(
                    Statement.IdBill25Reason.Value,
                    CancellationToken.None);
                paragraph_body.Add(Chunk.Newline);
                paragraph_body.Add(
                    PdfHelper.GetChunk("Основание: " + reason.Description));
            }

            return paragraph_body;
        }

        /// <summary>
        /// HTML page with the same structure as the mentorship page, except that the optional row
        /// shows the reason description in place of a project.
        /// </summary>
        public override async Task<string?> GetHtmlStatementAsync(string link_code)
        {
            using var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
            var accepting_users = new List<AcceptingStatementUser>();
            // reason stays null without IdBill25Reason, and the reason row is then left out.
            Bill25Reason? reason = null;
            if (Statement.IdBill25Reason.HasValue) {
                reason = await CoreLogicFactory.Instance.StatementLogic.GetBill25ReasonAsync(
                    Statement.IdBill25Reason.Value,
                    CancellationToken.None);
            }

            // Duration for the details table, computed for the statement's own period and type.
            var duration = await CalculateTotalSelectedTimeAsync(Statement.StartPeriod,
                Statement.EndPeriod, Statement.StatementType, true);
            // Approvers are loaded one by one in stored order for the table below.
            foreach (var accepting_user in Statement.AcceptingUsers) {
                accepting_users.Add(new AcceptingStatementUser(accepting_user.Resolution,
                    await general_info_logic.GetUserByIdAsync(accepting_user.IdUser, CancellationToken.None)));
            }

            var sb = new StringBuilder();

            sb.Append(@"
<!DOCTYPE html>
<html lang=""en"">

<head>
    <meta charset=""UTF-8"">
    <meta http-equiv=""X-UA-Compatible"" content=""IE=edge"">
    <meta name=""viewport"" content=""width=device-width, initial-scale=1.0"">
    <title>Document</title>
</head>
<body>
<div style=""margin: 0px 10px 0px 20px"">");

            // Details table: encoded declarant name, type description, fixed-pattern period and
            // duration.
            sb.Append(@$"
        <table cellpadding=""3"">
            <tr>
                <td>От кого:</td>
                <td>
                     {WebUtility.HtmlEncode(Declarant.FullNameLong)}
                </td>
            </tr>
            <tr>
                <td>Тип:</td>
                <td>
                    {Statement.StatementType.GetEnumDescription()}
                </td>
            </tr>
            <tr>
                <td>Даты:</td>
                <td>
                    c {Statement.StartPeriod:dd.MM.yyyyг HH:mm} по {Statement.EndPeriod:dd.MM.yyyyг HH:mm}
                </td>
            </tr>
            <tr>
                <td>Продолжительность:</td>
                <td>
                    {duration}
                </td>
            </tr>");
            // Reason row appears only when a reason was loaded; its description is HTML-encoded.
            if (reason != null) {
                sb.Append(@"
            <tr>
                <td>Основание для Счёта 25:</td>
                <td>
                   " + WebUtility.HtmlEncode(reason.Description) + @"
                </td>
            </tr>");
            }

            // Code row, then the details table is closed.
            sb.Append(@"
            <tr>
                <td>Код:</td>
                <td>
                   code=" + link_code + @"
                </td>
            </tr>");
            sb.Append(@$"
        </table>");
            // Optional encoded user text block, left out when the text is blank.
            if (!string.IsNullOrWhiteSpace(Statement.UserText)) {
                sb.Append(@"
        <div>
            <p>
                " + WebUtility.HtmlEncode(Statement.UserText) + @"
            </p>
        </div>");
            }

            // No approvers gives the placeholder row; otherwise each approver is listed with
            // encoded name and resolution description.
            if (accepting_users.Count == 0) {
                sb.Append(@"
        <table style=""margin: 20px 10px 0px 20px"">
            <tr>
                <th>
                    Имя
                </th>
                <th>
                    Решение
                </th>
            </tr>

            <tr>
                <td>
                    Согласующие отсутствуют                    
                </td>
                <td>                    
                </td>
            </tr>
        </table>");
            } else {
                sb.Append(@"
        <table cellpadding=""5"" style=""margin: 20px 10px 0px 20px"">
            <tr>
                <th>
                    Имя
                </th>
                <th>
                    Решение
                </th>
            </tr>
            ");
                foreach (var user in accepting_users) {
                    sb.Append(@"
            <tr>
                <td>
                    " + WebUtility.HtmlEncode(user.AcceptingUser.FullName) + @"
                </td>
                <td>
                    " + user.Resolution.GetEnumDescription() + @"
                </td>
            </tr>");
                }

                sb.Append(@"
        </table>");
            }

            // Closes the outer div and the document opened in the first Append.
            sb.Append(@"
</div>
</body>
</html>");

            return sb.ToString();
        }
    }
}

using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using ClientCommand;
using ClientExtensions.Contracts.Common;
using ClientExtensions.Helpers;
using ClientLogic;
using ClientUserControls.Helpers.Applications;
using ClientUserControls.Helpers.PrivateProfile;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LetterType;
using Extensions.Enums.BackEnd;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Prism.Mvvm;

namespace ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic.Additional
{
    /// <summary>
    /// One statement as the lists, the approval dialog, the PDF form and the letter to the
    /// personnel officers show it. Subclasses set the colour and display dates of their type and
    /// write the body of the form (FormatStatementText).
    /// </summary>
    public abstract class ApplicationBase : BindableBase, ICreated, INavigated
    {
        // Kept untyped so that the class loads where WPF is missing (the tests run under Mono).
        private object type_color;
        private string display_date_time_start;
        private string display_date_time_end;
        private string total_time;
        private CommonUser declarant;
        private bool created;
        private bool is_navigated;

        protected ApplicationBase(CommonStatement common_statement)
        {
            Statement = common_statement ?? throw new ArgumentNullException(nameof(common_statement));
            State = new ApplicationState(common_statement.AcceptingUsers, common_statement.StatementStatus);
            AcceptingUsers = new ObservableCollection<AcceptingStatementUser>();
            GetAdditionalInfoAsyncCommand = new AsyncCommand(async _ => await LoadAdditionalInfoAsync());
            SavePdfAsyncCommand = new AsyncCommand(async _ => await SavePdfAsync());
            // Only an accepted statement goes to the personnel officers.
            SendToPersonnelOfficersAsyncCommand = new AsyncCommand(async _ => await SendToPersonnelOfficersAsync(),
                _ => Statement.StatementStatus == StatementStatus.Accepted);
        }

        public CommonStatement Statement { get; }

        public ApplicationState State { get; }

        /// <summary>
        /// Approvers with their decisions; filled by GetAdditionalInfoAsyncCommand.
        /// </summary>
        public ObservableCollection<AcceptingStatementUser> AcceptingUsers { get; }

        public SolidColorBrush TypeColor
        {
            get => (SolidColorBrush)type_color;
            protected set => SetProperty(ref type_color, value);
        }

        public string DisplayDateTimeStart
        {
            get => display_date_time_start;
            protected set => SetProperty(ref display_date_time_start, value);
        }

        public string DisplayDateTimeEnd
        {
            get => display_date_time_end;
            protected set => SetProperty(ref display_date_time_end, value);
        }

        /// <summary>
        /// The duration text; computed from the period by GetAdditionalInfoAsyncCommand unless a
        /// subclass has set it already.
        /// </summary>
        public virtual string TotalTime
        {
            get => total_time;
            set => SetProperty(ref total_time, value);
        }

        /// <summary>
        /// The author of the statement; null until GetAdditionalInfoAsyncCommand has run.
        /// </summary>
        public CommonUser Declarant
        {
            get => declarant;
            private set => SetProperty(ref declarant, value);
        }

        public bool Created
        {
            get => created;
            set => SetProperty(ref created, value);
        }

        public bool IsNavigated
        {
            get => is_navigated;
            set => SetProperty(ref is_navigated, value);
        }

        public IAsyncCommand GetAdditionalInfoAsyncCommand { get; }

        public IAsyncCommand SavePdfAsyncCommand { get; }

        public IAsyncCommand SendToPersonnelOfficersAsyncCommand { get; }

        /// <summary>
        /// The body of the printed form: what is asked for, its duration and period.
        /// </summary>
        protected abstract Task<Paragraph> FormatStatementText();

        /// <summary>
        /// The letter body for the personnel officers: declarant, type, dates, duration, the link
        /// code after "code=" (the letter view finds it there to confirm the statement), the
        /// declarant's text and the approvers' decisions.
        /// </summary>
        public virtual async Task<string> GetHtmlStatementAsync(string link_code)
        {
            await LoadAdditionalInfoAsync();
            var sb = new StringBuilder();
            sb.Append(@"<!DOCTYPE html><html><head><meta charset=""UTF-8""></head><body><div style=""margin: 0px 10px 0px 20px""><table cellpadding=""3"">");
            sb.Append($"<tr><td>От кого:</td><td>{WebUtility.HtmlEncode(Declarant.FullNameLong)}</td></tr>");
            sb.Append($"<tr><td>Тип:</td><td>{Statement.StatementType.GetEnumDescription()}</td></tr>");
            sb.Append($"<tr><td>Даты:</td><td>c {DisplayDateTimeStart} по {DisplayDateTimeEnd}</td></tr>");
            sb.Append($"<tr><td>Продолжительность:</td><td>{TotalTime}</td></tr>");
            sb.Append($"<tr><td>Код:</td><td>code={link_code}</td></tr></table>");
            if (!string.IsNullOrWhiteSpace(Statement.UserText))
                sb.Append($"<div><p>{WebUtility.HtmlEncode(Statement.UserText)}</p></div>");
            sb.Append(@"<table cellpadding=""5"" style=""margin: 20px 10px 0px 20px""><tr><th>Имя</th><th>Решение</th></tr>");
            if (AcceptingUsers.Count == 0)
                sb.Append("<tr><td>Согласующие отсутствуют</td><td></td></tr>");
            foreach (var user in AcceptingUsers)
                sb.Append($"<tr><td>{WebUtility.HtmlEncode(user.AcceptingUser.FullName)}</td><td>{user.Resolution.GetEnumDescription()}</td></tr>");
            sb.Append("</table></div></body></html>");
            return sb.ToString();
        }

        /// <summary>
        /// Duration of a period as the lists and forms show it. Whole-day types count calendar
        /// days, first and last included ("3 дня"); with exclude_holidays the days the main server
        /// marks as holidays are left out. Time-bound types give hours and minutes ("4 часа
        /// 30 минут"). An end before the start gives a zero duration.
        /// </summary>
        public static async Task<string> CalculateTotalSelectedTimeAsync(DateTime start_period, DateTime end_period,
            StatementType statement_type, bool exclude_holidays = false)
        {
            // These types keep the picked clock times; every other type covers whole working days
            // (the create dialog moves their times to 8:00–17:00).
            if (statement_type is StatementType.DayOff or StatementType.UnrecordedWork or StatementType.BusinessTrip or StatementType.Bill25)
                return (end_period < start_period ? TimeSpan.Zero : end_period - start_period).HumanizeTimeSpan();

            var days = Enumerable.Range(0, Math.Max(0, (end_period.Date - start_period.Date).Days + 1))
                .Select(day => start_period.Date.AddDays(day)).ToArray();
            var count = days.Length;
            if (exclude_holidays && count > 0)
            {
                using var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
                var holidays = await general_info_logic.IsHolidayAsync(days, CancellationToken.None);
                count -= holidays.Count(h => h.is_Holiday);
            }

            return count.ToDayDeclension();
        }

        /// <summary>
        /// Loads the declarant, the approvers and the duration once; later calls do nothing.
        /// </summary>
        private async Task LoadAdditionalInfoAsync()
        {
            if (Declarant != null)
                return;

            using var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
            var user = await general_info_logic.GetUserByIdAsync(Statement.IdUser, CancellationToken.None);
            AcceptingUsers.Clear();
            foreach (var accepting_user in Statement.AcceptingUsers ?? new CommonStatement.AcceptingUser[0])
                AcceptingUsers.Add(new AcceptingStatementUser(accepting_user.Resolution,
                    await general_info_logic.GetUserByIdAsync(accepting_user.IdUser, CancellationToken.None)));
            TotalTime ??= await CalculateTotalSelectedTimeAsync(Statement.StartPeriod, Statement.EndPeriod,
                Statement.StatementType, true);
            Declarant = user;
        }

        /// <summary>
        /// The printed form: addressee and declarant at the top right, the title, the body of the
        /// type, the declarant's text, then the date and a line for the signature.
        /// </summary>
        public async Task<byte[]> GetPdfStatementAsync()
        {
            await LoadAdditionalInfoAsync();
            var body = await FormatStatementText();
            using var stream = new MemoryStream();
            var document = new Document(PageSize.A4, 50, 40, 40, 40);
            PdfWriter.GetInstance(document, stream);
            document.Open();
            document.Add(new Paragraph(PdfHelper.GetChunk($"Руководителю {Statement.ManagerName}")) { Alignment = Element.ALIGN_RIGHT });
            document.Add(new Paragraph(PdfHelper.GetChunk($"от {Declarant.FullNameLong}")) { Alignment = Element.ALIGN_RIGHT });
            document.Add(PdfHelper.IndentEmptyRows(2));
            document.Add(new Paragraph(PdfHelper.GetChunk("ЗАЯВЛЕНИЕ", new Font(PdfHelper.base_font, 16, Font.BOLD))) { Alignment = Element.ALIGN_CENTER });
            document.Add(PdfHelper.IndentEmptyRows(1));
            document.Add(body);
            if (!string.IsNullOrWhiteSpace(Statement.UserText))
                document.Add(new Paragraph(PdfHelper.GetChunk(Statement.UserText)) { IndentationLeft = 40 });
            document.Add(PdfHelper.IndentEmptyRows(2));
            document.Add(new Paragraph(PdfHelper.GetChunk($"{DateTime.Now:dd.MM.yyyy}г" + PdfHelper.SetWhiteSpaces(40) + "Подпись ____________")) { IndentationLeft = 40 });
            document.Close();
            return stream.ToArray();
        }

        private async Task SavePdfAsync()
        {
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = $"Заявление {Statement.Id}.pdf",
                Filter = "PDF (*.pdf)|*.pdf"
            };
            if (dialog.ShowDialog() != true)
                return;

            var bytes = await GetPdfStatementAsync();
            using var file = File.Create(dialog.FileName);
            await file.WriteAsync(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Sends the statement to every personnel officer as a letter from the current user's
        /// mailbox: the HTML summary with the link code as body and the PDF form attached.
        /// </summary>
        private async Task SendToPersonnelOfficersAsync()
        {
            var statement_logic = CoreLogicFactory.Instance.StatementLogic;
            var letters_logic = CoreLogicFactory.Instance.LettersLogic;
            var id_mailbox = LANROTOGeneral.Instace.MyProfile.IdMailbox;
            var officers = await statement_logic.GetPersonnelOfficersAsync(CancellationToken.None);
            var link_code = await statement_logic.GetStatementLinkAsync(Statement.Id, CancellationToken.None);
            var body = await GetHtmlStatementAsync(link_code);
            var id_file = await letters_logic.SendBodyAttachmentAsync(await GetPdfStatementAsync(),
                $"Заявление {Statement.Id}.pdf", id_mailbox, CancellationToken.None);
            var attachments = id_file.HasValue ? new[] { id_file.Value } : new int[0];
            foreach (var officer in officers)
                await letters_logic.CreateLetterAsync(CommonLetter.LType.Statement,
                    $"Заявление: {Statement.StatementType.GetEnumDescription()}", body, attachments, id_mailbox,
                    officer.IdMailbox, CancellationToken.None);
        }
    }
}

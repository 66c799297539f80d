/*
 * Backs a dialog that records an incoming "basis for change" letter for a project. Running
 * AddLetterAsyncCommand books an internal letter number for LocalDate and saves that booking in
 * the current user's local LettersSettings. It then checks the number and date, turns the
 * FlowDocument text into HTML and creates the letter in the project's mailbox. Access-denied,
 * bad-date and not-booked server faults are caught and shown to the user. When no fault is caught,
 * the used booking is removed from local settings and the dialog accepts. InitializeContent must
 * set Project before the command runs, because Project.Id and Project.IdMailbox are read.
 */
using ClientCommand;
using ClientDialogControl.Extentions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using ClientWebConverter;
using ClientExtensions.Contracts.Logic;
using CoreLogicC;
using Extensions.CommonTypes.LetterType;
using Extensions.Exceptions.Net;
using Extensions.LocalSettingsModels;
using System.ServiceModel;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.CommonTypes.ProjectType;
using ClientLogic.PublicLogic;
using ClientLogic;
using Environment = System.Environment;

namespace  ClientProjectControl.Dialogs.ViewModels
{
    public class CreateKitLetterViewModel : PrismDialogBase
    {
        #region Поля из формы
        /// <summary>
        /// Numbers listed in the dialog; the setter swaps in a new collection and notifies the
        /// view.
        /// </summary>
        public ObservableCollection<LettersSettings.BookedData> BookedLetterNumbers
        {
            get => booked_letter_numbers;
            set
            {
                booked_letter_numbers = value;
                RaisePropertyChanged();
            } // свойство для отображения номеров писем
        }
        public string SetOrSearchLetterNumber
        {
            get => set_or_search_letter_number;
            set
            {
                set_or_search_letter_number = value;
                RaisePropertyChanged();
                // Any change to the number empties the listed bookings, including the assignment
                // made when a number is booked in CreateAndSendAnswerAsync.
                booked_letter_numbers.Clear();
            }
        }
        public DateTime LocalDate
        {
            get => local_date;
            set
            {
                if (local_date == value) return;
                // A future date is clamped to the current moment, so picking tomorrow stores
                // DateTime.Now instead.
                local_date = value > DateTime.Now  ? DateTime.Now : value;
                RaisePropertyChanged();
            }        // свойство для задания даты письма
        }

        public FlowDocument Text
        {
            get => text;
            set
            {
                if (text == value) return; text = value;
                RaisePropertyChanged();
            }
        } // свойство для задания текста письма
        public string ExternalNumber
        {
            get => external_number;
            set
            {
                if (external_number == value) return; external_number = value;
                RaisePropertyChanged();
            }
        } // свойство для задания исходищего номера
        public string LetterTheme
        {
            get => letter_theme;
            set
            {
                // Only the Environment.NewLine sequence is replaced, which keeps the theme on one
                // line; a null value that differs from the stored one throws here because Replace
                // is called on it.
                if (letter_theme == value) return; letter_theme = value.Replace(Environment.NewLine, " ");
                RaisePropertyChanged();
            }
        }// свойство для задания темы письма
        public string SenderOrRecipient
        {
            get => sender_or_recipient;
            set
            {
                // Same newline flattening as LetterTheme, so a multi-line address is stored as one
                // line.
                if (sender_or_recipient == value) return; sender_or_recipient = value.Replace(Environment.NewLine, " ");
                RaisePropertyChanged();
            }
        } // свойство для задания адресата/отправителя
        #endregion

        #region Поля
        /// <summary>
        /// Per-user settings store that GetState and SafeState use to load and save
        /// LettersSettings.
        /// </summary>
        private readonly ILocalSettingsLogic local_settings; // ссылка на настройки
        #endregion

        #region отображаемые поля
        private ObservableCollection<LettersSettings.BookedData> booked_letter_numbers; // список забронированых
        private string set_or_search_letter_number; // устанавливаемый/задаваемый внутренний номер письма
        private DateTime local_date; // дата письма
        private FlowDocument text; // текст письма
        private string external_number; // исходящий номер 
        private string letter_theme; // Тема письма
        private string sender_or_recipient; // адресат / отправитель
        /// <summary>
        /// Working copy of the user's LettersSettings; it is reloaded through GetState before each
        /// change and written back with SafeState.
        /// </summary>
        private LettersSettings letters_settings;
        #endregion

        #region Свойства

        public CommonProject Project
        {
            get => project;
            set
            {
                project = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        private CommonProject project;

        public CreateKitLetterViewModel()
        {
            DesiredSizePercentage = new Tuple<double, double>(40, 60);
            local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;

            BookedLetterNumbers = new ObservableCollection<LettersSettings.BookedData>();
            Text = new FlowDocument();
            // The initial value carries the current time of day, so the midnight-to-noon
            // adjustment only applies when a date-only value is set later.
            LocalDate = DateTime.Now;

            // Defaults the sender to the current user's full name; the user can overwrite it.
            SenderOrRecipient = LANROTOGeneral.Instace.MyProfile.FullNameLong;

            AddLetterAsyncCommand = new AsyncCommand(async _ => { await CreateAndSendAnswerAsync(); });

        }

        public IAsyncCommand AddLetterAsyncCommand { get; }

        /// <summary>
        /// Books a number, checks it and the date, builds the letter and sends it, then handles
        /// faults. Any exception other than the three caught faults propagates out of the command
        /// after kit_logic is disposed.
        /// </summary>
        private async Task CreateAndSendAnswerAsync()
        {
                object exception = default;
                // Created before the try so the finally block can dispose it on every path.
                var kit_logic = CoreLogicFactory.Instance.GetKitLogicInterface(Project.Id);

                try
                {
                   // Booking happens before validation, so a number is reserved and saved locally
                   // even when one of the checks below then stops the letter.
                   SetOrSearchLetterNumber = await BookLetterNumberAsync(LocalDate);

                    // An empty or whitespace number from the server stops here, and no letter is
                    // created.
                    if (string.IsNullOrWhiteSpace(SetOrSearchLetterNumber))
                    {
                        await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Не присвоен внутренний номер, заполните все необходимые поля");
                       
                    }
                    else if (LocalDate > DateTime.Now)
                    {
                        await
                            LANROTODialog.Instace.PrismDialogLogic
                                .ShowInfoBlackDialog("Нельзя устанавливать дату дальше сегодняшнего дня");

                    }
                    else
                    {
                        // A blank theme falls back to a fixed default subject; a blank external
                        // number is sent as an empty string.
                        var letter_theme = string.IsNullOrWhiteSpace(LetterTheme)
                            ? "Основание для изменений комплекта"
                            : LetterTheme;
                        var ext_number = string.IsNullOrWhiteSpace(ExternalNumber) ? string.Empty : ExternalNumber;
                        // The FlowDocument is serialized to XAML and then converted to HTML, which
                        // is the body format passed to CreateLetterAsync.
                        var xaml_text = XamlWriter.Save(Text);
                        var html_text = HtmlFromXamlConverter.ConvertXamlToHtml(xaml_text);
                        var recipient = SenderOrRecipient;
                        var trimmed_letter_number = SetOrSearchLetterNumber.Trim();
                        // switch (1) with only a default label runs its body exactly once; the
                        // break at the end leaves it.
                        switch (1)
                        {
                            default:
                                try
                                {
                                    // Midnight means only a date was picked. Today's date becomes
                                    // the current time; any other day gets 12:00, so 2 March 00:00
                                    // becomes 2 March 12:00. Noon keeps the same calendar date
                                    // after ToUniversalTime for UTC offsets up to 12 hours.
                                    if (LocalDate.TimeOfDay == TimeSpan.Zero)
                                    {
                                        LocalDate = LocalDate.Date == DateTime.Now.Date
                                            ? DateTime.Now
                                            : LocalDate.AddHours(12);
                                    }

                                    // Creates an incoming BasisForChange letter with no linked ids
                                    // in the project's mailbox, using the trimmed booked number
                                    // and the date in UTC.
                                    await CoreLogicFactory.Instance.LettersLogic.CreateLetterAsync(
                                        CommonLetter.LType.BasisForChange, ext_number,
                                        CommonLetter.LDirection.Incoming, letter_theme, html_text, new int[] { }, Project.IdMailbox,
                                        recipient, string.Empty, trimmed_letter_number, LocalDate.ToUniversalTime(),
                                        true, default);

                                }
                                catch (FaultException<AccessDeniedException> access_e)
                                {
                                    // Each caught fault is only stored here and handled after the
                                    // try, so dialogs are shown outside the catch blocks.
                                    exception = access_e;
                                }
                                catch (FaultException<DateOfLetterIncorrectException> en)
                                {
                                    exception = en;
                                }
                                catch (FaultException<LetterNotBookedException> n)
                                {
                                    exception = n;
                                }

                              

                                // Dispatches on the stored fault; a null value means the create
                                // call succeeded.
                                switch (exception)
                                {
                                    case FaultException<AccessDeniedException> ae:
                                        await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                                            ae.Message);
                                        break;
                                    case FaultException<DateOfLetterIncorrectException> dofi:
                                        await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                                            dofi.Message);
                                        break;
                                    case FaultException<LetterNotBookedException> fe:
                                    {
                                        // For a not-booked fault, the entry is removed from saved
                                        // settings and from the listed numbers only if the list
                                        // contains it. Single throws unless exactly one entry in
                                        // each collection matches.
                                        if (booked_letter_numbers.Any(n => n.LetterNumber == SetOrSearchLetterNumber))
                                        {
                                            // Reloads the settings so the removal applies to the
                                            // latest saved state.
                                            letters_settings = GetState();
                                            var booked_data =
                                                letters_settings.BookedLetterData.Single(n =>
                                                    n.LetterNumber == SetOrSearchLetterNumber);
                                            letters_settings.BookedLetterData.Remove(booked_data);
                                            var data_number = booked_letter_numbers.Single(data =>
                                                data.LetterNumber == SetOrSearchLetterNumber);
                                            booked_letter_numbers.Remove(data_number);
                                            SafeState(letters_settings);
                                        }
                                        await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(fe.Message);
                                    }
                                        break;

                                   // Success path: the booking is now used, so it is deleted from
                                   // saved settings if present, and then the dialog is accepted.
                                   default:
                                        if (booked_letter_numbers != null)
                                        {
                                            if (GetState().BookedLetterData.Find(f => f.LetterNumber == SetOrSearchLetterNumber) !=null)
                                            {
                                                letters_settings = GetState();
                                                var booked_data = letters_settings.BookedLetterData.Single(
                                                    d => d.LetterNumber == SetOrSearchLetterNumber);
                                                letters_settings.BookedLetterData.Remove(booked_data);
                                                // FirstOrDefault can yield null here; Remove on the
                                                // collection then returns false and leaves the list
                                                // unchanged.
                                                var data_number = booked_letter_numbers.FirstOrDefault(data =>
                                                    data.LetterNumber == SetOrSearchLetterNumber);
                                                booked_letter_numbers.Remove(data_number);
                                                SafeState(letters_settings);
                                            }
                                        }

                                        Accept();
                                        break;
                                }
                                break;
                        }
                    }
                    
                }
                finally
                {
                    kit_logic?.Dispose();
                }
            
        }

      
        /// <summary>
        /// Loads the settings and creates the booking list if it is missing. It asks the server for
        /// a number for the UTC form of the date through
        /// ClientExceptionHandler.HandleMethodExceptions. It then records the number with that UTC
        /// date and saves before returning the number.
        /// </summary>
        private async Task<string> BookLetterNumberAsync(DateTime date_time)
        {
            letters_settings = GetState();

            if (letters_settings.BookedLetterData == null)
            {
                letters_settings.BookedLetterData = new System.Collections.Generic.List<LettersSettings.BookedData>();
            }

            var letters_logic = CoreLogicFactory.Instance.LettersLogic;

            var date_time_utc = date_time.ToUniversalTime();
            string booked_letter_number = await ClientExceptionHandler.HandleMethodExceptions(letters_logic.BookLetterNumberAsync(date_time_utc, default));

            letters_settings.BookedLetterData.Add(new LettersSettings.BookedData
            {
                LetterNumber = booked_letter_number,
                CreationDate = date_time_utc
            });
            SafeState(letters_settings);

            return booked_letter_number;
        }

        /// <summary>
        /// Reads the "LettersSettings" entries for the current user and returns a new empty
        /// LettersSettings when none exist. Single throws if more than one entry is stored.
        /// </summary>
        private LettersSettings GetState()
        {
            var states = local_settings.GetForCurrentUser<LettersSettings>("LettersSettings");
            return states == null || states.Length == 0 ? new LettersSettings() : states.Single();
        }

        /// <summary>
        /// Writes the settings back under the same "LettersSettings" key that GetState reads.
        /// </summary>
        private void SafeState(LettersSettings letters_settings)
        {
            if (letters_settings == null) throw new ArgumentNullException(nameof(letters_settings));
            local_settings.AddOrUpdateForCurrentUser("LettersSettings", letters_settings);
        }

        protected override bool CanAccept()
        {
            // Accept is never blocked by input checks here; all checks run in
            // CreateAndSendAnswerAsync.
            return true;
        }

        protected override void InitializeContent()
        {
            // The project arrives through the "Object1" dialog parameter; both later reads of
            // Project depend on it.
            Project = Parameters.GetValue<CommonProject>("Object1");
            Title = "Создание основания для изменений";
        }
    }
}

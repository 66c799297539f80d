/*
 * Drives a window that writes an outgoing basis-for-change letter for a project's mailbox. When
 * the add command runs, it first books a letter number from the letters service for the chosen
 * date and records that booking in the current user's local settings. It then checks the number
 * and date, converts the rich text to HTML and creates the letter. Each booking is kept both in
 * the in-memory BookedLetterNumbers list and in the persisted LettersSettings, and both are
 * cleared for the number once the letter is created or the server reports the number as not
 * booked. SetExternalWindow must be called before either command runs, since both close the window
 * through it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;

using ClientCommand;

using ClientExtensions.Contracts.ExternalWindow;

using ClientLogic;

using ClientWebConverter;

using CoreLogicC;

using Extensions;
using Extensions.CommonTypes.LetterType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Exceptions.Net;
using Extensions.LocalSettingsModels;

using Prism.Mvvm;

namespace ClientUserControls.ViewModels.Dialog.ProjectControl
{
    /// <summary>
    /// Implements the external-window contract, so the host hands in its window through
    /// SetExternalWindow and the view model titles, sizes and closes it.
    /// </summary>
    public class CreateKitLetterViewModel : BindableBase, IExternalWindowViewModel
    {
        #region Классность

        /// <summary>
        /// Per-user settings store read by GetState and written by SafeState; the LettersSettings
        /// entry stored under its type name holds bookings that outlive this window.
        /// </summary>
        private readonly ClientExtensions.Contracts.Logic.ILocalSettingsLogic local_settings;

        #endregion

        #region Свойства и команды

        #region ObservableCollection

        /// <summary>
        /// Numbers booked in this window and not yet used up. Any assignment to
        /// SetOrSearchLetterNumber clears it, so after a booking it holds just that one entry.
        /// </summary>
        ObservableCollection<LettersSettings.BookedData> booked_letter_numbers;
        public ObservableCollection<LettersSettings.BookedData> BookedLetterNumbers
        {
            get => booked_letter_numbers;
            set
            {
                booked_letter_numbers = value;
                RaisePropertyChanged();
            }
        }

        #endregion


        #region String

        private string set_or_search_letter_number;
        public string SetOrSearchLetterNumber
        {
            get => set_or_search_letter_number;
            set
            {
                set_or_search_letter_number = value;
                RaisePropertyChanged();
                // Every assignment drops the earlier entries, including the assignment that stores
                // a freshly booked number, so the caller adds the new booking right after it.
                booked_letter_numbers.Clear();
            }
        }

        #endregion


        #region DateTime

        DateTime local_date;
        public DateTime LocalDate
        {
            get => local_date;
            set
            {
                if (local_date == value)
                    return;
                // Future values are clamped to the current time, so a day after today is stored as
                // now; an equal value returns early without a change notification.
                local_date = (value > DateTime.Now) ? DateTime.Now : value;
                RaisePropertyChanged();
            }
        }

        #endregion


        #region Объекты классов

        /// <summary>
        /// Set by SetExternalWindow; both the close command and a successful send call Shutdown on
        /// it.
        /// </summary>
        IExternalWindow external_window;

        FlowDocument text;
        public FlowDocument Text
        {
            get => text;
            set
            {
                if (text == value)
                    return;
                text = value;
                RaisePropertyChanged();
            }
        }

        string external_number;
        public string ExternalNumber
        {
            get => external_number;
            set
            {
                if (external_number == value)
                    return;
                external_number = value;
                RaisePropertyChanged();
            }
        }

        string letter_theme;
        public string LetterTheme
        {
            get => letter_theme;
            set
            {
                if (letter_theme == value)
                    return;
                // Line breaks become spaces so the theme stays on one line; SenderOrRecipient is
                // handled the same way.
                letter_theme = value.Replace(Environment.NewLine, " ");
                RaisePropertyChanged();
            }
        }

        string sender_or_recipient;
        public string SenderOrRecipient
        {
            get => sender_or_recipient;
            set
            {
                if (sender_or_recipient == value)
                    return;
                sender_or_recipient = value.Replace(Environment.NewLine, " ");
                RaisePropertyChanged();
            }
        }         

        /// <summary>
        /// Working copy of the persisted letter settings, reloaded through GetState before each
        /// change and written back through SafeState.
        /// </summary>
        LettersSettings letters_settings;

        #endregion


        #region Свойства

        CommonProject project;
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


        #region Команды
        public IAsyncCommand AddLetterAsyncCommand { get; }

        public SyncCommand CloseWindowsCommand { get; }
        #endregion


        #endregion


        #region Конструкторы        

        /// <summary>
        /// Fills defaults: an empty document, the current time as the letter date and the current
        /// user's long full name as sender or recipient.
        /// </summary>
        public CreateKitLetterViewModel(CommonProject project)
        {
            Project = project;
            local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;            

            BookedLetterNumbers = new ObservableCollection<LettersSettings.BookedData>();
            Text = new FlowDocument();
            LocalDate = DateTime.Now;
            SenderOrRecipient = LANROTOGeneral.Instace.MyProfile.FullNameLong;


            AddLetterAsyncCommand = new AsyncCommand(async _ =>
            {
                await CreateAndSendAnswerAsync();
            });
            CloseWindowsCommand = new SyncCommand(() => external_window.Shutdown());
        }        
        #endregion


        #region Методы асинхронные
        /// <summary>
        /// Books a number, validates it, builds and creates the letter, then removes the used
        /// booking from both local records and closes the window. Every failure path shows a
        /// warning dialog and returns with the window still open.
        /// </summary>
        private async Task CreateAndSendAnswerAsync()
        {                    
            // The kit logic is scoped to the project and disposed when the block exits, including
            // on each early return.
            using (var kit_logic = CoreLogicFactory.Instance.GetKitLogicInterface(Project.Id))
            {
                // The number is booked on the server and saved to local settings before any
                // validation, so the booking stays recorded even when a later check stops the
                // send.
                SetOrSearchLetterNumber = await BookLetterNumberAsync(LocalDate);
                booked_letter_numbers.Add(new LettersSettings.BookedData
                {
                    LetterNumber = SetOrSearchLetterNumber,
                    CreationDate = LocalDate.ToUniversalTime()
                });
                // An empty or whitespace number from the service stops the send with a warning.
                if (string.IsNullOrWhiteSpace(SetOrSearchLetterNumber))
                {
                    await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(
                        ClientExtensions.Types.DialogControlName.DialogInner,
                        new ClientExtensions.Models.DialogBaseData(
                            "Предупреждение",
                            "Не присвоен внутренний номер, заполните все необходимые поля",
                            "Хорошо"));
                    return;
                }
                if (LocalDate > DateTime.Now)
                {
                    await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(
                                            ClientExtensions.Types.DialogControlName.DialogInner,
                                            new ClientExtensions.Models.DialogBaseData(
                                                "Предупреждение",
                                                "Нельзя устанавливать дату дальше сегодняшнего дня",
                                                "Хорошо"));
                    return;
                }                                 
                // A blank theme falls back to a fixed default theme text.
                var letter_theme = string.IsNullOrWhiteSpace(LetterTheme) ? "Основание для изменений комплекта" : LetterTheme;
                // The rich text is serialized to XAML and then converted to HTML, which becomes
                // the letter body sent to the server.
                var xaml_text = XamlWriter.Save(Text);
                var html_text =  HtmlFromXamlConverter.ConvertXamlToHtml(xaml_text);
                var recipient = SenderOrRecipient;
                // Only the value sent to the server is trimmed; the lookups in the fault handler
                // and in the cleanup below compare the untrimmed SetOrSearchLetterNumber.
                var trimmed_letter_number = SetOrSearchLetterNumber.Trim();

                try
                {
                    // A time of 00:00 means only a day was chosen. Today becomes the current time,
                    // and any earlier day becomes 12:00 of that day before it is converted to UTC.
                    if (LocalDate.TimeOfDay == TimeSpan.Zero)
                        LocalDate = LocalDate.Date == DateTime.Now.Date ? DateTime.Now : LocalDate.AddHours(12);

                    // Creates an outgoing basis-for-change letter with an empty id array in the
                    // project's mailbox, using the trimmed booked number and the date in UTC.
                    await CoreLogicFactory.Instance.LettersLogic.CreateLetterAsync(
                        CommonLetter.LType.BasisForChange,
                        null,
                        CommonLetter.LDirection.Outgoing,
                        letter_theme,
                        html_text,
                        new int[0],
                        Project.IdMailbox,
                        recipient,
                        string.Empty,
                        trimmed_letter_number,
                        LocalDate.ToUniversalTime(),
                        true,
                        CancellationToken.None);
                }
                catch (FaultException<AccessDeniedException> ex_access)
                {
                    // Access and date faults show the server's message and return, so the window
                    // stays open and the booking stays recorded.
                    await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(
                        ClientExtensions.Types.DialogControlName.DialogInner,
                        new ClientExtensions.Models.DialogBaseData(
                            "Предупреждение",
                            ex_access.Message,
                            "Хорошо"));
                    return;
                }
                catch (FaultException<DateOfLetterIncorrectException> ex_date)
                {
                    await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(
                        ClientExtensions.Types.DialogControlName.DialogInner,
                        new ClientExtensions.Models.DialogBaseData(
                            "Предупреждение",
                            ex_date.Message,
                            "Хорошо"));
                    return;
                }
                catch (FaultException<LetterNotBookedException> ex_booked)
                {
                    // When the server says the number is not booked, it is removed from the
                    // persisted settings and from the in-memory list. Single throws if the
                    // settings hold none or several entries with this number.
                    if (booked_letter_numbers.Any(n => n.LetterNumber == SetOrSearchLetterNumber))
                    {
                        letters_settings = GetState();

                        var booked_data = letters_settings.BookedLetterData.Single(data => data.LetterNumber == SetOrSearchLetterNumber);                        
                        letters_settings.BookedLetterData.Remove(booked_data);

                        var data_number = booked_letter_numbers.Single(data => data.LetterNumber == SetOrSearchLetterNumber);
                        booked_letter_numbers.Remove(data_number);

                        SafeState(letters_settings);
                    }

                    await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(
                        ClientExtensions.Types.DialogControlName.DialogInner,
                        new ClientExtensions.Models.DialogBaseData(
                            "Предупреждение",
                            ex_booked.Message,
                            "Хорошо"));
                    return;
                }

                // After a successful create the number is used up, so its booking is dropped from
                // local settings and from the in-memory list before the window closes.
                if (booked_letter_numbers.Count > 0)
                {
                    if (booked_letter_numbers != null)
                    {
                        // The settings are read once to look for the entry and again to edit them;
                        // both copies change only when the entry is still persisted.
                        var find_booked = GetState().BookedLetterData.Find(f => f.LetterNumber == SetOrSearchLetterNumber);

                        if (find_booked != null)
                        {
                            letters_settings = GetState();
                            var booked_data = letters_settings.BookedLetterData.Single(d => d.LetterNumber == SetOrSearchLetterNumber);                                
                            letters_settings.BookedLetterData.Remove(booked_data);

                            var data_number = booked_letter_numbers.Single(data => data.LetterNumber == SetOrSearchLetterNumber);
                            booked_letter_numbers.Remove(data_number);
                            SafeState(letters_settings);
                        }
                    }
                }
                external_window.Shutdown();
            }
        }

        /// <summary>
        /// Loads the settings and creates the booking list when it is absent. It then asks the
        /// letters service for a number for the date in UTC, appends that number with the same UTC
        /// date, saves the settings and returns the number.
        /// </summary>
        private async Task<string> BookLetterNumberAsync(DateTime date_time)
        {                        
            letters_settings = GetState();
            if (letters_settings.BookedLetterData == null)
            {
                letters_settings.BookedLetterData = new List<LettersSettings.BookedData>();
            }

            var letters_logic = CoreLogicFactory.Instance.LettersLogic;
            var date_time_utc = date_time.ToUniversalTime();
            var booked_letter_number = await letters_logic.BookLetterNumberAsync(date_time_utc, CancellationToken.None);
            
            letters_settings.BookedLetterData.Add(new LettersSettings.BookedData
            {
                LetterNumber = booked_letter_number,
                CreationDate = date_time_utc
            });

            SafeState(letters_settings);

            return booked_letter_number;
        }
        #endregion


        #region Методы конвертации

        /// <summary>
        /// Returns a new empty settings object when none is stored for the current user; Single
        /// throws if several entries are stored under the name.
        /// </summary>
        private LettersSettings GetState()
        {
            var settings = local_settings.GetForCurrentUser<LettersSettings>(nameof(LettersSettings));

            if (settings == null || settings.Length == 0)
                return new LettersSettings();
            return settings.Single();
        }

        /// <summary>
        /// Writes the settings under the type name, adding or replacing the stored entry; a null
        /// argument throws ArgumentNullException.
        /// </summary>
        private void SafeState(LettersSettings letters_settings)
        {
            if (letters_settings == null)
                throw new ArgumentNullException(nameof(letters_settings));

            local_settings.AddOrUpdateForCurrentUser(nameof(LettersSettings), letters_settings);
        }
        #endregion

        #region IExternalWindowViewModel
        public void Dispose()
        {
        }

        /// <summary>
        /// Keeps the host window for later Shutdown calls and gives it a title, an 800 by 700 size
        /// and a centred start position.
        /// </summary>
        public void SetExternalWindow(IExternalWindow external_window)
        {
            this.external_window = external_window;
            this.external_window.Title = "Создание основания для изменений";
            this.external_window.Width = 800;
            this.external_window.Height = 700;
            this.external_window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
        #endregion
    }
}

/*
 * Represents one letter in a list as a bindable row holding the CommonLetter, a checked state, a
 * direction label and a short plain-text preview of the body. The constructor starts loading the
 * preview without awaiting it, so Body stays null until the load completes and raises its
 * notification. OpenLetterCommand shows the letter in an external dialog, passing Mail under the
 * key "Object1".
 */
using System.Threading.Tasks;
using Extensions.CommonTypes;
using Prism.Mvvm;
using Extensions.CommonTypes.LetterType;
using Extensions.Interfaces.Logic.MainServer;
using CoreLogicC;
using ClientLogic;
using ClientLogic.PublicLogic;
using System.Threading;
using System.Windows.Documents;
using Prism.Services.Dialogs;
using ClientDialogControl;
using Extensions;
using ClientExtensions.Helpers;
using ClientWebConverter;

namespace ClientUserControls.ViewModels.CommonItem
{
    public class KitLetterElement : BindableBase
    {
        private CommonLetter mail;
        private bool? is_checked;
        private bool is_visible;
        private string body;
        private string direction_name;
        private bool is_opened;

        public CommonLetter Mail
        {
            get => this.mail;
            set
            {
                this.mail = value;
                this.RaisePropertyChanged();
            }
        }

        public bool? IsChecked
        {
            get => this.is_checked;
            set
            {
                this.is_checked = value;
                this.RaisePropertyChanged();
            }
        }

        public bool IsVisible
        {
            get => this.is_visible;
            set
            {
                this.is_visible = value;
                this.RaisePropertyChanged();
            }
        }

        public string Body
        {
            get => this.body;
            set
            {
                // Every assignment passes through TruncateRight(7500), whatever its source.
                this.body = value.TruncateRight(7500);
                this.RaisePropertyChanged();
            }
        }

        public string DirectionName
        {
            get => this.direction_name;
            set
            {
                this.direction_name = value;
                this.RaisePropertyChanged();
            }
        }

        public bool IsOpened
        {
            get => this.is_opened;
            set
            {
                this.is_opened = value;
                this.RaisePropertyChanged();
            }
        }

        public ClientCommand.IAsyncCommand OpenLetterCommand { get; }

        public KitLetterElement(CommonLetter letter, bool is_checked)
        {
            this.IsOpened = false;
            this.IsVisible = true;
            this.Mail = letter;
            // Only the Incoming direction gets the first label; every other direction value gets
            // the second.
            this.DirectionName = this.Mail.Direction == CommonLetter.LDirection.Incoming ? "Входящее" : "Исходящее";
            this.IsChecked = is_checked;

            // The body load starts only after Mail is assigned, because GetLetterBodyAsync reads
            // Mail.Id.
            GeneralClass.ForgetSafelyLimit(async () => await this.GetLetterBodyAsync(), true);

            this.OpenLetterCommand = new ClientCommand.AsyncCommand(
                async _ =>
                {
                    DialogParameters parameters = new DialogParameters();
                    parameters.Add("Object1", Mail);
                    await LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog("ElementShowLetterContentView", CancellationToken.None, parameters);
                });
        }

        private async Task GetLetterBodyAsync()
        {
            ILettersLogic letter_logic = CoreLogicFactory.Instance.LettersLogic;

            // The body is fetched by letter Id with no cancellation. The HTML is converted to
            // XAML, then parsed into a FlowDocument, so a TextRange over the whole document yields
            // its plain text.
            var body = await ClientExceptionHandler.HandleMethodExceptions(letter_logic.GetBodyLetterByIdAsync(this.Mail.Id, CancellationToken.None));
            body = HtmlToXamlConverter.ConvertHtmlToXaml(body, true);

            var doc = body.FormatedStringToFlowDocument();
            // Trailing newlines are trimmed and the preview is cut to 50 characters before the
            // Body setter applies its own 7500-character limit.
            this.Body = new TextRange(doc.ContentStart, doc.ContentEnd).Text.TrimEndNewLine().TruncateRight(50);
        }
    }
}

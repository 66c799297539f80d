/*
 * Hosts the rich-text letter editor. A FlowDocument bound through BodyDocument becomes the
 * editor's document. Either the command or the converter button rewrites the whole text through
 * GeneralClass.KeymapConverter. Font size choices and AttachmentVisibility are exposed as bindable
 * dependency properties.
 */
using ClientCommand;
using ClientExtensions.Helpers.MessageConverter;
using Extensions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ClientUserControls.Views.Letters.ComposeLetterItems
{
    public partial class EditorView : UserControl
    {
        /// <summary>
        /// Registered with a change callback so that each new non-null value is pushed into the
        /// editor; without the callback, binding a document would only store it in this property.
        /// </summary>
        public static readonly DependencyProperty BodyDocumentProperty = DependencyProperty.Register("BodyDocument", typeof(FlowDocument), typeof(EditorView), new PropertyMetadata(default(FlowDocument), OnBodyDocumentChanged));

        /// <summary>
        /// The default array is a single instance shared by every EditorView that doesn't set its
        /// own value, so editing its elements in place changes them for all of those views.
        /// </summary>
        public static readonly DependencyProperty FontSizesProperty = DependencyProperty.Register("FontSizes", typeof(double[]), typeof(EditorView), new PropertyMetadata(new double[] { 8, 10, 12, 14, 16, 18, 20, 22, 24 }));
        public static readonly DependencyProperty AttachmentVisibilityProperty = DependencyProperty.Register("AttachmentVisibility", typeof(Visibility), typeof(EditorView), new PropertyMetadata(Visibility.Visible));

        static double[] font_sizes;

        public SyncCommand ReverseTextMessageCommand { get; }

        public EditorView()
        {
            InitializeComponent();
            ReverseTextMessageCommand = new SyncCommand(ReverseTextMessage);
            // Subscribed after InitializeComponent, which assigns the named button field; before
            // that call the field would still be null.
            KeymapKonverterButton.Click += KeymapKonverterButton_Click;
        }
        private void KeymapKonverterButton_Click(object sender, RoutedEventArgs e)
        {
            ReverseTextMessage();
        }

        public FlowDocument BodyDocument
        {
            get { return (FlowDocument)GetValue(BodyDocumentProperty); }
            set { SetValue(BodyDocumentProperty, value); }
        }

        /// <summary>
        /// The bound document (the view model's letter text) becomes the editor's document, so what
        /// the user types is written into it. A null one (the view model letting it go) leaves the
        /// editor as it is.
        /// </summary>
        private static void OnBodyDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is FlowDocument document)
                ((EditorView)d).LetterText.Document = document;
        }

        public double[] FontSizes
        {
            get { return (double[])GetValue(FontSizesProperty); }
            set { SetValue(FontSizesProperty, value); }
        }

        public Visibility AttachmentVisibility
        {
            get { return (Visibility)GetValue(AttachmentVisibilityProperty); }
            set { SetValue(AttachmentVisibilityProperty, value); }
        }
        public void ReverseTextMessage()
        {
            FlowDocument document = LetterText.Document;
            // Only the plain text is read, and if it is empty the document is left untouched.
            string txt = new TextRange(document.ContentStart, document.ContentEnd).Text;
            if (txt.Length > 0)
            {
                MessageConverter msg = new MessageConverter();
                Paragraph para = new Paragraph();
                para.Inlines.Add(new Run(GeneralClass.KeymapConverter(msg.TrimWhiteSpacesTabsNewLines(txt))));
                // All existing blocks, along with their formatting, are replaced by one paragraph
                // holding a single run of the trimmed, converted text.
                document.Blocks.Clear();
                document.Blocks.Add(para);
                // Focus is given first so that the caret moved to the document end shows where
                // typing resumes.
                LetterText.Focus();
                LetterText.CaretPosition = LetterText.CaretPosition.DocumentEnd;
            }
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ClientUserControls.Controls
{
    /// <summary>
    /// Shows a ready message document read-only with its links clickable; the document is bound
    /// through Message, since RichTextBox.Document cannot be bound.
    /// </summary>
    public sealed class MessageManagerFlowDocumentMessage : RichTextBox
    {
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
            nameof(Message), typeof(FlowDocument), typeof(MessageManagerFlowDocumentMessage),
            new PropertyMetadata(null, (d, e) => ((MessageManagerFlowDocumentMessage)d).Document = (FlowDocument)e.NewValue ?? new FlowDocument()));

        public FlowDocument Message
        {
            get => (FlowDocument)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        public MessageManagerFlowDocumentMessage()
        {
            IsReadOnly = true;
            IsDocumentEnabled = true;
        }
    }
}

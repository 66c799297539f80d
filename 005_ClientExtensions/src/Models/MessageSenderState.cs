/*
 * Parameter object passed to the editor's command: which RichTextBox event happened and, for
 * document-related events, the FlowDocument. The state-only constructor leaves Document and
 * TextFromBuffer null, as for read marking and image paste.
 */
using System.Windows.Documents;
using ClientExtensions.Types;

namespace ClientExtensions.Models;

public class MessageSenderState
{
    private readonly RichTextBoxBehaviorEventStateType state;
    public RichTextBoxBehaviorEventStateType State => state;

    private readonly FlowDocument document;
    public FlowDocument Document => document;

    private readonly string text_from_buffer;
    public string TextFromBuffer => text_from_buffer;

    public MessageSenderState(RichTextBoxBehaviorEventStateType state)
        => this.state = state;

    public MessageSenderState(RichTextBoxBehaviorEventStateType state, FlowDocument document, string text_from_buffer = default)
    {
        this.state = state;
        this.document = document;
        this.text_from_buffer = text_from_buffer;
    }
}

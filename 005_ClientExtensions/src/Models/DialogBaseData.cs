/*
 * Immutable text and options for a dialog: title, message, button captions and whether to close on
 * click. Anything not passed stays null or false.
 */
using System.Windows.Controls;

namespace ClientExtensions.Models;
public sealed class DialogBaseData
{
    private readonly string title;
    public string Title => title;

    private readonly string message;
    public string Message => message;

    private readonly string accept_button_name;
    public string AcceptButtonName => accept_button_name;

    private readonly string cancel_button_name;
    public string CancelButtonName => cancel_button_name;

    private readonly bool close_on_click;
    public bool CloseOnClick => close_on_click;

    /// <summary>
    /// A title-only call such as DialogBaseData("x") binds to this constructor, because C# prefers
    /// the overload without omitted optional parameters; the message and button names stay null.
    /// </summary>
    public DialogBaseData(string title)
        => this.title = title;

    public DialogBaseData(string title, bool close_on_click = false)
        : this(title)
    {
        this.close_on_click = close_on_click;
    }

    public DialogBaseData(string title, string message, string accept_button_name, string cancel_button_name = default, bool close_on_click = default)
    {
        this.title = title;
        this.message = message;
        this.accept_button_name = accept_button_name;
        this.cancel_button_name = cancel_button_name;
        this.close_on_click = close_on_click;
    }
}

using ClientExtensions.Contracts.Letters;
using Extensions.CommonTypes.LetterType;
using Prism.Events;

namespace ClientUserControls.Events.Letters
{
    /// <summary>
    /// Класс события выбора почтового ящика
    /// </summary>
    public class SelectedMailboxEvent : PubSubEvent<ViewModels.Letters.MailboxViewModel> { }
    /// <summary>
    /// Класс события выбора папки
    /// </summary>
    class SelectedFolderEvent : PubSubEvent<IFolder> { }
    /// <summary>
    /// Класс события выбора письма
    /// </summary>
    class SelectedLetterItemEvent : PubSubEvent<(int id, CommonLetter letter)> { }
    /// <summary>
    /// Класс события очистки списка сообщений
    /// </summary>
    class OnClearFolderSelectionEvent : PubSubEvent { }
    /// <summary>
    /// Класс события отправки номера письма
    /// </summary>
    class AutoTextBoxGetLetterNumberButtonEvent : PubSubEvent<string> { }
    /// <summary>
    /// Класс открытия диалога
    /// </summary>
    class OpenAppDialogEvent : PubSubEvent<bool> { }
    /// <summary>
    /// Класс закрытия диалога
    /// </summary>
    class CloseAppDialogEvent : PubSubEvent<bool> { }
}

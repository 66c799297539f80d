/*
 * Edit-message state: owner id, edited message id and edit flag, channel flag, edit command and a
 * sent event.
 */
using System;
using ClientCommand;

namespace ClientExtensions.Contracts.Chats;

public interface IEditMessageSender
{
    int IdOwner { get; }
    int IdEditMessage { get; set; }
    SyncCommand MessageEditCommand { get; }
    bool IsChannelMessage { get; }
    bool IsEditMessage { get; set; }

    event EventHandler OnMessageSent;
}

/*
 * Chooses the data template for a mailbox search result by its mailbox type: user mailboxes get
 * UserMailboxTemplate, project mailboxes get ProjectMailboxTemplate. Items that are not
 * CommonMailbox get null, and any other mailbox type throws ArgumentOutOfRangeException.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Extensions.CommonTypes.LetterType;

namespace ClientExtensions.Helpers
{
  public class
    UserOrProjectSearchMailboxTemplateSelector : DataTemplateSelector
  {
    public DataTemplate UserMailboxTemplate { get; set; }
    public DataTemplate ProjectMailboxTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      return item is CommonMailbox mail_box
        ? mail_box.MailBoxType switch
        {
          CommonMailbox.EMailBoxType.User => UserMailboxTemplate,
          CommonMailbox.EMailBoxType.Project => ProjectMailboxTemplate,
          _ => throw new ArgumentOutOfRangeException()
        }
        : null;
    }
  }
}

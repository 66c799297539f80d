namespace ClientUserControls.Models.Letters
{
    /// <summary>
    /// Where a mailbox's folders are shown: the mailbox tree lists all of them, a new letter can be
    /// filed only in a folder with a direction (incoming or outgoing).
    /// </summary>
    public enum MailboxFoldersByContext
    {
        Mailbox,
        ComposeLetter
    }
}

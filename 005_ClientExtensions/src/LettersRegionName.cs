/*
 * Holds the region name strings for mailboxes, the letters list and a single letter.
 */
namespace ClientExtensions
{
    public static class LettersRegionName
    {
        public const string Mailboxes = "MailboxesRegion";
        public const string LettersList = "LettersListRegion";
        public const string Letter = "LetterRegion";
    }
}

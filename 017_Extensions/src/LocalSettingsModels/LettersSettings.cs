/*
 * Stores letter client settings: an outgoing-notification flag, booked letter numbers with
 * creation dates, and the expanded and pinned id lists that satisfy IExpandedItems and
 * IPinnedItems. All lists are null until assigned.
 */
using Extensions.Interfaces.Settings;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Extensions.LocalSettingsModels
{
    /// <summary>
    /// Настройка клиента Документооборота
    /// </summary>
    public sealed class LettersSettings : IExpandedItems, IPinnedItems
    {
        public int Id { set; get; }
        public bool IsNotifyOutgoing { set; get; }
        public List<BookedData> BookedLetterData { set; get; }
        /// <summary>
        /// Obsolete; its message says processed statements are controlled by the server.
        /// </summary>
        [Obsolete("Не используется. Обработанные заявления контролируются сервером.")]
        public HashSet<int> ProcessedStatementLetters { set; get; }

        public IList<int> ExpandedItemsList { set; get; }

        /// <summary>
        /// Ids of pinned mailboxes, implementing IPinnedItems.
        /// </summary>
        public IList<int> PinnedItemsList { set; get; }

        public sealed class BookedData
        {
            public string LetterNumber { set; get; }
            public DateTime CreationDate { set; get; }
        }


    }
}

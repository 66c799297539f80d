/*
 * Carries the paging position of a message search result: the current page and the page count,
 * both fixed at construction. The two To… methods downcast the same object with "as" to a private-
 * or project-search result, so each returns null when the object is of the other type.
 */
using System;
using Extensions.CommonTypes.ChatType;

namespace Extensions.AbstractClasses
{
    [Serializable]
    public class BaseSearchMessageResult
    {
        /// <summary>Текущая страница</summary>
        private readonly ushort current_page;

        /// <summary>Количество страниц</summary>
        private readonly ushort page_count;

        protected BaseSearchMessageResult(ushort current_page, ushort page_count)
        {
            this.current_page = current_page;
            this.page_count = page_count;
        }

        /// <summary>Текущая страница</summary>
        public ushort CurrentPage
        {
            get => current_page;
        }

        /// <summary>Количество страниц</summary>
        public ushort PageCount
        {
            get => page_count;
        }

        public override string ToString()
        {
            // Example: page 2 of 5 prints "current_page: 2, page_count: 5".
            return $"{nameof(current_page)}: {current_page}, {nameof(page_count)}: {page_count}";
        }

        public CommonSearchPrivateMessageResult ToCommonSearchPrivateMessageResult()
        {
            return this as CommonSearchPrivateMessageResult;
        }

        public CommonSearchProjectMessageResult ToCommonSearchProjectMessageResult()
        {
            return this as CommonSearchProjectMessageResult;
        }
    }
}

/*
 * Keeps an integer counter per MainPageName. A page not yet seen starts at zero, and each increase
 * or decrease returns the updated value.
 */
using Extensions.Enums.FrontEnd;
using System;
using System.Collections.Generic;

namespace ClientLogic.PrivateLogic.Notification
{
    internal sealed class MainMenuNotification
    {
        private readonly Dictionary<MainPageName, int> notifications =
            new Dictionary<MainPageName, int>();

        public MainMenuNotification() {}

        public int IncreaseCounter(MainPageName main_page_name)
        {
            if (!notifications.ContainsKey(main_page_name)) notifications.Add(main_page_name, 0);

            notifications[main_page_name]++;

            return GetCounter(main_page_name);
        }

        public int DecreaseCounter(MainPageName main_page_name)
        {
            // Decreasing a page that was never counted gives -1, and later decreases keep going
            // below zero.
            if (!notifications.ContainsKey(main_page_name)) notifications.Add(main_page_name, 0);

            notifications[main_page_name]--;

            return GetCounter(main_page_name);
        }

        /// <summary>
        /// Both public callers insert the key before calling, so within this class the lookup
        /// always finds it.
        /// </summary>
        private int GetCounter(MainPageName main_page_name)
        {
            if (!notifications.ContainsKey(main_page_name)) 
                throw new InvalidOperationException("Does not contain key MainPageName");

            if (notifications.TryGetValue(main_page_name, out int counter)) return counter;

            throw new InvalidOperationException("Does not contain key MainPageName");
        }
    }
}

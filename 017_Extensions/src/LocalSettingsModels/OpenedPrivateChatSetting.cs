/*
 * Stores an opened private chat by user id and is marked obsolete. UserId accepts only positive
 * values, and 0 or below throws ArgumentOutOfRangeException, yet a new object holds 0 until set.
 */
using System;

namespace Extensions.LocalSettingsModels
{
    [Obsolete("Петров П. 10.11.23")]
    public sealed class OpenedPrivateChatSetting
    {
        private int user_id;

        public int Id { get; set; }
        public int UserId 
        { 
            get => user_id; 
            set
            {
                if(value<=0)
                    throw new ArgumentOutOfRangeException("user_id out of range");

                user_id = value;
            }
        }

        public OpenedPrivateChatSetting() { }
        
    }
}

/*
 * Serializable record of one time for fun entry, with the same id, user id, timestamp and TimeSpan
 * shape as CommonTardiness.
 */
using System;

namespace Extensions.CommonTypes.ControlPanel {
    [System.Serializable]
    public class CommonTimeForFun {
        private readonly int id;
        private readonly int id_user;
        private readonly DateTime date_time;
        private readonly TimeSpan value;
        /// <summary>
        /// Values are stored as given with no checks, and DateTime comes back in whatever kind it
        /// was passed.
        /// </summary>
        public CommonTimeForFun(int id, int id_user, DateTime date_time, TimeSpan value) {
            this.id = id;
            this.id_user = id_user;
            this.date_time = date_time;
            this.value = value;
        }
        public int Id {
            get => id;
        }
        public int IdUser {
            get => id_user;
        }
        public DateTime DateTime {
            get => date_time;
        }
        public TimeSpan Value {
            get => value;
        }
    }
}

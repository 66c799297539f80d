/*
 * Serializable record of one tardiness entry: its id, the user's id, a timestamp and the length of
 * the delay as a TimeSpan.
 */
using System;

namespace Extensions.CommonTypes.ControlPanel {
    /// <summary>
    /// Тип представляет данные Опоздания
    /// </summary>
    [System.Serializable]
    public class CommonTardiness {
		private readonly int id;
        private readonly int id_user;
        private readonly DateTime date_time;
        private readonly TimeSpan value;
        /// <summary>
        /// Nothing is validated, so zero, negative or duplicate ids and negative durations pass
        /// through as given. DateTime is returned without the local conversion that
        /// CommonWorkingWithFiles applies.
        /// </summary>
        public CommonTardiness(int id, int id_user, DateTime date_time, TimeSpan value) {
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

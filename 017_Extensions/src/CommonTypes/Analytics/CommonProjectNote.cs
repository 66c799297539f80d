using System;
using Extensions.AbstractClasses;

namespace Extensions.CommonTypes.Analytics {
    /// <summary>
    /// Информация по проекту (использующаяся для формирования отчета для ГИП)
    /// </summary>
    [Serializable]
    public class CommonProjectNote : BaseNote {
        private readonly int id_project;

        /// <summary>
        /// Adds only the project id to the base note. id_user may be null and is passed on
        /// unchanged.
        /// </summary>
        public CommonProjectNote(int id, int id_project, int? id_user, string note, DateTime date_time)
        : base(id, id_user, note, date_time) {
            this.id_project = id_project;
        }

        public int IdProject {
            get => id_project;
        }
    }
}

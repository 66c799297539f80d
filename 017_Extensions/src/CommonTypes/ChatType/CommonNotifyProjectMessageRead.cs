/*
 * Immutable serializable notice that a user has read a project message, identified by project,
 * user and message ids. The constructor rejects any id that is zero or negative, so every instance
 * holds three positive ids.
 */
using System;

namespace Extensions.CommonTypes.ChatType {
    [System.Serializable]
    public sealed class CommonNotifyProjectMessageRead {
        private readonly int id_project;
        private readonly int id_user;
        private readonly int id_project_message;
        public CommonNotifyProjectMessageRead(int id_project, int id_user, int id_project_message) {
            // The checks run in parameter order, so when several ids are bad the exception names
            // the first one: arguments (0, 0, 5) report id_project.
            if (id_project <= 0) throw new ArgumentOutOfRangeException(nameof(id_project));

            if (id_user <= 0) throw new ArgumentOutOfRangeException(nameof(id_user));

            if (id_project_message <= 0) throw new ArgumentOutOfRangeException(nameof(id_project_message));

            this.id_project = id_project;
            this.id_user = id_user;
            this.id_project_message = id_project_message;
        }
        public int IdProject {
            get => id_project;
        }
        public int IdUser {
            get => id_user;
        }
        public int IdProjectMessage {
            get => id_project_message;
        }
        public override string ToString() {
            return $"{nameof(id_project)}: {id_project}, {nameof(id_user)}: {id_user}, {nameof(id_project_message)}: {id_project_message}";
        }
    }
}

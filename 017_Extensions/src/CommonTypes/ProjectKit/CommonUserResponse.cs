/*
 * Holds one user's questions and answers on a letter together with the edit date; every value is
 * stored exactly as passed, with no checks.
 */
using System;

namespace Extensions.CommonTypes.ProjectKit {
    [Serializable]
    public class CommonUserResponse {
        private readonly int id, id_letter, id_user;
        private readonly DateTime edit_date;
        private readonly string questions, answers;

        public CommonUserResponse(int id, int id_letter, int id_user, DateTime edit_date, string questions, string answers) {
            this.id = id;
            this.id_letter = id_letter;
            this.id_user = id_user;
            this.edit_date = edit_date;
            this.questions = questions;
            this.answers = answers;
        }

        public int Id => id;
        public int IdLetter => id_letter;
        public int IdUser => id_user;
        /// <summary>
        /// Returned as stored, with no local-time conversion, unlike the kit and approval history
        /// dates.
        /// </summary>
        public DateTime EditDate => edit_date;
        public string Questions => questions;
        public string Answers => answers;
    }
}

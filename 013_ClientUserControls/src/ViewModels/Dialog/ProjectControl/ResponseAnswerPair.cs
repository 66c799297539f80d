/*
 * Holds one editable remark (Questions) and its answer for a letter. A pair is either loaded from
 * a stored CommonUserResponse or is an empty entry that is not yet saved. Which constructor built
 * the pair decides what SendChangesCommand does: a loaded pair sends an edit through kit_logic, an
 * empty pair adds a new response. The property setters only store and notify, so nothing is sent
 * until the command runs.
 */
using ClientCommand;
using Extensions;
using Extensions.CommonTypes.ProjectKit;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Mvvm;
using System;

namespace ClientUserControls.ViewModels.Dialog.ProjectControl
{
    public class ResponseAnswerPair : BindableBase
    {
        private int? id_user;
        private int? id_letter;
        private string answers;
        private string questions;
        private int? id;
        private DateTime? edit_date;
        public int? IdUser
        {
            get => id_user;
            set
            {
                id_user = value;
                RaisePropertyChanged(nameof(IdUser));
            }
        }
        public int? IdLetter
        {
            get => id_letter;
            set
            {
                id_letter = value;
                RaisePropertyChanged(nameof(IdLetter));
            }
        }
        public string Answers
        {
            get => answers;
            set
            {
                answers = value;
                RaisePropertyChanged(nameof(Answers));
            }
        }
        public string Questions
        {
            get => questions;
            set
            {
                questions = value;
                RaisePropertyChanged(nameof(Questions));
            }
        }
        public DateTime? EditDate
        {
            get => edit_date;
            set
            {
                edit_date = value;
                RaisePropertyChanged(nameof(EditDate));
            }
        }
        public int? Id
        {
            get => id;
            set
            {
                id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }
        public IAsyncCommand SendChangesCommand { get; }
        public ResponseAnswerPair(CommonUserResponse response, IKitLogic kit_logic)
        {
            IdLetter = response.IdLetter;
            IdUser = response.IdUser;
            Answers = response.Answers;
            Questions = response.Questions;
            EditDate = response.EditDate;
            Id = response.Id;
            SendChangesCommand = new AsyncCommand(async (o) =>
            {
                // An edit is sent only for a stored pair whose remark is non-empty and whose
                // remark or answer differs from the response captured at construction, not from
                // the last value sent. For example, a pair built with "A"/"B" whose Answers is
                // then set to "C" sends (Id, "A", "C"). Setting Answers back to "B" sends nothing.
                if (Id != null&&!string.IsNullOrEmpty(Questions) && (Questions != response.Questions || Answers != response.Answers))
                {
                    await kit_logic.EditUsersResponsesAsync((int)Id,Questions,Answers);
                }
            });
        }
		public ResponseAnswerPair(int id_letter, IKitLogic kit_logic)
		{
			IdLetter = id_letter;
			// Id stays null, which RemarkAndAnswerLetter uses to tell this entry apart from stored
			// ones.
			IdUser = null;
			Answers = "";
			Questions = "";
			EditDate = null;
			Id = null;
			SendChangesCommand = new AsyncCommand(async (o) =>
			{
				// Only a non-empty remark is added, with the letter id given to this constructor,
				// and the answer may be empty. Nothing here sets Id afterwards;
				// RemarkAndAnswerLetter replaces this pair when kit_logic raises
				// OnCreateUserResponse.
				if (!string.IsNullOrEmpty(Questions))
				{
                    await kit_logic.AddUsersResponsesAsync(id_letter, Questions, Answers);
				}
			});
		}
	}
}

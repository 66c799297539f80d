using ClientCommand;
using Prism.Mvvm;
using System;
using System.Threading.Tasks;
using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.Interfaces.Logic.MainServer;
using CoreLogicC;
using System.Threading;
using ClientLogic.PublicLogic;

namespace ClientUserControls.ViewModels.Analytics.CommonItems
{
	/// <summary>
	/// Представляет из себя вью-модель элемента примечаний
	/// </summary>
	public class NoteElement:BindableBase
	{
		/// <summary>
		/// Примечание
		/// </summary>
		public CommonProjectNote ElementNote
		{
			get => element_note;
			set
			{
				element_note = value;
				RaisePropertyChanged(nameof(ElementNote));
			}
		}
		/// <summary>
		/// Текст примечания
		/// </summary>
		public string Note
		{
			get => note;
			set
			{
				note = value;
				RaisePropertyChanged(nameof(Note));
			}
		}
		/// <summary>
		/// Может ли текущий пользователь редактировать и удалять примечание
		/// </summary>
		public bool CanUserWorkWithNote
		{
			get => can_user_work_with_note;
			set
			{
				can_user_work_with_note = value;
				RaisePropertyChanged(nameof(CanUserWorkWithNote));
			}
		}
		/// <summary>
		/// Команда для редактирования примечания
		/// </summary>
		public IAsyncCommand EditNoteCommand { get; }
		/// <summary>
		/// Команда для удаления примечания
		/// </summary>
		public IAsyncCommand DeleteNoteCommand { get; }
		/// <summary>
		/// Создаёт экземпляр класса <see cref="NoteElement" />
		/// </summary>
		/// <param name="element_note">Примечание</param>
		/// <param name="logic">Логика обращений к серверу</param>
		public NoteElement(CommonProjectNote element_note, object logic)
		{
			// A null element_note throws here, since its Note is read on the next line.
			ElementNote = element_note;
			// The text is copied into its own property so edits can be compared with, and rolled
			// back to, ElementNote.Note.
			Note = ElementNote.Note;

			//Определяем какой логикой работать в зависимости от того, откуда пользователь пришел 
			if (logic is IProjectByGipLogic gip_logic)
			{
				project_by_gip_logic = gip_logic;
			}
			else if (logic is IProjectStageByMonthLogic month_logic)
			{
				project_stage_by_month_logic = month_logic;
			}

			// Both commands can run only while CanUserWorkWithNote is true; it starts false and
			// nothing here sets it.
			EditNoteCommand = new AsyncCommand(async _ => await EditNoteAsync(), _ => CanUserWorkWithNote);
			DeleteNoteCommand = new AsyncCommand(async _ => await DeleteNoteAsync(), _ => CanUserWorkWithNote);
		}

		/// <summary>
		/// Редактирует примечание
		/// </summary>
		private async Task EditNoteAsync()
        {
			// Blank text and unchanged text are skipped, so no server request is made for them.
			if (String.IsNullOrWhiteSpace(Note) || Note == ElementNote.Note) return;
			// When both logics are set the month logic wins, though the constructor never sets
			// both.
			if(project_stage_by_month_logic != null)
            {
				// When the request fails, the text shown goes back to the stored note.
				await ClientExceptionHandler.HandleMethodExceptions(project_stage_by_month_logic.EditProjectNoteAsync(ElementNote.Id, Note, CancellationToken.None), task_after_catch: async () => { Note = ElementNote.Note; });
            }
			else if(project_by_gip_logic != null)
            {
				await ClientExceptionHandler.HandleMethodExceptions(project_by_gip_logic.EditProjectNoteAsync(ElementNote.Id, Note, CancellationToken.None), task_after_catch: async () => { Note = ElementNote.Note; });
			}
			// The text the server took becomes the stored note; after a failure Note is the stored
			// text again, so nothing changes.
			ElementNote = new CommonProjectNote(ElementNote.Id, ElementNote.IdProject, ElementNote.IdUser, Note, ElementNote.DateTime);
        }

		/// <summary>
		/// Удаляет примечание
		/// </summary>
		private async Task DeleteNoteAsync()
		{
			// Only the server request is made here; the element itself is not removed from any
			// list.
			if(project_stage_by_month_logic != null)
            {
				await ClientExceptionHandler.HandleMethodExceptions(project_stage_by_month_logic.DeleteProjectNoteAsync(ElementNote.Id, CancellationToken.None));
            }
			else if (project_by_gip_logic != null)
			{
				await ClientExceptionHandler.HandleMethodExceptions(project_by_gip_logic.DeleteProjectNoteAsync(ElementNote.Id, CancellationToken.None));
			}
		}

		#region Переменные

		/// <summary>
		/// Примечание
		/// </summary>
		private CommonProjectNote element_note;
		/// <summary>
		/// Текст примечания
		/// </summary>
		private string note;
		/// <summary>
		/// Имеет ли текущий пользователь право редактировать и удалять примечание
		/// </summary>
		private bool can_user_work_with_note;
		/// <summary>
		/// Логика обращений к серверу проектов ГИП
		/// </summary>
		private readonly IProjectByGipLogic project_by_gip_logic;
		/// <summary>
		/// Логика обращений к серверу проектов по месяцам
		/// </summary>
		private readonly IProjectStageByMonthLogic project_stage_by_month_logic;

		#endregion
	}
}

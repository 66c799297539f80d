/*
 * Keeps the remarks and answers attached to one letter of a project kit and reports whether all of
 * them are answered. LoadPairsForSelectedMailAsync, started from the constructor, fetches the
 * stored responses and appends one empty ResponseAnswerPair for entering a new remark. Only after
 * that does it subscribe to the create, change and delete events of kit_logic. Those handlers keep
 * the collection in step, each holding the shared semaphore so they run one at a time, and each
 * recomputes IsReadOnly and IsAllRemarkHaveAnswers through CheckAnswers. OpenLetter shows the
 * letter itself in a separate window.
 */
using ClientCommand;
using ClientLogic;
using ClientExtensions.Contracts.ExternalWindow;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ClientExtensions.Contracts.Logic;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.LetterType;
using ClientUserControls.Views.Dialog.ProjectControl;
using CoreLogicC;
using Extensions;
using System.Data;
using System.Threading;

namespace ClientUserControls.ViewModels.Dialog.ProjectControl
{
	public class RemarkAndAnswerLetter : BindableBase
	{
		private bool is_read_only;
		private bool is_visible;
		private readonly IKitLogic kit_logic;
		private ObservableCollection<ResponseAnswerPair> remark_and_response_collection;
		private CommonProjectKit.LetterAndResponseLetter remark_and_response_letter;
		private bool is_all_remark_have_answers;
		/// <summary>
		/// Allows one holder at a time; the three event handlers take it around every collection
		/// change.
		/// </summary>
		private readonly SemaphoreSlim slim = new SemaphoreSlim(1, 1);
		public CommonProjectKit.LetterAndResponseLetter RemarkAndResponseLetter
		{
			get => remark_and_response_letter;
			set
			{
				remark_and_response_letter = value;
				RaisePropertyChanged(nameof(RemarkAndResponseLetter));
			}
		}
		public bool IsReadOnly
		{
			get => is_read_only;
			set
			{
				is_read_only = value;
				RaisePropertyChanged(nameof(IsReadOnly));
			}
		}
		public bool IsVisible
		{
			get => is_visible;
			set
			{
				is_visible = value;
				RaisePropertyChanged(nameof(IsVisible));
			}
		}
		public ObservableCollection<ResponseAnswerPair> RemarkAndResponseCollection
		{
			get => remark_and_response_collection;
			set
			{
				remark_and_response_collection = value;
				RaisePropertyChanged(nameof(RemarkAndResponseCollection));
			}
		}

		public bool IsAllRemarkHaveAnswers
		{
			get => is_all_remark_have_answers;
			set
			{
				is_all_remark_have_answers = value;
				RaisePropertyChanged(nameof(IsAllRemarkHaveAnswers));
			}
		}
		public IAsyncCommand OpenLetter { get; }
		public RemarkAndAnswerLetter(CommonProjectKit.LetterAndResponseLetter letters_and_response_letter, IKitLogic kit_logic)
		{
			RemarkAndResponseCollection = new ObservableCollection<ResponseAnswerPair>();
			RemarkAndResponseLetter = letters_and_response_letter;
			IsVisible = true;
			// A letter that already has a response letter is read-only; CheckAnswers repeats this
			// test after every change.
			IsReadOnly = RemarkAndResponseLetter.IdResponseLetter != null;
			this.kit_logic = kit_logic;
			OpenLetter = new AsyncCommand(async (o) =>
			{
				IExternalWindowLogic external_window_logic = LANROTOExternalWindow.Instace.GetNewLogic(5);
				// When CanCreateNewWindow is false the command does nothing.
				if (external_window_logic.CanCreateNewWindow)
				{
					ILettersLogic letters_logic = CoreLogicFactory.Instance.LettersLogic;
					// The letter is always requested with the incoming direction, then shown
					// through the same window type that KitLetterElement uses.
					CommonLetter letter = await letters_logic.GetLetterAsync(RemarkAndResponseLetter.IdLetter, CommonLetter.LDirection.Incoming);
					IExternalWindow external_window = external_window_logic.CreateExternalWindow<ElementShowLetterContentView, ElementShowLetterContentViewModel>(letter);
					external_window.Open();
				}
			});
			// The load is not awaited, so the collection starts empty and fills when the server
			// answers.
			LoadPairsForSelectedMailAsync().ForgetSafely();
		}
		private async void Kit_logic_OnDeleteUserResponse(object sender, CommonEventArgs<int[]> e)
		{
			await slim.WaitAsync();
			try
			{
				// Every id in the event is looked up. Ids not found in this collection are
				// ignored, and CheckAnswers runs once per removed pair.
				for (int i = 0; i < e.UserObject.Length; i++)
				{
					int deleted_id = e.UserObject[i];
					ResponseAnswerPair deleted_pair = RemarkAndResponseCollection.FirstOrDefault(pair => pair.Id == deleted_id);
					if (deleted_pair != null)
					{
						RemarkAndResponseCollection.Remove(deleted_pair);
						CheckAnswers();
					}
				}
			}
			finally
			{
				_ = slim.Release();
			}
		}
		private async void Kit_logic_OnCreateUserResponse(object sender, CommonEventArgs<int, CommonUserResponse> e)
		{
			await slim.WaitAsync();
			try
			{
				// Events for another letter, or for a response already listed, leave the
				// collection unchanged.
				if (RemarkAndResponseLetter.IdLetter != e.UserObject2.IdLetter ||
				RemarkAndResponseCollection.Any(pair => pair.Id == e.UserObject2.Id))
					return;
				RemarkAndResponseCollection.Add(new ResponseAnswerPair(e.UserObject2, kit_logic));
				// The new pair lands after the empty entry, so that entry is removed and a fresh
				// one built from e.UserObject is added to move the empty row back to the end. For
				// example, [r1, empty] becomes [r1, r2, empty].
				ResponseAnswerPair empty = RemarkAndResponseCollection.FirstOrDefault(response => !response.Id.HasValue);
				if (empty != null)
				{
					_ = RemarkAndResponseCollection.Remove(empty);
					RemarkAndResponseCollection.Add(new ResponseAnswerPair(e.UserObject, kit_logic));
				}
				CheckAnswers();
			}
			finally
			{
				_ = slim.Release();
			}
		}
		private async void Kit_logic_OnChangedUserResponse(object sender, CommonEventArgs<CommonUserResponse> e)
		{
			await slim.WaitAsync();
			try
			{
				if (RemarkAndResponseLetter.IdLetter != e.UserObject.IdLetter) return;
				ResponseAnswerPair response_answer_pair = RemarkAndResponseCollection.FirstOrDefault(response => response.Id == e.UserObject.Id);
				if (response_answer_pair is null) return;
				int index_of = RemarkAndResponseCollection.IndexOf(response_answer_pair);
				// Replacing by index keeps the pair's position but drops the old object, so any
				// unsent edits in it are discarded.
				RemarkAndResponseCollection[index_of] = new ResponseAnswerPair(e.UserObject, kit_logic);
				CheckAnswers();
			}
			finally
			{
				_ = slim.Release();
			}
		}
		public async Task LoadPairsForSelectedMailAsync()
		{
			List<ResponseAnswerPair> resp_collection = new List<ResponseAnswerPair>();
			// The server's responses come first, and the empty pair built from IdLetter is always
			// last.
			CommonUserResponse[] responses = await kit_logic.GetUserResponsesByLetterIdAsync(RemarkAndResponseLetter.IdLetter);
			resp_collection.AddRange(responses.Select(response => new ResponseAnswerPair(response, kit_logic)));
			resp_collection.Add(new ResponseAnswerPair(RemarkAndResponseLetter.IdLetter, kit_logic));
			RemarkAndResponseCollection.Clear();
			RemarkAndResponseCollection.AddRange(resp_collection);
			CheckAnswers();
			// Subscribing after the initial fill means no handler runs before the collection holds
			// the loaded pairs.
			kit_logic.OnChangedUserResponse += Kit_logic_OnChangedUserResponse;
			kit_logic.OnCreateUserResponse += Kit_logic_OnCreateUserResponse;
			kit_logic.OnDeleteUserResponse += Kit_logic_OnDeleteUserResponse;
		}

		private void CheckAnswers()
		{
			IsReadOnly = RemarkAndResponseLetter.IdResponseLetter != null;
			// The empty pair (Id null) is ignored, and if no saved pair exists, All yields true.
			// With answers "ok" and "  " the result is false, since whitespace-only answers do not
			// count.
			IsAllRemarkHaveAnswers = IsReadOnly || RemarkAndResponseCollection
				.Where(pair => pair.Id != null)
				.All(pair => !string.IsNullOrEmpty(pair.Answers) && !string.IsNullOrWhiteSpace(pair.Answers));
		}
	}
}

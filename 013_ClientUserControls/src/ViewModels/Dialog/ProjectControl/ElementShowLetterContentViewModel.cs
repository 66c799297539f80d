/*
 * Backs a separate window that shows one letter: its creator's full name, its HTML body and its
 * attachments. The constructor fills placeholders and starts InitializeAsync without awaiting it,
 * so the properties update as each server call returns. The hosting window is handed in through
 * SetExternalWindow, which sizes and titles it. CloseCommand later shuts that window and clears
 * the model through Dispose. Attachments open through the letters logic unless the file name
 * counts as executable.
 */
using ClientCommand;
using ClientExtensions.Contracts.ExternalWindow;
using ClientExtensions.Types;
using ClientLogic;
using ClientUserControls.Models.Letters.Data;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.LetterType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ClientUserControls.ViewModels.Dialog.ProjectControl
{
	public class ElementShowLetterContentViewModel : BindableBase, IExternalWindowViewModel, IDisposable
	{
		private IExternalWindow external_window;
		private ILettersLogic letters_logic;
		private CommonLetter letter;
		private string user_letter_creator;
		private ObservableCollection<AttachedFile> attached_files;
		private string body;
		private bool is_web_browser_show;
		public CommonLetter Letter
		{
			get => letter;
			set
			{
				letter = value;
				RaisePropertyChanged(nameof(Letter));
			}
		}
		public string UserLetterCreator
		{
			get => user_letter_creator;
			set
			{
				user_letter_creator = value;
				RaisePropertyChanged(nameof(UserLetterCreator));
			}
		}
		public ObservableCollection<AttachedFile> AttachedFiles
		{
			get => attached_files;
			set
			{
				attached_files = value;
				RaisePropertyChanged(nameof(AttachedFiles));
			}
		}
		public string Body
		{
			get => body;
			private set
			{
				// Skipping equal values means PropertyChanged is not raised when the same markup
				// is assigned again.
				if (body == value) return;
				body = value;
				RaisePropertyChanged(nameof(Body));
			}
		}
		public bool IsWebBrowserShow
		{
			get => is_web_browser_show;
			set
			{
				is_web_browser_show = value;
				RaisePropertyChanged(nameof(IsWebBrowserShow));
			}
		}
		public IAsyncCommand<AttachedFile> OpenAttachmentCommand { get; }
		public SyncCommand CloseCommand { get; }
		public ElementShowLetterContentViewModel(CommonLetter letter)
		{
			letters_logic = CoreLogicFactory.Instance.LettersLogic;
			IsWebBrowserShow = false;
			AttachedFiles = new ObservableCollection<AttachedFile>();
			Letter = letter;
			// Starts as an empty UTF-8 HTML page so the view has valid markup before the real body
			// arrives.
			Body = "<HTML><head><meta http-equiv='Content-Type' content='text/html;charset=UTF-8'></head><BODY></BODY></HTML>";
			OpenAttachmentCommand = new AsyncCommand<AttachedFile>(async (AttachedFile attached_file) =>
			{
				// Names for which IsExecuteFile is true only produce a warning dialog, and nothing
				// is passed to OpenFileByIdAsync.
				if (attached_file.FileName.IsExecuteFile())
				{
					_ = await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.ClientLocalizationDialog, new ClientExtensions.Models.DialogBaseData("Предупреждение", "Попытка открыть исполняемый файл (.exe .dll .com .bat .scr .cmd)", "Хорошо",null,false));
				}
				else
					 await letters_logic.OpenFileByIdAsync(attached_file.IdFile, attached_file.FileName);
			});
			// Relies on SetExternalWindow having stored the window first. After Shutdown, Dispose
			// clears the logic reference, the attachments and the body.
			CloseCommand = new SyncCommand(() =>
			{
				external_window.Shutdown();
				Dispose();
			});
			// The call is not awaited, so the constructor returns before any data is loaded.
			InitializeAsync().ForgetSafely();
		}
		private async Task InitializeAsync()
		{
			IGeneralInfoLogic general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
			try
			{
				// The steps run in turn. If one throws, the later ones are skipped and
				// IsWebBrowserShow stays false.
				UserLetterCreator = (await general_info_logic.GetUserByIdAsync(Letter.IdUserCreator)).FullNameLong;
				Body = await letters_logic.GetBodyLetterByIdAsync(Letter.Id);
				// Clearing first leaves only this letter's attachments in the list, one
				// AttachedFile per entry in Letter.Attachments.
				AttachedFiles.Clear();
				foreach (CommonLetter.Attachment attachment in Letter.Attachments)
				{
					AttachedFiles.Add(new AttachedFile(attachment));
				}
				IsWebBrowserShow = true;
			}
			finally
			{
				// Only the general-info logic obtained here is disposed. letters_logic is kept for
				// OpenAttachmentCommand.
				general_info_logic?.Dispose();
			}
		}
		public void Dispose()
		{
			letters_logic = null;
			AttachedFiles = null;
			Body = null;
		}

		public void SetExternalWindow(IExternalWindow external_window)
		{
			this.external_window = external_window;
			// The title combines LetterNumber and CreateDate formatted by its default ToString.
			// The window opens at 1200 by 600 in the centre of the screen.
			this.external_window.Title = "Письмо №" + Letter.LetterNumber + " Создано: " + Letter.CreateDate.ToString();
			this.external_window.Width = 1200;
			this.external_window.Height = 600;
			this.external_window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
		}
	}
}

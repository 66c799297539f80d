/*
 * Exposes file-manager actions of a dialog as async commands. Each of the create folder, create
 * file, copy, move and delete commands awaits the matching call on the shared file manager IO
 * logic, then publishes true on the CostilDljaObnovlenii event. Deletion is disabled while a
 * folder properties dialog is open. Closing the dialog restores the main files page in navigation.
 */
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientLogic;
using ClientLogic.Events;
using CoreLogicC;
using Extensions.Enums.FrontEnd;
using Prism.Events;
using Prism.Ioc;
using System;
using System.Linq;
using System.Threading;

namespace Client3.ViewModels
{
	public sealed class PageFilesViewModel : PrismDialogBase
	{
		#region Prop

		/// <summary>
		///     Команда создать папку
		/// </summary>
		public IAsyncCommand CreateDirAsyncCommand { get; }

		/// <summary>
		///     Команда создать файл
		/// </summary>
		public IAsyncCommand CreateFileAsyncCommand { get; }

		/// <summary>
		///     Команда скопировать сущность
		/// </summary>
		public IAsyncCommand CopyEntryAsyncCommand { get; }

		/// <summary>
		///     Команда переместить сущность
		/// </summary>
		public IAsyncCommand MoveEntryAsyncCommand { get; }

		/// <summary>
		///     Команда удалить сущность
		/// </summary>
		public IAsyncCommand DeleteEntryAsyncCommand { get; }

		/// <summary>
		///     Команда загрузить файл
		/// </summary>
		public IAsyncCommand UploadEntriesAsyncCommand { get; }

		/// <summary>
		///     Команда перехода по справочной ссылке
		/// </summary>
		public IAsyncCommand HelpLinkCommand { get; }

		#endregion

		/// <summary>
		///     Агрегатор для оповещений
		/// </summary>
		private IEventAggregator event_aggregator;

		/// <summary>
		///     Конструктор
		/// </summary>
		public PageFilesViewModel()
		{
			// Resolved before any command is built, because every handler below publishes through
			// this field when it runs.
			event_aggregator = ContainerLocator.Current.Resolve<IEventAggregator>();

			CreateDirAsyncCommand = new AsyncCommand(async _ =>
													 {
														 await LANROTOFileManager.Instace.FileManagerIOLogic.CreateDirAsync();

														 // Publish is reached only after the awaited
														 // operation completes, so an exception from the file
														 // manager skips the notification.
														 event_aggregator.GetEvent<CostilDljaObnovlenii>().Publish(true);
													 }
													);

			CreateFileAsyncCommand = new AsyncCommand( async _ =>
													 {
														 await LANROTOFileManager.Instace.FileManagerIOLogic.CreateFileAsync();

														 event_aggregator.GetEvent<CostilDljaObnovlenii>().Publish(true);
													 }
													 );

			CopyEntryAsyncCommand = new AsyncCommand(async _ =>
													 {
														 await LANROTOFileManager.Instace.FileManagerIOLogic.CopyAsync();

														 event_aggregator.GetEvent<CostilDljaObnovlenii>().Publish(true);
													 }
													);

			MoveEntryAsyncCommand = new AsyncCommand( async _ =>
													 {
														 await LANROTOFileManager.Instace.FileManagerIOLogic.MoveAsync();

														 event_aggregator.GetEvent<CostilDljaObnovlenii>().Publish(true);
													 }
													 );

			// The second lambda is the can-execute check. All returns true on an empty list, so
			// deletion is allowed when no dialogs are open. It is blocked while any open dialog
			// has view name DialogFolderPropertiesView.
			DeleteEntryAsyncCommand = new AsyncCommand(
													   async _ =>
															  {
																  await LANROTOFileManager.Instace.FileManagerIOLogic.DeleteAsync();

																  event_aggregator.GetEvent<CostilDljaObnovlenii>().Publish(true);
															  },
													   c => LANROTODialog.Instace.PrismDialogLogic.DialogsList.All(locator => locator.ViewName != "DialogFolderPropertiesView")
													  );

			UploadEntriesAsyncCommand = new AsyncCommand(async _ =>
														 {
														 }
														);

			HelpLinkCommand = new AsyncCommand(async _ =>
											   {
												   // Any exception from opening the external link is
												   // caught here and replaced with an informational
												   // dialog, so the command itself does not fault.
												   try
												   {
													   LANROTONavigation.NavigateExternalUrl("https://docs.example/Documentation/Files");
												   }
												   catch(Exception)
												   {
													   await LANROTODialog.Instace.PrismDialogLogic
																	  .ShowInfoBlackDialog("Не удалось осуществить переход по ссылке.",
																						   CancellationToken.None,
																						   "Предупреждение");
												   }
											   }
											  );
		}

		/// <summary>
		///     Переопределяем что бы при закрытии проставлять что мы на странице файлов
		/// </summary>
		public sealed override void OnDialogClosed()
		{
			// Base close handling runs first, then navigation is pointed back to the main files
			// page.
			base.OnDialogClosed();

			LANROTONavigation.Instace.NavigationLogic.RestorePage(MainPageName.PageMainFiles);
		}

		protected sealed override bool CanAccept()
		{
			// Accept is never blocked by this view model.
			return true;
		}

		/// <summary>
		///     ВЗагрузка данных
		/// </summary>
		protected sealed override void InitializeContent()
		{
		}
	}
}

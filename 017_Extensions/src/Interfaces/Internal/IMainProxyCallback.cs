using System;
using Extensions.AbstractClasses;
using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.ChatType;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LetterType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectMilestone;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;
using ProjectAnalyticAlias = System.Int32;

namespace Extensions.Interfaces.Internal
{
	// Обратные сообщения из Azure.
	public interface IMainProxyCallback
	{
		/// <summary>
		/// Установить обработчик сообщений.
		/// </summary>
		Action<(int IdProject, CommonProjectMessage[] ProjectMessages)> ActNewProjectMessage { set; }
		/// <summary>
		/// Установить обработчик сообщений.
		/// </summary>
		Action<(int YourIdUser, int AnotherIdUser, CommonPrivateMessage[] CommonPrivateMessages)> ActNewPrivateMessage { set; }
		/// <summary>
		/// На данный момент ведут себя одинакого.
		/// </summary>
		/// Действие при простом Logoff из Меню Пользователя (по нажатие на галочку <b>ActAutoLogin</b> будет false), включая отсутствие коннекта.
		Action<LogOffReason> ActRequestLogOff { set; }
		/// <summary>
		/// Установить обработчик сообщений.
		/// </summary>
		Action<(int YourIdUser, int AnotherIdUser)> ActReadPrivateMessage { set; }
		/// <summary>
		/// Установить обработчик сообщений.
		/// </summary>
		Action<(int IdProject, CommonNotifyProjectMessageRead[] NotifyProjectMessageRead)> ActReadProjectMessage { set; }
		/// <summary>
		/// Установить обработчик сообщений.
		/// </summary>
		Action<(CommonUser UserStatus, int[] Projects)> ActUserConnected { set; }
		/// <summary>
		/// Установить обработчик сообщений.
		/// </summary>
		Action<(CommonUser UserStatus, int IdProject)> ActUserJoinedProject { set; }
		/// <summary>
		/// Установить обработчик сообщений.
		/// </summary>
		Action<(CommonUser UserStatus, int IdProject)> ActUserLeftProject { set; }
		/// <summary>
		/// Установить обработчик сообщений.
		/// </summary>
		Action<(CommonUser UserStatus, int[] Projects)> ActUserDisconnected { set; }
		
		/// <summary>
		/// Raised when a single private message is edited; the tuple carries the edited message
		/// itself, not an array, unlike the new-message handler.
		/// </summary>
		Action<(int YourIdUser, int AnotherIdUser, CommonPrivateMessage CommonPrivateMessage)> ActEditPrivateMessage { set; }
		
		/// <summary>
		/// Raised when a private message is deleted; the deleted message is passed whole so the
		/// handler can locate it by its own fields.
		/// </summary>
		Action<(int YourIdUser, int AnotherIdUser, CommonPrivateMessage CommonPrivateMessage)> ActDeletePrivateMessage { set; }
		
		/// <summary>
		/// Raised when a single project message is edited; carries the project id and the edited
		/// message.
		/// </summary>
		Action<(int IdProject, CommonProjectMessage CommonProjectMessage)> ActEditProjectMessage { set; }
		
		/// <summary>
		/// Raised when a project message is deleted; carries the project id and the deleted
		/// message.
		/// </summary>
		Action<(int IdProject, CommonProjectMessage CommonProjectMessage)> ActDeleteProjectMessage { set; }

		/// <summary>
		/// Сообщить об измении статуса отправки сообщений.
		/// </summary>
		Action<(int IdProject, bool CanSend)> ActSendStatus { set; }
		
		/// <summary>
		/// Сообщить об измении истории проекта.
		/// </summary>
		/// <remarks>Запись в истории проекта была изменена.</remarks>
		Action<int> ActHistoryChanged { set; }
		
		/// <summary>
		/// Сообщить об измении состояния проекта.
		/// </summary>
		/// <remarks>Любая сброшенная информация становится доступна после перезапуска.</remarks>
		Action<(int IdProject , CommonProjectStatus NewStatus)> ActProjectStatusChanged { set; }
		
		/// <summary>
		/// Был добавлен пользователь в проект.
		/// </summary>
		Action<CommonProject> ActUserAddedToProject { set; }

		/// <summary>
		/// Был удалён пользователь из проекта.
		/// </summary>
		Action<int> ActUserDeletedFromProject { set; }
		
		/// <summary>
		/// Сообщить об измении файловой системы проекта.
		/// </summary>
		Action<(int IdProject, int IdDir)> ActRefreshDir { set; }
		
		/// <summary>
		/// Получено новое письмо.
		/// </summary>
		Action<(int IdObserverUser, CommonLetter Letter)> ActNewLetter { set; }
		
		#region Модуль - Уведомления.

		/// <summary>
		/// Событие – Создано новое уведомление.
		/// </summary>
		Action<CommonSystemNotification> ActNewSystemNotification { set; }

		#endregion
		
		#region Модуль КТП.

		/// <summary>
		///     Событие – Изменен КТП.
		/// </summary>
		Action<CommonProjectKit> ActChangedProjectKit { set; }

		/// <summary>
		///     Событие – Создан новый отзыв.
		/// </summary>
		Action<(int IdProject, int IdProjectKit, CommonUserResponse UserResponse)> ActCreateUserResponse { set; }

		/// <summary>
		///     Событие – Изменен отзыв.
		/// </summary>
		Action<(int IdProject, CommonUserResponse UserResponse)> ActChangedUserResponse { set; }

		/// <summary>
		///     Событие – Удален отзыв.
		/// </summary>
		Action<(int IdProject, int[] IdsUserResponse)> ActDeleteUserResponse { set; }
		
		/// <summary>
		///     Событие – Изменен разделитель.
		/// </summary>
		Action<CommonKitSeparator> ActChangedKitSeparator { set; }

		/// <summary>
		///     Событие – Удален разделитель.
		/// </summary>
		Action<(int IdProject, int IdKitSeparator)> ActDeleteKitSeparator { set; }

		/// <summary>
		///     Событие – Удален КТП.
		/// </summary>
		Action<(int IdProject, int IdProjectKit)> ActDeleteKit { set; }

		/// <summary>
		///     Событие – Перемещены КТП в КТС.
		/// </summary>
		Action<BaseProjectKit[]> ActMovedBaseKits { set; }

		#endregion
		
		#region Модуль аналитики.

		/// <summary>
		///     Событие – Обновление аналитики проекта.
		/// </summary>
		Action<ProjectAnalyticAlias> ActUpdateProjectAnalytic { set; }

		/// <summary>
		///     Событие - Обновление заявления проекта.
		/// </summary>
		Action<CommonStatement> ActUpdateStatement { set; }

		/// <summary>
		///     Событие - Создание заявления проекта.
		/// </summary>
		Action<CommonStatement> ActCreateStatement { set; }

		/// <summary>
		///     Событие - Удаление заявления проекта.
		/// </summary>
		Action<int> ActDeleteStatement { set; }
		
		/// <summary>
		///     Событие - Изменился размер бонуса оператора.
		/// </summary>
		Action<bool> ActBonusChange { set; }

		#endregion
		
		#region Модуль – Дорожная карта проекта.
		
		/// <summary>
		/// Событие – Изменен баллон проекта.
		/// </summary>
		Action<CommonProjectMilestone> ActChangedProjectMilestone { set; }
		
		/// <summary>
		///     Событие – Удален баллон проекта.
		/// </summary>
		Action<(int IdProject, int IdProjectMilestone)> ActDeleteProjectMilestone { set; }
		
		/// <summary>
		/// Событие – Изменена контрольная точка.
		/// </summary>
		Action<CommonProjectMilestoneAction> ActChangedProjectMilestoneAction { set; }

		/// <summary>
		///     Событие – Удалена контрольная точка.
		/// </summary>
		Action<(int IdProject, int IdProjectMilestone, int IdProjectMilestoneAction)> ActDeleteProjectMilestoneAction { set; }

		#endregion Модуль – Дорожная карта проекта.
		
		#region Модуль кода подтверждения.

		/// <summary>
		///     Событие - Изменился статус подтверждения ведомости.
		/// </summary>
		Action<(string LinkCode, bool IfConfirmationCompleted)> ActChangedLinkCodeStatus { set; }
		
		/// <summary>
		///     Событие - Запрос на запись ведомости на объектах.
		/// </summary>
		[Obsolete("Петров А.В. 20 марта 2024 г.")]
		Action<(DateTime[] DateTimes, bool CanCloseWindow)> ActLaborCostRequest { set; }
			
		#endregion

		#region Действия, провоцирующие изменение файлов (здесь можно предупредить о закрытии приложения).

		/// <summary>
		///     Событие – Запрос на перезапуск клиента.
		/// </summary>
		Action<(TimeSpan TimeToRestart, string Message)> ActClientRestart { set; }

		/// <summary>
		///     Событие – Запрос на удаление пользователя из всех проектов.
		/// </summary>
		Action<(CommonUser User, int[] ProjectIds)> ActDeleteFromAllProjects { set; }

		/// <summary>
		/// Был добавлен КТП.
		/// </summary>
		Action<CommonProjectKit[]> ActChangedAllProjectKit { set; }
		
		#endregion

		#region Синхронизация данных ввода ставки между пользователями.

		/// <summary>
		/// Запрос на синхронизацию ввода ставок между пользователями.
		/// </summary>
		Action<LaborCostsRequestInfo> ActLaborCostRequestInfo { set; }

		#endregion Синхронизация ввоода ставки между пользователями.
		#region Синхронизация файлового кэша между пользователями.

		/// <summary>
		/// Sets the file cache size on this client; the shape matches
		/// IClientSettingsLogic.SetFileCacheSize, which takes an int.
		/// </summary>
		Action<int> ActSetFileCacheSize { set; }
		
		/// <summary>
		/// Requests clearing of this client's file cache; no arguments are passed.
		/// </summary>
		Action ActClearFileCache { set; }
		
		/// <summary>
		/// Requests this client's file cache size; the Guid is carried along so the reply can be
		/// matched to the request.
		/// </summary>
		Action<Guid> ActGetFileCacheSize { set; }

		/// <summary>
		/// Requests a backup of the local settings file; no arguments are passed.
		/// </summary>
		Action ActBackupSettingsFile { set; }

		/// <summary>
		/// Requests the local settings download; the Guid identifies the request.
		/// </summary>
		Action<Guid> ActDownloadLocalSetting { set; }

		/// <summary>
		/// Delivers a reported cache size as two separate values, the file cache and the ggt cache.
		/// </summary>
		Action<(int fileCacheSize, int ggtCacheSize)> ActResultFileCacheSize { set; }

		/// <summary>
		/// Delivers a recommended cache size in the same two-value shape as the reported size.
		/// </summary>
		Action<(int fileCacheSize, int ggtCacheSize)> ActResultRecommendedCacheSize { set; }
			
		/// <summary>
		/// Requests the recommended cache size; the Guid identifies the request, as with
		/// ActGetFileCacheSize.
		/// </summary>
		Action<Guid> ActGetRecommendedCacheSize { set; }
		
		/// <summary>
		/// Delivers settings unload data as a string.
		/// </summary>
		Action<string> ActUnloadSettings { set; }
		
		/// <summary>
		/// Delivers a console response as a string.
		/// </summary>
		Action<string> ActConsoleResponse { set; }
		
		#endregion
	}
}

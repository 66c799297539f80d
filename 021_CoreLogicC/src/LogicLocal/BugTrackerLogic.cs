using System;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Extensions.GlobalVariables;
using Extensions.Interfaces.Logic;
using Extensions.LocalSettings;
using Extensions.LocalSettingsModels;
using Extensions.Logger;
using log4net.Appender;

namespace CoreLogicC.LogicLocal
{
	/// <summary>
	/// Заявки в JIRA письмом на адрес баг-трекера. Start отмечает в настройках начало работы, Stop - штатное завершение;
	/// если прошлый запуск не дошёл до Stop, пользователю предлагают описать падение, и заявка уходит с журналами.
	/// </summary>
	internal sealed class BugTrackerLogic : IBugTrackerLogic
	{
		private const string Key = nameof(BugTrackerData);
		private readonly Func<IDBSettings> db_settings;

		public BugTrackerLogic(Func<IDBSettings> db_settings)
		{
			this.db_settings = db_settings;
		}

		/// <summary>
		/// Вызывается синхронно: обработчик записывает описание в UserObject или отказ в UserObject2.
		/// </summary>
		public event EventHandler<CommonEventArgs<string, bool>> OnCreateTickets;

		public void Start()
		{
			BugTrackerData data = db_settings().ReadSetting<BugTrackerData>(Key).FirstOrDefault() ?? new BugTrackerData { Id = 1 };
			// Клиент, перезапущенный службой, заявку о падении не отправляет.
			if (data.InTheWork && !GeneralClass.GetCommandString().ContainsKey(CommandLineArguments.NoSendBug))
			{
				var args = new CommonEventArgs<string, bool>(string.Empty, true);
				OnCreateTickets?.Invoke(this, args);
				if (!args.UserObject2)
					CreateManualTicketsAsync(args.UserObject, $"Аварийное завершение клиента {data.LastEventDateTime:dd.MM.yyyy HH:mm}", GetLogFiles()).ForgetSafely();
			}

			Save(data, true);
		}

		public void Stop()
		{
			BugTrackerData data = db_settings().ReadSetting<BugTrackerData>(Key).FirstOrDefault();
			if (data != null && data.InTheWork) Save(data, false);
		}

		/// <summary>
		/// Отправляет письмо с описанием и существующими файлами из path_files (пропавшие файлы пропускаются).
		/// </summary>
		public async Task CreateManualTicketsAsync(string body_s, string subject_s, params string[] path_files)
		{
			using var message = new MailMessage(Site.SdppMailBugUri, Site.SdppMailBugUri, subject_s, body_s);
			foreach (string path in path_files.Where(File.Exists))
				message.Attachments.Add(new Attachment(new MemoryStream(ReadShared(path)), Path.GetFileName(path)));

			using var smtp_client = new SmtpClient(Site.SdppSmtpUri, Site.SmtpPort) { EnableSsl = true };
			await smtp_client.SendMailAsync(message).ConfigureAwait(false);
			Log.Instance.For(this).Info($"Отправлена заявка: {subject_s}");
		}

		private void Save(BugTrackerData data, bool in_the_work)
		{
			data.InTheWork = in_the_work;
			data.LastEventDateTime = DateTime.Now;
			db_settings().WriteSetting(Key, data);
		}

		/// <summary> Журнал открыт log4net на запись, поэтому читается с общим доступом. </summary>
		private static byte[] ReadShared(string path)
		{
			using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
			using var copy = new MemoryStream();
			stream.CopyTo(copy);
			return copy.ToArray();
		}

		private static string[] GetLogFiles() =>
			log4net.LogManager.GetAllRepositories()
				.SelectMany(repository => repository.GetAppenders())
				.OfType<FileAppender>()
				.Select(appender => appender.File)
				.Where(path => !string.IsNullOrEmpty(path))
				.Distinct()
				.ToArray();
	}
}

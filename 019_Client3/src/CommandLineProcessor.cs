using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Extensions;
using Extensions.GlobalVariables;
using Extensions.Logger;

namespace Client3
{
	/// <summary>
	/// Acts on the start switches of <see cref="CommandLineArguments"/> before the client starts.
	/// Handler is true when the switch was the whole job (close the running client) and the process
	/// must exit without showing anything of its own.
	/// </summary>
	public sealed class CommandLineProcessor
	{
		/// <summary>How long a restart or log-off waits for the instance that launched it to exit.</summary>
		private static readonly TimeSpan PreviousInstanceExitTimeout = TimeSpan.FromSeconds(30);

		public bool Handler { get; }

		public CommandLineProcessor() : this(GeneralClass.GetCommandString())
		{
		}

		internal CommandLineProcessor(IDictionary<string, string> arguments)
		{
			// Several accounts (adata) or an explicit request run beside the running client.
			if (arguments.ContainsKey(CommandLineArguments.Nosingle) || arguments.ContainsKey(CommandLineArguments.Adata))
				EntryPoint.IsSingleInstance = false;

			if (arguments.ContainsKey(CommandLineArguments.Close))
			{
				CloseRunningClients();
				Handler = true;
			}
			else if (arguments.ContainsKey(CommandLineArguments.ConfirmWinClose))
			{
				if (ConfirmClose())
					CloseRunningClients();
				Handler = true;
			}
			else if (arguments.ContainsKey(CommandLineArguments.Restart) || arguments.ContainsKey(CommandLineArguments.Logoff))
			{
				// The instance that relaunched us exits right after; until then a single-instance
				// start would be handed over to it and lost.
				foreach (Process process in RunningClients())
					using (process)
						process.WaitForExit((int)PreviousInstanceExitTimeout.TotalMilliseconds);
			}
		}

		/// <summary>The other processes of this client in the current user session.</summary>
		private static IEnumerable<Process> RunningClients()
		{
			using Process current = Process.GetCurrentProcess();
			string name = Path.GetFileNameWithoutExtension(typeof(CommandLineProcessor).Assembly.Location);
			return Process.GetProcessesByName(name).Where(process => process.Id != current.Id && process.SessionId == current.SessionId).ToArray();
		}

		private static void CloseRunningClients()
		{
			foreach (Process process in RunningClients())
				using (process)
				{
					try
					{
						// The main window only hides to the tray on closing, so the process is ended.
						process.Kill();
						process.WaitForExit();
					}
					catch (Exception exception) when (exception is InvalidOperationException || exception is System.ComponentModel.Win32Exception)
					{
						Log.Instance.For(typeof(CommandLineProcessor)).Error($"Не удалось закрыть клиент (процесс {process.Id})", exception);
					}
				}
		}

		private static bool ConfirmClose()
			=> !RunningClients().Any() || System.Windows.Forms.MessageBox.Show("Закрыть запущенный клиент СДП?", "Закрытие клиента",
				System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes;
	}
}

/*
 * Process entry point. Logging is set up from Log.config next to the entry assembly, the command
 * line may end the run early, and otherwise SingleInstance takes over with the arguments.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using ClientExtensions.Contracts.Logic;
using ClientLogic;
using ExtensionsLogger = Extensions.Logger;

namespace Client3
{
    public class EntryPoint
    {
        /// <summary>
        /// Read by the SingleInstance constructor, so it must be changed before Main constructs
        /// that object.
        /// </summary>
        private static bool is_single_instance = true;

        public static bool IsSingleInstance { get { return is_single_instance; } set { is_single_instance = value; } }

        [STAThread]
        private static void Main(string[] args)
        {
            var current_path = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

            System.Diagnostics.Debug.Assert(current_path != null, "current_path != null");
            ExtensionsLogger.Log.Instance.InitLogger(Path.Combine(current_path, "Log.config"));

            var command_line = new CommandLineProcessor();
            // A true Handler means the arguments were handled on their own, and Main exits without
            // showing any window.
            if (command_line.Handler)
            {
                return;
            }

            var single_instance = new SingleInstance();
            single_instance.Run(args);
        }
    }
}

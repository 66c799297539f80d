using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Extensions.Exceptions.Net;
using Extensions.LocalSettings;
using Extensions.LocalSettingsModels;
using Extensions.Logger;
using LiteDB;
using Xunit;

namespace Client.Tests.Extensions
{
    /// <summary>
    /// DBSettings keeps its file under ApplicationData, which Mono takes from XDG_CONFIG_HOME.
    /// </summary>
    [Collection("DBSettings")]
    public class DBSettingsTests : IDisposable
    {
        /// <summary>
        /// A folder per test keeps these settings out of the user's real ApplicationData.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "dbsettings-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Saved so that Dispose can restore it.
        /// </summary>
        private readonly string old_config_home = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public DBSettingsTests()
        {
            // Set before any DBSettings is created, so its file lands under root.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", root);
        }

        private string Folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TALDANEX3");

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", old_config_home);
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }

        [Fact]
        public void Settings_are_kept_apart_by_server_and_user()
        {
            var settings = new DBSettings();
            settings.WriteSetting(5, 7, "K", new PrivateSettings { PrivatesListWidth = 120 });
            Assert.Equal(120, settings.ReadSetting<PrivateSettings>(5, 7, "K").Single().PrivatesListWidth);
            // The same server and key with another user sees nothing.
            Assert.Empty(settings.ReadSetting<PrivateSettings>(5, 8, "K"));
            // A setting stored under a server and user is not visible through the overload without
            // them.
            Assert.Empty(settings.ReadSetting<PrivateSettings>("K"));
        }

        [Fact]
        public void Old_setting_types_are_converted_on_start()
        {
            Directory.CreateDirectory(Folder);
            // Writes the old layout: collection "s1_u2_PrivateSettings" for server 1 and user 2.
            // Disposing closes the file before DBSettings opens it.
            using (var db = new LiteDatabase(Path.Combine(Folder, "Settings.db")))
                db.GetCollection<PrivateSettings>("s1_u2_PrivateSettings").Insert(new PrivateSettings { PrivatesListWidth = 333 });

            // The constructor runs the conversion, which is then read as PrivateSettingsV2 for
            // server 1 and user 2.
            var converted = new DBSettings().ReadSetting<PrivateSettingsV2>(1, 2, "PrivateSettingsV2");
            Assert.Equal(333, converted.Single().PrivatesListWidth);
        }

        [Fact]
        public void Imported_file_replaces_settings_on_next_start_and_old_file_is_backed_up()
        {
            // Under Mono LiteDB 5 keeps the last writes in Settings-log.db until the file is opened
            // again; each new DBSettings opens it, which folds the log into Settings.db.
            var settings = new DBSettings();
            settings.WriteSetting("K", new PrivateSettings { PrivatesListWidth = 1 });
            // The export is taken while the width is 1.
            var exported = new DBSettings().GetSettingsInBase64();
            settings.WriteSetting("K", new PrivateSettings { PrivatesListWidth = 2 });
            // Opening again folds the width-2 write into the file that the import will replace.
            _ = new DBSettings();

            // The import takes effect on the next start, not on this instance.
            settings.CreateSettingsFile(exported);
            var restarted = new DBSettings();

            Assert.Equal(new double[] { 1 }, restarted.ReadSetting<PrivateSettings>("K").Select(s => s.PrivatesListWidth));
            // The replaced file is moved to "Backup settings" as exactly one copy.
            Assert.Single(Directory.GetFiles(Path.Combine(Folder, "Backup settings")));
        }
    }

    public class LogTests
    {
        [Fact]
        public void Configured_logger_writes_process_id_prefix()
        {
            var dir = Path.Combine(Path.GetTempPath(), "log-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var log_file = Path.Combine(dir, "client.log");
            var config = Path.Combine(dir, "log4net.config");
            // The pattern is only "%level %message", so the "(pid)" expected in the output must
            // come from Log itself.
            File.WriteAllText(config, $@"<log4net>
  <appender name=""f"" type=""log4net.Appender.FileAppender"">
    <file value=""{log_file}"" />
    <lockingModel type=""log4net.Appender.FileAppender+MinimalLock"" />
    <layout type=""log4net.Layout.PatternLayout""><conversionPattern value=""%level %message%newline"" /></layout>
  </appender>
  <root><level value=""ALL"" /><appender-ref ref=""f"" /></root>
</log4net>");

            Log.Instance.InitLogger(config);
            Log.Instance.For(this).Error("settings failed");
            // Shutting down closes the appender, so the file is complete before it is read.
            log4net.LogManager.ShutdownRepository();

            var pid = System.Diagnostics.Process.GetCurrentProcess().Id;
            Assert.Contains($"ERROR ({pid}) settings failed", File.ReadAllText(log_file));
            Assert.Throws<ArgumentNullException>(() => Log.Instance.For((object)null));
        }
    }

    public class FaultDetailTests
    {
        [Fact]
        public void Access_denied_error_code_survives_fault_serialization()
        {
            // The round trip must keep both the custom ErrorCode and the base Message.
            var formatter = new BinaryFormatter();
            using var buffer = new MemoryStream();
            formatter.Serialize(buffer, new AccessDeniedException("busy", 5));
            buffer.Position = 0;
            var detail = (AccessDeniedException)formatter.Deserialize(buffer);
            Assert.Equal(5, detail.ErrorCode);
            Assert.Equal("busy", detail.Message);
        }
    }
}

/*
 * Serializable record of one file activity entry, tied to an id and a user id. It holds the
 * executable name, window caption, file path, an optional size, a type id and a flag named
 * file_from_taldanex. Values are stored without checks, and only the timestamp getter changes its
 * value on the way out.
 */
using System;

namespace Extensions.CommonTypes.ControlPanel {
    [System.Serializable]
    public class CommonWorkingWithFiles {
        private readonly int id;
        private readonly int id_user;
        private readonly string exe_name;
        private readonly bool file_from_taldanex;
        private readonly string window_caption;
        private readonly DateTime date_time;
        /// <summary>
        /// This is nullable, so a missing size stays distinct from a size of zero.
        /// </summary>
        private readonly long? file_size;
        private readonly string file_path;
        private readonly int id_type;
        public CommonWorkingWithFiles(int id, int id_user, string exe_name, bool file_from_taldanex, string window_caption, DateTime date_time, long? file_size, string file_path, int id_type) {
            this.id = id;
            this.id_user = id_user;
            this.exe_name = exe_name;
            this.file_from_taldanex = file_from_taldanex;
            this.window_caption = window_caption;
            this.date_time = date_time;
            this.file_size = file_size;
            this.file_path = file_path;
            this.id_type = id_type;
        }
        public int Id {
            get => id;
        }
        public int IdUser {
            get => id_user;
        }
        public string ExeName {
            get => exe_name;
        }
        public bool FileFromTaldanex {
            get => file_from_taldanex;
        }
        public string WindowCaption {
            get => window_caption;
        }
        public DateTime DateTime {
            // ToLocalTime converts a Utc or Unspecified value to the machine's time zone and
            // leaves a Local one as it is. For example, 12:00 Unspecified on a UTC+3 machine reads
            // back as 15:00.
            get => date_time.ToLocalTime();
        }
        public long? FileSize {
            get => file_size;
        }
        public string FilePath {
            get => file_path;
        }
        public int IdType {
            get => id_type;
        }
    }
}

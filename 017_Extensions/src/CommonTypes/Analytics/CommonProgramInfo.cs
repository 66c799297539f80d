/*
 * Describes one known program as an immutable value: its id, executable name, category,
 * description and two regular expression strings. All of these are set once in the constructor and
 * then only read through properties. The regex strings are stored as given, and nothing here
 * compiles or checks them.
 */
using System;

namespace Extensions.CommonTypes.Analytics {
    /// <summary>
    /// Использование программ
    /// </summary>
    [Serializable]
    public class CommonProgramInfo {
        private readonly int id;
        private readonly string exe_name;
        private readonly ProgramTypeEnum program_type_enum;
        private readonly string description;
        private readonly string basic_regex;
        private readonly string fallback_regex;
        
        /// <summary>
        /// Unknown is pinned to 0, so an unassigned ProgramTypeEnum reads as Unknown, and the other
        /// members take 1 to 4 in declaration order.
        /// </summary>
        public enum ProgramTypeEnum {
            Unknown = 0,
            WorkingProgram,
            Browser,
            Others,
            Entertainment
        }

        public CommonProgramInfo(int id, string exe_name, ProgramTypeEnum program_type_enum, string description, string basic_regex, string fallback_regex) {
            this.id = id;
            this.exe_name = exe_name;
            this.program_type_enum = program_type_enum;
            this.description = description;
            this.basic_regex = basic_regex;
            this.fallback_regex = fallback_regex;
        }

        public int Id {
            get => id;
        }

        public string ExeName {
            get => exe_name;
        }

        public ProgramTypeEnum ProgramType {
            get => program_type_enum;
        }

        public string Description {
            get => description;
        }

        public string BasicRegex {
            get => basic_regex;
        }

        public string FallbackRegex {
            get => fallback_regex;
        }
    }
}

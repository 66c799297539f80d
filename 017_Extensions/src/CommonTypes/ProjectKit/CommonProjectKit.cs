/*
 * Serializable data carriers for project kits and the records around them: approval history
 * entries, separators between kits, file-move descriptions, the kit itself, and nested types for
 * matching users, kit statuses and letter pairs. CommonKitSeparator and CommonProjectKit both
 * build on BaseProjectKit, which receives the id, project, stage and index number. Most types
 * store constructor arguments in readonly fields and expose them through getters.
 * CommonMoveFileInfo differs: it computes a normalized DestinationName at construction and expects
 * DestinationDirectory to be assigned later. The dates held in this file are converted to local
 * time on every read rather than once at construction.
 */
using System;
using System.Collections.Generic;
using Extensions.Enums.BackEnd;
using Extensions.CommonTypes.GeneralType;

namespace Extensions.CommonTypes.ProjectKit {
    /// <summary>
    /// One approval decision on a kit: who made it, the three-state IsConfirm value, when it was
    /// made, and a comment. Only common_user is checked, so comment may be null.
    /// </summary>
    [Serializable]
    public class CommonApprovalKitHistory {
        private readonly int id_kit;
        private readonly CommonUser common_user;
        private readonly bool? is_confirm;
        private readonly DateTime date_time;
        private readonly string comment;

        public CommonApprovalKitHistory(int id_kit, CommonUser common_user, bool? is_confirm, DateTime date_time, string comment) {
            this.id_kit = id_kit;
            this.common_user = common_user ?? throw new ArgumentNullException(nameof(common_user));
            this.is_confirm = is_confirm;
            this.date_time = date_time;
            this.comment = comment;
        }

        public int IdKit => id_kit;
        public CommonUser CommonUser => common_user;
        public bool? IsConfirm => is_confirm;
        /// <summary>
        /// ToLocalTime runs on each read. A value of kind Utc or Unspecified is shifted by the
        /// local offset, and one of kind Local is returned unchanged.
        /// </summary>
        public DateTime DateTime => date_time.ToLocalTime();
        public string Comment => comment;
    }

    /// <summary>
    /// A named divider placed among the kits of a stage; it carries the same id, project, stage and
    /// index number as a kit but no file or code.
    /// </summary>
    [Serializable]
    public class CommonKitSeparator : AbstractClasses.BaseProjectKit {
        private readonly string name;

        public CommonKitSeparator(int id, int id_project, int id_stage, ushort index_number, string name)
            : base(id, id_project, id_stage, index_number)
            => this.name = name;

        public string Name => name;

        /// <summary>
        /// Name is not included, so two separators that differ only by name print the same text.
        /// </summary>
        public override string ToString() => $"{nameof(Id)}: {Id}, " +
                                             $"{nameof(IdProject)}: {IdProject}, " +
                                             $"{nameof(IdStage)}: {IdStage}, " +
                                             $"{nameof(IndexNumber)}: {IndexNumber}";
    }
    
    /// <summary>
    /// Describes one source file to be moved: where it comes from, the normalized name it will get,
    /// the directory chosen for it and any sorter error. Nested Files turn it into a bundle whose
    /// extension becomes .zip.
    /// </summary>
    [Serializable]
    public class CommonMoveFileInfo {
        private readonly string source_full_path;
        private readonly int? id_source_file;
        private Enums.BackEnd.SorterError sorter_error;
        /// <summary>
        /// Starts as an empty list, so Extension keeps the source extension until files are added.
        /// If the setter assigns null, the ?. in Extension also falls back to the source extension.
        /// </summary>
        private List<CommonMoveFileInfo> files = new List<CommonMoveFileInfo>();

        public CommonMoveFileInfo(string source, int? id_source_file, string kit_code = null, SorterError sorter_error = SorterError.None) {
            this.id_source_file = id_source_file;
            this.sorter_error = sorter_error;

            // SourcePath starts equal to the full path but can be set on its own. SourceName and
            // Extension always read the readonly source_full_path, so changing SourcePath does not
            // change them.
            SourcePath = source_full_path = source;

            // Удалить все начальные и конечные пробелы
            // Все последовательности из более чем одного пробела заменить одним пробелом
            // Если код стоит в начале или в конце названия - привести его написание к переданному
            DestinationName = System.Text.RegularExpressions.Regex.Replace(SourceName?.Trim() ?? string.Empty, @"\s+", " ");
            // Example with kit_code "AB-12" and source "C:\in\ab-12   plan .pdf": SourceName is
            // "ab-12   plan ", trimming and collapsing give "ab-12 plan", the case-insensitive
            // prefix check matches, and the name becomes "AB-12 plan". Without a kit code only the
            // whitespace cleanup applies. Note that \s+ also turns a single tab or newline into a
            // space.
            if (!string.IsNullOrEmpty(kit_code)) {
                if (DestinationName.ToLower().StartsWith(kit_code.ToLower())) DestinationName = kit_code + DestinationName.Substring(kit_code.Length);
                // Runs after the prefix step on the already rewritten name, so a code at both ends
                // is normalized at both ends. A name equal to the code matches both checks and
                // simply becomes the code.
                if (DestinationName.ToLower().EndsWith(kit_code.ToLower())) DestinationName = DestinationName.Substring(0, DestinationName.Length - kit_code.Length) + kit_code;
            }
        }

        public int? IdSourceFile => id_source_file;
        public Enums.BackEnd.SorterError SorterError {
            get => sorter_error;
            set => sorter_error = value;
        }

        // ReSharper disable once UnusedMember.Global
        public List<CommonMoveFileInfo> Files {
            get => files;
            // ReSharper disable once UnusedMember.Global
            set => files = value;
        }

        public string SourceFullPath => source_full_path;

        public string SourcePath { get; set; }
        
        /// <summary>
        /// A null SourceFullPath gives null here, which the constructor turns into an empty
        /// DestinationName.
        /// </summary>
        public string SourceName => System.IO.Path.GetFileNameWithoutExtension(SourceFullPath);

        /// <summary>
        /// Any nested file switches the extension to ".zip". Otherwise the source extension is used
        /// with its dot, or an empty string if there is none.
        /// </summary>
        public string Extension => files?.Count > 0 ? ".zip" : System.IO.Path.GetExtension(SourceFullPath);

        /// <summary>
        /// A missing directory or file name is replaced by an empty string, so before
        /// DestinationDirectory is set this yields only the file name.
        /// </summary>
        public string DestinationPath => System.IO.Path.Combine(DestinationDirectory ?? string.Empty, DestinationFileName ?? string.Empty);

        public string DestinationFileName => DestinationName + Extension;

        public string DestinationDirectory { get; set; }

        public string DestinationName { get; set; }

        /// <summary>
        /// True once a destination directory has been assigned, even an empty string; only null
        /// counts as undetermined.
        /// </summary>
        public bool Determined => DestinationDirectory != null;
    }

    /// <summary>
    /// A project kit with its file, code, name, change number, planned and actual terms, permit
    /// number, loader, parent, separator and status. The constructor validates only code, which
    /// must contain a non-whitespace character.
    /// </summary>
    [Serializable]
    public sealed class CommonProjectKit : AbstractClasses.BaseProjectKit {
        private readonly int id_file;
        private readonly string code, name;
        private readonly int? change_number;
        private readonly string permit_number;
        private readonly int? id_user_loader, id_parent, id_separator;
        private readonly DateTime planned_term;
        private readonly DateTime? actual_term;
        private readonly KitStatus kit_status;

        public CommonProjectKit(int id, int id_project, int id_project_stage,
                                int id_file, string code, string name, int? change_number,
                                DateTime planned_term, DateTime? actual_term, string permit_number,
                                int? id_user_loader, ushort index_number, int? id_parent, int? id_separator,
                                KitStatus kit_status)
            : base(id, id_project, id_project_stage, index_number) {
            if (string.IsNullOrWhiteSpace(code)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(code));

            this.id_file = id_file;
            this.change_number = change_number;
            this.planned_term = planned_term;
            this.actual_term = actual_term;
            this.permit_number = permit_number;
            this.id_user_loader = id_user_loader;
            this.id_parent = id_parent;
            this.id_separator = id_separator;
            this.kit_status = kit_status;

            this.code = code;
            this.name = name;
        }

        public int IdFile => id_file;
        public string Code => code;
        public string Name => name;
        public int? ChangeNumber => change_number;
        /// <summary>
        /// The planned term is required and is converted to local time on each read.
        /// </summary>
        public DateTime PlannedTerm => planned_term.ToLocalTime();
        /// <summary>
        /// A null actual term stays null; any other value is converted like PlannedTerm.
        /// </summary>
        public DateTime? ActualTerm => actual_term?.ToLocalTime();
        public string PermitNumber => permit_number;
        public int? IdUserLoader => id_user_loader;
        public int? IdParent => id_parent;
        public int? IdSeparator => id_separator;
        /// <summary>
        /// Returns the whole status object, not its UID; compare statuses through Uid.
        /// </summary>
        public KitStatus KitStat => kit_status;

        public override string ToString() => $"{nameof(id)}: {id}, {nameof(code)}: {code}, {nameof(name)}: {name}";

        [Serializable]
        public sealed class MatchingUser {
            private readonly CommonUser common_user;
            private readonly bool? is_confirmed;
            private readonly bool can_replaced;

            public MatchingUser(CommonUser common_user, bool? is_confirmed, bool can_replaced) {
                this.common_user = common_user;
                this.is_confirmed = is_confirmed;
                this.can_replaced = can_replaced;
            }

            public CommonUser CommonUser => common_user;
            public bool? IsConfirmed => is_confirmed;
            public bool CanReplaced => can_replaced;

            /// <summary>
            /// CanReplaced is left out of the text.
            /// </summary>
            public override string ToString() => $"{nameof(CommonUser)}: {CommonUser}, {nameof(IsConfirmed)}: {IsConfirmed}";
        }

        [Serializable]
        public sealed class KitStatus {
            [Serializable]
            public enum UID {
                None = 0,
                InDesigning = 1,
                [Obsolete]
                OnConfirmation = 2,
                [Obsolete]
                Agreed = 3,
                Suspended = 4,
                Obsolete = 5,
                ReDesigning = 6,
                InternalConfirmation = 7,
                ExternalConfirmation = 8,
                OnDigitalSignature = 9,
                OnRegArchive = 10,
                Archived = 11,
                IssuedToCustomer = 12
            }

            private readonly UID uid;
            private readonly string name, description;

            /// <summary>
            /// Name and description must be non-null, but empty strings pass.
            /// </summary>
            public KitStatus(UID uid, string name, string description) {
                this.uid = uid;
                this.name = name ?? throw new ArgumentNullException(nameof(name));
                this.description = description ?? throw new ArgumentNullException(nameof(description));
            }

            public UID Uid => uid;
            public string Name => name;
            public string Description => description;

            public override string ToString() => $"{nameof(Uid)}: {Uid}, {nameof(Name)}: {Name}";
        }
        
        [Serializable]
        public sealed class LetterAndResponseLetter {
            private readonly int id_letter, id_kit;
            private readonly int? id_response_letter;
            private readonly string letter_number, response_letter_number;

            public LetterAndResponseLetter(int id_letter, int? id_response_letter, string letter_number, string response_letter_number, int id_kit) {
                if (string.IsNullOrWhiteSpace(letter_number)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(letter_number));

                this.id_letter = id_letter;
                this.id_response_letter = id_response_letter;
                this.letter_number = letter_number;
                this.response_letter_number = response_letter_number;
                this.id_kit = id_kit;
            }

            public int IdLetter => id_letter;
            public int? IdResponseLetter => id_response_letter;
            public string LetterNumber => letter_number;
            public string ResponseLetterNumber => response_letter_number;
            public int IdKit => id_kit;
        }
    }
}

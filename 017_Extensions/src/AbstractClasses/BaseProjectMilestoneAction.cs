using JetBrains.Annotations;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Extensions.CommonTypes.ProjectMilestone;

namespace Extensions.AbstractClasses
{
    /// <summary>
    /// Derived types must be listed here to serialize through a base-typed member.
    /// </summary>
    [Serializable, KnownType(typeof(CommonAvailableProjectMilestoneAction)), KnownType(typeof(CommonProjectMilestoneAction))]
    public abstract class BaseProjectMilestoneAction
    {
        /// <summary>
        /// Descriptions are Russian UI text shown to users; the numeric values may be stored or
        /// sent, so existing numbers should not change.
        /// </summary>
        [Serializable]
        public enum EResultType
        {
            /// <summary>
            /// Zero is the default for an unset result.
            /// </summary>
            [Description("Отсутствие результата, вероятно ошибка")] [UsedImplicitly]
            None = 0,

            [Description("Загрузка файла. Выберите файл, который является результатом работы по данному действию. Файл будет скопирован в специальную папку \"Документы ГИПа\" в корне проекта.")]
            [UsedImplicitly]
            UploadDocument = 1,

            [Description("Заполнение разделов проекта. Выберите любой существующий раздел проекта.")]
            [UsedImplicitly]
            CompleteKits = 2,

            [Description("Выбор письма в СДП. Выберите письмо которое является результатом работы по данному действию.")]
            [UsedImplicitly]
            Letter = 3,

            [Description("Выбор письма или загрузка файла. Выберите что является результатом работы, письмо или файл.")]
            [UsedImplicitly]
            LetterOrFile = 4,

            [Description("Ссылка на папку. Выберите папку которая является результатом работы по данному действию. Папка будет скопирована в специальную папку в корне проекта \"Документы ГИПа\".")]
            [UsedImplicitly]
            FolderLink = 5,

            /// <summary>
            /// Values 6 and 7 both refer to a kit with a contractor-department user; 7 also
            /// requires that user's positive approval.
            /// </summary>
            [Description("Ссылка на комплект в котором есть пользователь из отдела Подрядчик. Выберите комплект который является результатом работы по данному действию. В комплекте должен быть назначен исполнитель из отдела Подрядчик.")]
            [UsedImplicitly]
            RightContractor = 6,

            [Description("Ссылка на комплект в котором есть пользователь из отдела Подрядчик и этот пользователь согласовал комплект. Выберите комплект который является результатом работы по данному действию. В комплекте должен быть назначен согласующий из отдела Подрядчик. Так же этот пользователь должен положительно согласовать комплект.")]
            [UsedImplicitly]
            RightContractorAndApproval = 7
        }

        #region FIELDS



        private readonly Int32 id;

        // ReSharper disable once InconsistentNaming
        private readonly String action_name;

        // ReSharper disable once InconsistentNaming
        private readonly String result_name;

        // ReSharper disable once InconsistentNaming
        private readonly EResultType result_type;

        private readonly Int32 ratio;

        private readonly Boolean available_contain_additional_text;

        #endregion

        #region PROPERTIES

        public Int32 Id
        {
            get => id;
        }

        public String ActionName
        {
            get => action_name;
        }

        public String ResultName
        {
            get => result_name;
        }

        public EResultType ResultType
        {
            get => result_type;
        }

        public Int32 Ratio
        {
            get => ratio;
        }

        public Boolean AvailableContainAdditionalText
        {
            get => available_contain_additional_text;
        }

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// No values are validated here; ratio and names are stored as given, null included.
        /// </summary>
        protected BaseProjectMilestoneAction(Int32 id, String action_name, String result_name, EResultType result_type, Int32 ratio, Boolean available_contain_additional_text)
        {
            this.id = id;
            this.action_name = action_name;
            this.result_name = result_name;
            this.result_type = result_type;
            this.ratio = ratio;
            this.available_contain_additional_text = available_contain_additional_text;
        }

        #endregion
    }
}

/*
 * Holds the Russian captions for dialog buttons and titles, and the string keys under which dialog
 * parameters are passed. Every key's value equals its constant name without the Param suffix, so a
 * key and its value can be told apart from the name alone. Keys are matched by their string value,
 * so changing a value changes which entry a lookup under that key finds.
 */
namespace ClientExtensions
{
    public static class DialogConstants
    {
        // Кнопки
        public const string Ok = "Ок";
        /// <summary>
        /// Button captions are display text, not keys; they sit apart from the Param keys below.
        /// </summary>
        public const string Cancel = "Отмена";
        public const string Yes = "Да";
        public const string No = "Нет";
        public const string Retry = "Повторить";
        public const string Abort = "Прервать";
        public const string Ignore = "Игнорировать";

        // Заголовки
        public const string TitleAttention = "Внимание";
        public const string TitleWarning = "Предупреждение";

        //Сообщение от диалогового окна
        
        
        public const string ExternalWindowParam = "ExternalWindow";
        /// <summary>
        /// These keys, like ExternalWindowParam above, name the standard dialog settings, for
        /// example MessageParam is "Message" and AllowMultilineParam is "AllowMultiline".
        /// </summary>
        public const string MessageParam = "Message";
        public const string AcceptButtonParam = "AcceptButton";
        public const string CancelButtonParam = "CancelButton";
        public const string CloseOnOutsideClickParam = "CloseOnOutsideClick";
        public const string TitleParam = "Title";
        /// <summary>
        /// Its value is a key string like its neighbours; only the constant name lacks the Param
        /// suffix.
        /// </summary>
        public const string ShowTitle = "ShowTitle";
        public const string AllowEmptyTextParam = "AllowEmptyText";
        public const string AllowSizeChangeParam = "AllowSizeChange";
        public const string TextAmountParam = "TextAmount";
        public const string ForbiddenSymbolsParam = "ForbiddenSymbols";
        public const string TextSelectionTypeParam = "TextSelectionType";
        public const string InputTextParam = "InputText";
        public const string LocalSettingsParam = "LocalSettings";
        public const string DialogNameParam = "DialogName";
        public const string DialogIdParam = "DialogId";
        public const string AllowMultilineParam = "AllowMultiline";

        //Параметры
        public const string Boolean1Param = "Boolean1";
        /// <summary>
        /// Generic keys come in numbered pairs for each value kind, from Boolean through Interface,
        /// ten kinds and twenty keys in all, for example Int1Param is "Int1" and Int2Param is
        /// "Int2".
        /// </summary>
        public const string Boolean2Param = "Boolean2";
        public const string String1Param  = "String1";
        public const string String2Param  = "String2";
        public const string Int1Param     = "Int1";
        public const string Int2Param     = "Int2";
        public const string UInt1Param    = "UInt1";
        public const string UInt2Param    = "UInt2";
        public const string Long1Param    = "Long1";
        public const string Long2Param    = "Long2";
        public const string Double1Param  = "Double1";
        public const string Double2Param  = "Double2";
        public const string Array1Param   = "Array1";
        public const string Array2Param   = "Array2";
        public const string Enum1Param     = "Enum1";
        public const string Enum2Param     = "Enum2";
        public const string Object1Param  = "Object1";
        public const string Object2Param  = "Object2";
        public const string Interface1Param = "Interface1";
        public const string Interface2Param = "Interface2";

    }
}

namespace Extensions.Enums.BackEnd
{
    public enum CanEditMsgResult
    {
        /// <summary>Нет доступа</summary>
        AccessDenied,

        /// <summary>Разрешено редактировать</summary>
        Allowed,

        /// <summary>Время истекло</summary>
        TimeIsUp
    }
}

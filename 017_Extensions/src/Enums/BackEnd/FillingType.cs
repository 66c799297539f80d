namespace Extensions.Enums.BackEnd
{
    /// <summary>
    /// Implicit values Automatic = 0, Manual = 1, NotFilled = 2; the default value of a field is
    /// Automatic, not NotFilled.
    /// </summary>
    public enum FillingType
    {
        /// <summary>
        /// Заполнение типа автоматически
        /// </summary>
        Automatic,

        /// <summary>
        /// Заполнение типа вручную
        /// </summary>
        Manual,

        /// <summary>
        /// Заполнение типа не проставлялось
        /// </summary>
        NotFilled
    }
}

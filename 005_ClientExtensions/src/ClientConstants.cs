namespace ClientExtensions
{
    /// <summary>
    /// Values shared across the client that have no more specific constants class.
    /// </summary>
    public static class ClientConstants
    {
        /// <summary>
        /// Количество дней между последней датой оцененных часов сотрудника и текущим днем, дни за который нужно обновить
        /// </summary>
        public const int UpdateHourRatings = 7;

        /// <summary>
        /// Width and least height, in device-independent pixels, a dialog of DialogControl starts with.
        /// </summary>
        public const double WindowWidth = 600;
        public const double MinWindowHeight = 200;
    }
}

#nullable enable

using LiteDB;
using System;

namespace Extensions.CommonTypes.Analytics
{
    /// <summary>
    /// Класс, представляющий основные сведения для учётной записи.
    /// </summary>
    [Serializable]
    public sealed class CommonPrivateProfileInfoSlim
    {
        /// <summary>
        /// All fields are readonly and set only in the constructor, so an instance never changes
        /// after creation; a different summary needs a new object.
        /// </summary>
        private readonly int id_user;

        /// <summary>
        /// The constructor does not check that a start date comes before its end date, or that the
        /// previous period ends before the current one starts. Callers must supply consistent
        /// dates.
        /// </summary>
        private readonly DateTime start_period;
        private readonly DateTime end_period;
        private readonly DateTime old_start_period;
        private readonly DateTime old_end_period;

        /// <summary>
        /// Both records are marked Serializable, which the Serializable outer class needs so that
        /// binary serialization can also write these fields.
        /// </summary>
        private readonly RRankingPosition ranking_position;
        private readonly RCurrentDayRating current_day_rating;

        /// <summary>
        /// Nullable checking is on and both record parameters are non-nullable, so null gives only
        /// a compile-time warning. Nothing rejects null when the program runs.
        /// </summary>
        public CommonPrivateProfileInfoSlim(
            int id_user,
            DateTime start_period,
            DateTime end_period,
            DateTime old_start_period,
            DateTime old_end_period,
            RRankingPosition ranking_position,
            RCurrentDayRating current_day_rating)
        {
            this.id_user = id_user;

            this.start_period = start_period;
            this.end_period = end_period;
            this.old_start_period = old_start_period;
            this.old_end_period = old_end_period;

            // Records compare by value, so two summaries holding equal rankings see equal records
            // here even when they are different instances.
            this.ranking_position = ranking_position;
            this.current_day_rating = current_day_rating;
        }

        /// <summary>
        /// ID учётной записи.
        /// </summary>
        public int IdUser => id_user;

        /// <summary>
        /// Начало текущего учебного периода.
        /// </summary>
        public DateTime StartPeriod => start_period;

        /// <summary>
        /// Конец текущего учебного периода.
        /// </summary>
        public DateTime EndPeriod => end_period;

        /// <summary>
        /// Начало предыдущего учебного периода.
        /// </summary>
        public DateTime OldStartPeriod => old_start_period;

        /// <summary>
        /// Конец предыдущего учебного периода.
        /// </summary>
        public DateTime OldEndPeriod => old_end_period;

        /// <summary>
        /// Данные текущего рейтинга.
        /// </summary>
        public RRankingPosition RankingPosition => ranking_position;

        /// <summary>
        /// Данные рейтинга за текущий день.
        /// </summary>
        public RCurrentDayRating CurrentDayRating => current_day_rating;

        /// <summary>
        /// Ранжированная информация о пользователе.
        /// </summary>
        /// <param name="Current">Позиция пользователя в его группе за текущий учебный период.</param>
        /// <param name="TotalNumber">Количество обучающихся в его группе за текущий учбеный период.</param>
        /// <param name="Old">Позиция пользователя в его группе за прошедший учебный период.</param>
        /// <param name="CurrentScore">Количество набранных баллов за текущий учебный период.</param>
        /// <param name="OldTotalNumber">Количество обучающихся в его группе за предыдущий учбеный период.</param>
        /// <param name="OldCurrentScore">Количество набранных баллов за прошедший учебный период.</param>
        [Serializable]
        public record RRankingPosition(
            ushort Current,
            int CurrentScore,
            ushort TotalNumber,

            ushort Old,
            int OldCurrentScore,
            ushort OldTotalNumber
        );

        /// <summary>
        /// Данные суточного рейтинга.
        /// </summary>
        /// <param name="Current">Текущая позиция в рейтинге на сегодняшний день.</param>
        /// <param name="TotalNumber">Количество обучающихся в его группе.</param>
        /// <param name="Yesterday">Позиция за предыдущий день.</param>
        /// <param name="YesterdayTotalNumber">Количество обучающихся в его группе в предыдущий день, включая новых.</param>
        [Serializable]
        public record RCurrentDayRating(
                 ushort Current,
                 ushort TotalNumber,
                 ushort Yesterday,
                 ushort YesterdayTotalNumber
             );
    }
}

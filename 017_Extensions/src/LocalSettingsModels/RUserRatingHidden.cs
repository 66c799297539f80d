using System;

namespace Extensions.LocalSettingsModels
{
    /// <summary>
    /// Информация о скрытии оценки в отчете
    /// </summary>
    /// <param name="DateTime">когда скрыта</param>
    /// <param name="IsHidden">скрыта или нет</param>
    public record RUserRatingHidden(DateTime DateTime, bool IsHidden)
    {
        /// <summary>
        /// Parameterless constructor lets the serializer build the record before filling its
        /// properties; it starts unset and not hidden.
        /// </summary>
        public RUserRatingHidden() : this(default, false) { }
    }
}

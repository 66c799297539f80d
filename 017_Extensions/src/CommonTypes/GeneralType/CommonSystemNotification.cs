/*
 * System notification with a kind, a non-blank message and a timestamp. CreateInfo and CreateWarn
 * stamp it with the current UTC time. The UtcDateTime property returns that stored time converted
 * to local time.
 */
using System;

namespace Extensions.CommonTypes.GeneralType
{
    /// <summary>
    ///     Общий класс для системных оповещений
    /// </summary>
    [Serializable]
    public class CommonSystemNotification
    {
        private readonly TypeSN type_sn;
        private readonly string message;
        private readonly DateTime utc_date_time;

        public CommonSystemNotification(TypeSN type_sn, DateTime utc_date_time, string message)
        {
            // Null, empty or whitespace-only text throws ArgumentException; the kind and the time
            // are not checked.
            if (string.IsNullOrWhiteSpace(message)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(message));

            this.type_sn = type_sn;
            this.message = message;
            this.utc_date_time = utc_date_time;
        }

        public static CommonSystemNotification CreateInfo(string message_s)
        {
            return new CommonSystemNotification(TypeSN.Information, DateTime.UtcNow, message_s);
        }

        public static CommonSystemNotification CreateWarn(string message_s)
        {
            return new CommonSystemNotification(TypeSN.Warning, DateTime.UtcNow, message_s);
        }

        public TypeSN TypeSn => type_sn;

        public string Message => message;

        /// <summary>
        /// ToLocalTime returns a value of Local kind unchanged and treats a value of Unspecified
        /// kind as UTC.
        /// </summary>
        public DateTime UtcDateTime => utc_date_time.ToLocalTime();

        public override string ToString()
        {
            return $"{nameof(type_sn)}: {type_sn}, {nameof(message)}: {message}";
        }

        /// <summary>
        /// Neither factory uses None.
        /// </summary>
        [Serializable]
        public enum TypeSN
        {
            None,

            Warning,

            Information
        }
    }
}

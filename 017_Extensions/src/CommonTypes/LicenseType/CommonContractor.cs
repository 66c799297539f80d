/*
 * Serializable contractor entry within a license: id, name, description, a user limit and the
 * remaining free places. The validating constructor guards each value, while the parameterless
 * constructor and the public setters let serializers or callers fill the fields with no checks at
 * all.
 */
using System;

namespace Extensions.CommonTypes.LicenseType
{
    [Serializable]
    public sealed class CommonContractor
    {
        private int id_contractor_lic;

        private string name_contractor;

        private string description;

        private int limit_count;

        private int available_space;

        /// <summary>
        /// Leaves every field at its default: id and counts 0, and strings null.
        /// </summary>
        public CommonContractor() { }

        /// <summary>
        /// The two counts come before the description in the argument list.
        /// </summary>
        public CommonContractor(
            int id_contractor_lic,
            string name_contractor,
            int limit_count,
            int available_space,
            string description
        )
        {
            // Ids down to -1 are accepted, so -1 passes and -2 or lower throws.
            if (id_contractor_lic <= -2)
                throw new ArgumentOutOfRangeException(nameof(id_contractor_lic));

            if (string.IsNullOrWhiteSpace(name_contractor))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(name_contractor));

            if (limit_count < 0)
                throw new ArgumentOutOfRangeException(nameof(limit_count));

            if (available_space < 0)
                throw new ArgumentOutOfRangeException(nameof(available_space));

            this.id_contractor_lic = id_contractor_lic;
            this.name_contractor = name_contractor;
            // The description must not be null but may be empty or blank, unlike the name.
            this.description = description ?? throw new ArgumentNullException(nameof(description));
            this.limit_count = limit_count;
            this.available_space = available_space;
        }

        /// <summary>
        /// Id подрядчика
        /// </summary>
        public int IdContractor { get => id_contractor_lic; set => id_contractor_lic = value; }

        /// <summary>
        /// Имя подрядчика
        /// </summary>
        public string NameContractor { get => name_contractor; set => name_contractor = value; }

        /// <summary>
        /// Описание подрядчика
        /// </summary>
        public string Description { get => description; set => description = value; }

        /// <summary>
        /// Лимит пользователей от данного подрядчика
        /// </summary>
        public int LimitCount { get => limit_count; set => limit_count = value; }

        /// <summary>
        /// Количество доступного свободного места
        /// </summary>
        public int AvailableSpace { get => available_space; set => available_space = value; }
    }
}

/*
 * Immutable license record for one server, covering key, activation, payment and expiry dates,
 * client count, network data, contractors and feature records. The constructor runs its checks in
 * the order written and assigns fields only after all of them pass, so the first failing check
 * decides which exception the caller sees. Contractors are copied into an array once, and every
 * other reference is kept as passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extensions.Enums.BackEnd;

namespace Extensions.CommonTypes.LicenseType
{
    [Serializable]
    public sealed class CommonServer
    {
        private readonly DateTime? activate_date;
        private readonly int clients_count;
        private readonly string description;
        private readonly DateTime? expiry_date;
        private readonly int id;
        private readonly string ip;
        private readonly int license_duratuon;
        private readonly string license_key;
        private readonly string name;
        private readonly DateTime payment_date;
        private readonly string server_id;
        /// <summary>
        /// Filled from a single enumeration of the constructor argument, so later changes to the
        /// source sequence do not reach this object.
        /// </summary>
        private readonly CommonContractor[] contractors;
        private readonly int port_prefix;
        /// <summary>
        /// Marked obsolete, as is its property, and stored as passed with no check, next to
        /// FunctionalityRecords.
        /// </summary>
        [Obsolete] private readonly Functionality functionality;
        private readonly string site_uri;
        private readonly FunctionalityRecord[] functionality_records;
        private readonly bool is_server_test;

        public CommonServer(
            DateTime? activate_date,
            int clients_count,
            string description,
            DateTime? expiry_date,
            int id,
            string ip,
            int license_duratuon,
            string license_key,
            string name,
            DateTime payment_date,
            string server_id,
            IEnumerable<CommonContractor> contractors,
            int port_prefix,
            Functionality functionality,
            string site_uri,
            FunctionalityRecord[] functionality_records,
            bool is_server_test)
        {
            // Contractors are checked first, so a null sequence is reported before any invalid
            // string or number.
            if (contractors == null)
                throw new ArgumentNullException(nameof(contractors));

            // Each required text must contain a non-whitespace character. site_uri is not checked
            // and may be null or empty.
            if (string.IsNullOrWhiteSpace(description))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(description));

            if (string.IsNullOrWhiteSpace(ip))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(ip));

            if (string.IsNullOrWhiteSpace(license_key))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(license_key));

            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(name));

            if (string.IsNullOrWhiteSpace(server_id))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(server_id));

            // Numeric ranges: clients_count and license_duratuon may be zero, and id must be 1 or
            // more. port_prefix and the dates are not checked, so an expiry date before the
            // activation date is accepted.
            if (clients_count < 0)
                throw new ArgumentOutOfRangeException(nameof(clients_count));

            if (id <= 0)
                throw new ArgumentOutOfRangeException(nameof(id));

            if (license_duratuon < 0)
                throw new ArgumentOutOfRangeException(nameof(license_duratuon));

            this.activate_date = activate_date;
            this.clients_count = clients_count;
            this.description = description;
            this.expiry_date = expiry_date;
            this.id = id;
            this.ip = ip;
            this.license_duratuon = license_duratuon;
            this.license_key = license_key;
            this.name = name;
            this.payment_date = payment_date;
            this.server_id = server_id;
            this.port_prefix = port_prefix;
            this.functionality = functionality;
            this.site_uri = site_uri;
            this.functionality_records = functionality_records;
            this.is_server_test = is_server_test;

            // ToArray runs last, so a lazy sequence is enumerated only after every other argument
            // has passed.
            this.contractors = contractors.ToArray();
        }

        public DateTime? ActivateDate => activate_date;

        public int ClientsCount => clients_count;

        public string Description => description;

        public DateTime? ExpiryDate => expiry_date;

        public int Id => id;

        public string Ip => ip;

        public int LicenseDuratuon => license_duratuon;

        public string LicenseKey => license_key;

        public string Name => name;

        public DateTime PaymentDate => payment_date;

        public string ServerId => server_id;

        /// <summary>
        /// Exposes the stored array typed as IEnumerable, and the same array instance is returned
        /// on each read.
        /// </summary>
        public IEnumerable<CommonContractor> Contractors => contractors;

        public int PortPrefix => port_prefix;

        [Obsolete]
        public Functionality Functionality => functionality;

        public string SiteUri => site_uri;

        /// <summary>
        /// Returned as stored and possibly null, since the constructor does not check it.
        /// </summary>
        public FunctionalityRecord[] FunctionalityRecords => functionality_records;

        public bool IsServerTest => is_server_test;
    }
}

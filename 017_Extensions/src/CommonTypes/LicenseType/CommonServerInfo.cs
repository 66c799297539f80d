/*
 * Editable server description, filled either through a parameterless constructor and setters or
 * through a constructor that checks its text and contractor arguments. Unlike CommonServer, it
 * keeps the contractor sequence as passed instead of copying it, so a lazy or shared sequence is
 * read each time callers enumerate it.
 */
using System;
using System.Collections.Generic;
using Extensions.Enums.BackEnd;

namespace Extensions.CommonTypes.LicenseType
{
    [Serializable]
    public sealed class CommonServerInfo
    {
        private string name;

        private string description;

        private string uri;

        private int port_prefix;

        private IEnumerable<CommonContractor> contractors;

        [Obsolete]
        private Functionality functionality;

        private string site_uri;

        private FunctionalityRecord[] functionality_records;

        /// <summary>
        /// There is no setter, so only the full constructor can set this, and the parameterless
        /// constructor leaves it false.
        /// </summary>
        private bool is_test_server;

        public string Name { get => name; set => name = value; }

        public string Description { get => description; set => description = value; }

        public string Uri { get => uri; set => uri = value; }

        public IEnumerable<CommonContractor> Contractors { get => contractors; set => contractors = value; }

        public int PortPrefix { get => port_prefix; set => port_prefix = value; }

        /// <summary>
        /// Obsolete, yet still settable and still set by the full constructor.
        /// </summary>
        [Obsolete]
        public Functionality Functionality { get => functionality; set => functionality = value; }

        public string SiteUri { get => site_uri; set => site_uri = value; }

        public FunctionalityRecord[] FunctionalityRecords { get => functionality_records; set => functionality_records = value; }

        public bool IsTestServer => is_test_server;

        /// <summary>
        /// Leaves every string and collection null and the numbers at zero until setters fill them.
        /// </summary>
        public CommonServerInfo() { }

        public CommonServerInfo(string name,
                                string description,
                                string uri,
                                IEnumerable<CommonContractor> contractors,
                                int port_prefix,
                                Functionality functionality,
                                string site_uri,
                                FunctionalityRecord[] functionality_records,
                                bool is_test_server)
        {
            // name, description and uri must each contain a non-whitespace character. site_uri and
            // functionality_records are not checked.
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(name));

            if (string.IsNullOrWhiteSpace(description))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(description));

            if (string.IsNullOrWhiteSpace(uri))
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(uri));

            this.name = name;
            this.description = description;
            this.uri = uri;
            this.port_prefix = port_prefix;
            this.functionality = functionality;
            this.site_uri = site_uri;
            this.functionality_records = functionality_records;
            this.is_test_server = is_test_server;
            // The contractor null check runs after the other fields are assigned. A throw here
            // still aborts construction, so the caller never receives the partly set object.
            this.contractors = contractors ?? throw new ArgumentNullException(nameof(contractors));
        }
    }
}

/*
 * Domain, site, mail and service addresses as compile-time constants, with two page addresses
 * built from them.
 */
namespace Extensions.GlobalVariables
{
    /// <summary>
    /// Адреса и наименование доменов сайтов
    /// </summary>
    public static class Site
    {
        public const string Domen = "portal.example";
        public const string SdppUri = "http://portal.example";
        public const string SdppUriRts = "http://rts.portal.example";
        public const string SdppUriSSL = "https://portal.example";
        public const string SdppSmtpUri = "smtp.portal.example";
        /// <summary>
        /// 587 is the standard mail-submission port and is paired with SdppSmtpUri.
        /// </summary>
        public const int SmtpPort = 587;
        public const string SdppMailNewsUri = "news@portal.example";
        public const string SdppMailBugUri = "bug@portal.example";
        public const string SdppMailOfferUri = "offer@portal.example";
        public const string SdppTcp = "net.tcp://portal.example";
        public const string LicSdppTcp = "net.tcp://lic.portal.example";
        public const string SdppName = "portal.example";
        public const string Documentation = "Documentation";

        public const string VersionHistory = "Update";


        /// <summary>
        /// A concatenation of constants is itself a constant, so this value follows SdppUriSSL and
        /// Documentation at compile time: the secure site address, a slash, then the documentation
        /// path.
        /// </summary>
        public const string TaldanexDocumentationUri = SdppUriSSL + "/" + Documentation;

        /// <summary>
        /// Built the same way, from VersionHistory.
        /// </summary>
        public const string TaldanexVersionHistoryUri = SdppUriSSL + "/" + VersionHistory;
    }
}

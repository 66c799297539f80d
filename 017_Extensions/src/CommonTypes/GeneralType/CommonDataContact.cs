using System;

namespace Extensions.CommonTypes.GeneralType
{
    /// <summary>
    /// Contact data of a user profile (messenger and social network accounts).
    /// </summary>
    public static class CommonDataContact
    {
        /// <summary>
        /// The account name of a stored contact: the last part of a link, without query and a
        /// leading '@'. For example "https://vk.com/ivanov/" and "@ivanov" both give "ivanov".
        /// </summary>
        public static string GetOnlyUserName(string contact)
        {
            if (contact == null) throw new ArgumentNullException(nameof(contact));

            string name = contact.Trim();
            int query = name.IndexOfAny(new[] { '?', '#' });
            if (query >= 0) name = name.Substring(0, query);
            name = name.TrimEnd('/');
            int slash = name.LastIndexOf('/');
            if (slash >= 0) name = name.Substring(slash + 1);
            return name.TrimStart('@');
        }
    }
}

namespace ClientExtensions.Helpers.MessageConverter
{
    /// <summary>
    /// The escaping of MessageConverter called on the text itself, as the views write it.
    /// </summary>
    public static class MessageTextExtensions
    {
        /// <summary>
        /// Escapes the text for an attribute value of the message markup.
        /// </summary>
        public static string Escape(this string text) => MessageConverter.Escape(text);

        /// <summary>
        /// Escapes the text for the inside of a tag of the message markup.
        /// </summary>
        public static string EscapeInsideTag(this string text) => MessageConverter.EscapeInsideTag(text);

        /// <summary>
        /// Turns plain text into user markup, as MessageConverter.CleanStringToUserSyntaxString does.
        /// </summary>
        public static string CleanStringToUserSyntaxString(this string text, bool in_quotes = true, bool try_parse_line_path = false, char? driveLabel = null)
            => MessageConverter.CleanStringToUserSyntaxString(text, in_quotes, try_parse_line_path, driveLabel);
    }
}

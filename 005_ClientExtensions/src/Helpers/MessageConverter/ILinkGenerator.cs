/*
 * Turns a url string into a WPF Inline.
 */
using System.Windows.Documents;

namespace ClientExtensions.Helpers.MessageConverter;
public interface ILinkGenerator
{
    Inline GetInlineLink(string url);
}

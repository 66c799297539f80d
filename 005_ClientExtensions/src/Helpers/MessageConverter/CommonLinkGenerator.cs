/*
 * Turns a url into a clickable inline that shows the url in quotes, or into plain quoted text when
 * Uri rejects it.
 */
using System;
using System.Windows;
using System.Windows.Documents;

namespace ClientExtensions.Helpers.MessageConverter;

public class CommonLinkGenerator : ILinkGenerator
{
    public Inline GetInlineLink(string url)
    {
        try
        {
            Hyperlink hyperlink = new Hyperlink();
            hyperlink.Inlines.Add(NewRun($"\"{url}\""));
            // A malformed or relative url makes new Uri throw UriFormatException, and the
            // half-built hyperlink is discarded.
            hyperlink.NavigateUri = new Uri(url);

            return hyperlink;
        }
        catch (UriFormatException)
        {
            return new Run($"\"{url}\"");
        }
    }

    private Run NewRun(string text)
        => new Run() { Text = text, BaselineAlignment = BaselineAlignment.Center };
}

/*
 * Renders a reply link as the quoted reply text, clickable only in certain cases. A channel reply
 * needs its sender among the given project ids, and any other reply needs the current user as
 * sender or receiver. Urls that cannot be parsed fall back to the quoted url itself.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using ClientExtensions.Types.Records;
using ClientExtensions.Types.Records.Chat;

namespace ClientExtensions.Helpers.MessageConverter;

public class ReplyLinkGenerator : ILinkGenerator
{
    private readonly int[] projects_id;
    private readonly int my_id;

    public ReplyLinkGenerator(RReplyLinkPayload link_payload)
    {
        projects_id = link_payload.ProjectsId;
        my_id = link_payload.MyId;
    }

    public Inline GetInlineLink(string url)
    {
        var hyperlink = new Hyperlink
        {
            TextDecorations = null,
        };

        RReplyMessagePayload reply_msg = null;
        try
        {
            reply_msg = MessageConverter.GetProcessedReplyMessage(url);
        }
        catch (Exception)
        {
            // Any parse failure shows the raw url, not the message text.
            return NewRun($"\"{url}\"");
        }

        // Example: with my_id 7, a non-channel reply from 3 to 7 gives a hyperlink, and one from 3
        // to 5 gives plain quoted text. A channel reply from sender 12 is clickable only when
        // projects_id contains 12.
        return reply_msg switch
        {
            not null when reply_msg.IsChannel => projects_id.Contains(reply_msg.Sender) ?
                AddRunWithAds(url, hyperlink, reply_msg) :
                NewRun($"\"{reply_msg.Message}\""),
            not null when reply_msg.Sender == my_id || reply_msg.Reciever == my_id => AddRunWithAds(url, hyperlink, reply_msg),
            _ => NewRun($"\"{reply_msg.Message}\""),
        };
    }
    
    /// <summary>
    /// Falls back to the quoted link url, not the message, when the url is not a valid absolute
    /// Uri.
    /// </summary>
    private static Inline AddRunWithAds(string link_url, Hyperlink hyperlink, RReplyMessagePayload reply_msg)
    {
        hyperlink.Inlines.Add(NewRun($"\"{reply_msg.Message}\""));
        try
        {
            hyperlink.NavigateUri = new Uri(link_url);
        }
        catch (UriFormatException)
        {
            return new Run($"\"{link_url}\"");
        }

        return hyperlink;
    }

    private static Run NewRun(string text)
        => new Run() { Text = text, BaselineAlignment = BaselineAlignment.Center };
}

/*
 * Converts chat message markup, an XML-like tag language, to and from other forms. The markup
 * conversions wrap the text in a <BaseNode> root and parse it with XmlDocument into a tree of
 * BaseNode objects whose children are strings and nested nodes. That tree is then flattened to
 * plain text, HTML or Telegram HTML, built into a WPF FlowDocument, or serialized back to markup
 * after trimming. The reverse path rebuilds markup from a FlowDocument by reading locally set
 * formatting and the Code strings stored on special elements during the forward build. Other
 * helpers wrap bare links and paths in <url> tags, upgrade an older bracket syntax, read reply
 * links, estimate the pixel width a FlowDocument needs and keep per-element values in a dictionary
 * held in Tag.
 */
using ClientExtensions.Models;
using ClientExtensions.Types;
using ClientExtensions.Types.Records.Chat;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml;

namespace ClientExtensions.Helpers.MessageConverter {
    public sealed partial class MessageConverter {

        #region Message converter

        // https://stackoverflow.com/a/55070799
        // https://tproger.ru/translations/regular-expression-python/
        private const string UrlInternalInQuotes = "(\"taldanex://.+?\")";
        /// <summary>
        /// Bare http or https link: everything up to the next space or line feed, so trailing
        /// punctuation such as a final period is part of the match.
        /// </summary>
        private const string UrlExternal = "(http(?:s)?://[^ \n]+)";
        private const string UrlExternalInQuotes = "(\"http(?:s)?://[^ \n]+\")";
        /// <summary>
        /// Quoted drive path; the lazy body stops at the first closing quote, and letter case is
        /// handled by IgnoreCase on the regex that uses it.
        /// </summary>
        private const string UriAnyDriveInQuotes = @"(""[a-z]:\\(.?|.+?)"")";
        /// <summary>
        /// The InLine patterns are anchored with ^ and $. They only mean "the whole line" under
        /// RegexOptions.Multiline, which line_url_regex uses.
        /// </summary>
        private const string UriAnyDriveInLine = @"(^[a-z]:\\(.?|.+?)$)";
        /// <summary>
        /// A whole line that starts with two backslashes, i.e. a network share path.
        /// </summary>
        private const string UriAnyNetwork = @"(^\\\\(.?|.+?)$)";
        private const string UrlInternalInLine = "(^taldanex://(.?|.+?)$)";

        [Obsolete]
        public MessageConverter() { }

        [Obsolete]
        public string Unescape(string source) => source;

        [Obsolete]
        public string TrimWhiteSpacesTabsNewLines(string message) => message?.Trim(new[] { ' ', '\r', '\n', '\t' });

        [Obsolete]
        public string FormatedStringToString(string message) => CleanTALDANEXSyntax(message);

        [Obsolete]
        public string StringToFormatedString(string message) => CleanStringToUserSyntaxString(message);

        private const string DefaultHtmlStyle = @"<style> pre { white-space: pre-wrap; } table { border: 1px solid; border-width: 1px 0px 0px 1px; border-spacing: 0px; } th, td { border:1px solid; border-width: 0px 1px 1px 0px; } figure { margin: 1em; } figure { border: 1px solid; } figcaption { border: solid; border-width: 0px 0px 1px 0px; padding: 0.5em; background-color: lightgray; } blockquote { margin: 0em; padding: 0.5em; } </style>";

        /// <summary>
        /// Wraps links and paths found in plain user text in &lt;url&gt; tags, so the text can
        /// later be parsed as markup. It works line by line. On lines with a quoted or http link,
        /// each match is rewritten in place. A line holding only a drive path, share path or
        /// taldanex address is wrapped whole, and only when try_parse_line_path is set. Blank text,
        /// and text matching neither pattern, is returned unchanged.
        /// </summary>
        public static string CleanStringToUserSyntaxString(string message, bool in_quotes = true, bool try_parse_line_path = false, char? drive_label = null) {
            if (string.IsNullOrWhiteSpace(message))
                return message;
            // At an opening quote only the quoted patterns can match, so a quoted link is consumed
            // together with its quotes and is never matched again as a bare link.
            Regex url_regex = new Regex($"{UrlInternalInQuotes}|{UrlExternalInQuotes}|{UrlExternal}|{UriAnyDriveInQuotes}", RegexOptions.IgnoreCase);
            // IgnoreCase lets the drive patterns accept upper-case letters such as C:\ and lets
            // the taldanex scheme appear in any case.
            Regex line_url_regex = new Regex($"{UriAnyDriveInLine}|{UriAnyNetwork}|{UrlInternalInLine}", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            // This quick test over the whole text avoids splitting and rejoining when nothing
            // would change.
            if (!url_regex.IsMatch(message) && !line_url_regex.IsMatch(message))
                return message;
            // Splits on Environment.NewLine exactly, and the join at the end uses the same
            // separator, so line breaks of that form come back unchanged.
            var strs = Regex.Split(message, Environment.NewLine);
            for (int i = 0; i < strs.Length; i++) {
                // A line with a quoted or http link never reaches the whole-line path check below.
                if (url_regex.IsMatch(strs[i])) {
                    strs[i] = url_regex.Replace(strs[i], match => {
                        // Quotes are stripped before FormattedUri runs; a path on drive_label
                        // becomes a taldanex path URL there.
                        var str = FormattedUri((match.Value).Trim('"'), drive_label);
                        // Only results that parse as absolute URIs are wrapped; anything else
                        // keeps the original match, quotes included.
                        if (Uri.TryCreate(str, UriKind.Absolute, out _)) {
                            str = EscapeInsideTag(str);
                            // With in_quotes set, quotes surround the tag even when the match was
                            // a bare link: see X becomes see "<url>X</url>".
                            return in_quotes ? "\"<url>" + str + "</url>\"" : "<url>" + str + "</url>";
                        } else {
                            return match.Value;
                        }
                    });
                } else if (try_parse_line_path) {
                    // The line is trimmed, so a wrapped line loses its surrounding spaces and
                    // tabs.
                    var curr_str = strs[i].Trim();
                    if (curr_str != null && line_url_regex.IsMatch(curr_str)) {
                        // A path is wrapped only when it parses as an absolute URI and either uses
                        // the taldanex scheme or names a file or directory that exists at call
                        // time, so the result depends on the local file system.
                        if (Uri.TryCreate(curr_str, UriKind.Absolute, out var curr_uri)
                            && (string.Equals(curr_uri.Scheme, "taldanex", StringComparison.InvariantCultureIgnoreCase)
                                || File.Exists(curr_uri.OriginalString) || Directory.Exists(curr_uri.OriginalString))
                        ) {
                            var link_target = EscapeInsideTag(FormattedUri(curr_uri.OriginalString, drive_label));
                            strs[i] = in_quotes ? "\"<url>" + link_target + "</url>\"" : "<url>" + link_target + "</url>";
                        }
                    }
                }
            }
            return string.Join(Environment.NewLine, strs);
        }

        public static RReplyMessagePayload GetProcessedReplyMessage(string reply_message_url) {
            // Replace removes the prefix wherever it occurs, not only at the start.
            var url_parts = (reply_message_url ?? "").Replace("taldanex://reply/", "").Split('/');
            int.TryParse(url_parts.Length > 0 ? url_parts[0] : "", out var pt_msg_id);
            bool.TryParse(url_parts.Length > 1 ? url_parts[1] : "", out var pt_is_message_in_project);
            int.TryParse(url_parts.Length > 2 ? url_parts[2] : "", out var pt_id_author);
            int.TryParse(url_parts.Length > 3 ? url_parts[3] : "", out var pt_id_receiver);
            return new RReplyMessagePayload(
                MessageID: pt_msg_id,
                IsMessageInProject: pt_is_message_in_project,
                AuthorID: pt_id_author,
                ReceiverID: pt_id_receiver,
                MessageText: string.Empty, AuthorName: string.Empty,
                MessageTime: default, AttachmentIds: null);
        }

        // <q>/q/ совместимость
        public static string OldTALDANEXSyntaxToNewTALDANEXSyntax(string old_syntax) {
            var message = old_syntax ?? "";
            // Only text holding the "[url'" form is touched. Everything is escaped first, so the
            // patterns below look for the escaped &lt;q&gt; and &lt;m&gt; forms. Any other tag in
            // the text becomes literal.
            if (message.Contains("[url'")) {
                message = EscapeInsideTag(message);
                // Converts the old quote form: [url'<q>A<m>B</m>C</q>'] becomes <q>A<m>B</m>C</q>,
                // where AddTo later reads A as the quote link, B as the quoted message and C as
                // its header.
                message = Regex.Replace(message, @"(\[url'&lt;q&gt;)(.+?)&lt;m&gt;(.+?)&lt;/m&gt;(.+?)(&lt;/q&gt;'\])",
                    m => $"<q>{m.Groups[2].Value}<m>{m.Groups[3].Value}</m>{m.Groups[4].Value}</q>",
                    RegexOptions.IgnoreCase);
                // Any remaining [url'X'] becomes <url>X</url>; this runs after the quote pattern,
                // so that pattern still sees its own brackets.
                message = Regex.Replace(message, @"(\[url')(.+?)('\])", m => $"<url>{m.Groups[2].Value}</url>", RegexOptions.IgnoreCase);

                // The %perc;5B; and %perc;5D; forms are replaced before the general %perc;, which
                // would otherwise turn %perc;5B; into %5B;.
                message = message.Replace("%perc;5B;", @"[")
                                 .Replace("%perc;5D;", @"]")
                                 .Replace("%perc;", @"%");
            }
            return message;
        }

        /// <summary>
        /// Parses source and yields, in document order, every node of type T that is reached
        /// through a chain of T nodes from the root. The walk only descends into children that are
        /// T, so with T = BoldNode a &lt;b&gt; inside an &lt;i&gt; is not found. Unparsable markup
        /// yields nothing.
        /// </summary>
        public static IEnumerable<T> GetNodes<T>(string source) where T : BaseNode {
            return GetNodes(TALDANEXSyntaxToNodes(source));

            IEnumerable<T> GetNodes(BaseNode node) {
                if (node is null || node.Children is null) yield break;
                for (int i = 0; i < node.Children.Count; i++) {
                    if (node.Children[i] is T value) {
                        yield return value;
                        foreach (var descendant in GetNodes(value))
                            yield return descendant;
                    }
                }
            }
        }

        public static IEnumerable<string> PathEnumerable(string path) {
            if (path is null || path.Length == 0) yield break;
            int start = 0;
            for (int i = 0; i < path.Length; i++) {
                if (path[i] == '/' || path[i] == '\\') {
                    if (i > start)
                        yield return path.Substring(start, i - start);
                    start = i + 1;
                }
            }
            if (start < path.Length)
                yield return path.Substring(start);
        }

        /// <summary>
        /// Flattens markup to plain text and trims line breaks, spaces and tabs at both ends:
        /// quotes get a header line, tables become tab-separated rows and images vanish. Markup
        /// that fails to parse is returned unchanged, tags included.
        /// </summary>
        public static string CleanTALDANEXSyntax(string source) {
            try {
                return PrivateTALDANEXSyntaxToNodes(source ?? "")?
                    .ToCleanString().Trim(trim_chars);
            } catch (Exception) {
                return source;
            }
        }

        /// <summary>
        /// On a parse failure the raw source is returned without escaping.
        /// </summary>
        public static string TALDANEXSyntaxToTelegramHtml(string source) {
            try {
                return PrivateTALDANEXSyntaxToNodes(source ?? "")
                    ?.ToHTML(true);
            } catch (Exception) {
                return source;
            }
        }

        /// <summary>
        /// Returns true only when the Telegram HTML fits max_result_length, and then result holds
        /// that one string. Otherwise it falls back to plain text, as one piece if that fits or
        /// split by BreakPoints, and returns false; so false with a non-null result still carries
        /// text. Unparsable markup gives false and a null result.
        /// </summary>
        public static bool TryTALDANEXSyntaxToTelegramHtml(string source, int max_result_length, out IEnumerable<string> result) {
            result = null;
            var node = TALDANEXSyntaxToNodes(source);
            if (node != null) {
                var result_html = node.ToHTML(for_telegram: true);
                if (result_html.Length <= max_result_length) {
                    result = new[] { result_html };
                    return true;
                } else {
                    string result_txt = node.ToCleanString().Trim(trim_chars);
                    if (result_txt.Length <= max_result_length) {
                        result = new[] { result_txt };
                        return false;
                    } else {
                        result = BreakPoints(result_txt, max_result_length);
                        return false;
                    }
                }
            }
            return false;

            // Делит текст на части не длиннее max_length: по переводу строки, концу предложения, знакам препинания или пробелу
            IEnumerable<string> BreakPoints(string text, int max_length) {
                // For each piece the scan starts at start + max_length and walks back toward
                // start, keeping the best break seen. A space has priority 0, a comma, colon,
                // semicolon or sentence end that follows two letters and precedes a space has 1 to
                // 4, and a line feed has 5. A break replaces the current one only if its priority
                // is strictly higher, so among equals the rightmost wins, and a line feed ends the
                // scan at once. If no break is found, the piece is cut at exactly max_length.
                int start = 0, index = 0, count = 0, last_check = -1;
                while (start < text.Length) {
                    index = start + max_length;
                    // The remainder is returned without trimming, unlike earlier pieces.
                    if (index >= text.Length) {
                        yield return text.Substring(start);
                        yield break;
                    }
                    // count is the piece length; CheckChar sets it so the piece ends just after
                    // the break character.
                    count = max_length;
                    last_check = -1;
                    while (index > start) {
                        index--;
                        CheckChar(0, ' ', false);
                        CheckChar(1, ',', true);
                        CheckChar(2, ':', true);
                        CheckChar(3, ';', true);
                        CheckChar(4, '.', true);
                        CheckChar(4, '!', true);
                        CheckChar(4, '?', true);
                        CheckChar(5, '\n', false);
                        if (last_check == 5)
                            break;
                    }
                    // Example: for "ab cd, ef" with max_length 6, the scan from index 5 finds the
                    // comma after "cd" and before a space, so count = 6 and the first piece is "ab
                    // cd,". The remainder " ef" is then shorter than 6 and is returned as is.
                    var part = text.Substring(start, count).Trim(trim_chars);
                    // Pieces that trim to nothing, such as a run of blank lines, are skipped, but
                    // start still advances past them.
                    if (part.Length > 0)
                        yield return part;
                    start += count;
                }

                // after_word: знак стоит сразу после слова и за ним следует пробел
                void CheckChar(int check, char c, bool after_word) {
                    // index - 2 >= start keeps the two-letter lookback inside the current piece,
                    // and index + 1 < text.Length keeps the lookahead inside the text.
                    if (last_check < check && text[index] == c
                        && (!after_word
                            || (index - 2 >= start && index + 1 < text.Length && text[index + 1] == ' '
                                && char.IsLetter(text[index - 1]) && char.IsLetter(text[index - 2])))) {
                        last_check = check;
                        count = index - start + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Produces HTML for display rather than for Telegram: headers become h2, colors become
        /// spans, and quotes and code become figures. With only_body false the result is wrapped in
        /// a page whose &lt;pre&gt; and pre-wrap style keep the message's line breaks. A parse
        /// failure gives null, or a page with an empty body.
        /// </summary>
        public static string TALDANEXSyntaxToHtml(string source, bool only_body = true, string style = null) {
            style ??= DefaultHtmlStyle;
            string result = null;
            try {
                result = PrivateTALDANEXSyntaxToNodes(source ?? "")?.ToHTML(false);
            } catch (Exception) { }
            return only_body ? result : "<html>" + style + "<body><pre>" + result + "</pre></body></html>";
        }

        #region TALDANEX <-> HTML / WPF
        /// <summary>
        /// Rebuilds markup from a FlowDocument, such as one produced by
        /// TALDANEXSyntaxToFlowDocument and then edited. Runs give escaped text plus tags for their
        /// locally set formatting. Links, tables and inline UI containers give the markup stored in
        /// their Code when they were built, so their content round-trips unchanged. Elements that
        /// match no case add nothing.
        /// </summary>
        public static string FlowDocumentToTALDANEXSyntax(FlowDocument document) {
            return Build(document);

            static string Build(DependencyObject item) {
                Block prev = null;
                // prev is assigned inside the lambda after the Paragraph test has read it, so a
                // line feed is inserted only between two consecutive paragraphs. A type matching
                // several cases takes the first one, so the order of cases matters for derived
                // types.
                return item switch {
                    FlowDocument doc => doc.Blocks.Aggregate("", (s, b) => s + (b is Paragraph && prev is Paragraph ? "\n" : "") + Build(prev = b)),
                    Paragraph p => Set(p, string.Join("", p.Inlines.Select(Build))),
                    Run run => Set(run, EscapeInsideTag(run.Text)),
                    MsgTable msgTable => msgTable.Code,
                    MsgInlineUiContainer iuc => iuc.Code,
                    MsgHyperlink link => link.Code,
                    Span span => Set(span, string.Join("", span.Inlines.Select(Build))),
                    _ => null
                };
            }

            // https://stackoverflow.com/a/60663500

            // (bold italic underlined strikethrough foreground, span)
            static string Set(TextElement r, string v) {
                // Only locally set values count, so a Run inside a bold Span gets no <b> of its
                // own; the Span adds it once. Tags wrap from the inside out in the order f, b, i,
                // u, s, giving for example <s><u><i><b><f color="#FF0000">x</f></b></i></u></s>.
                // Black text gets no <f> tag.
                var new_value = v;
                if (GetLocalValue(r, TextElement.ForegroundProperty, out SolidColorBrush foreground)
                    && !foreground.Color.Equals(Colors.Black)
                    && (ForegroundNode.ToHex(foreground) is string new_hex))
                    new_value = $"<f color=\"{new_hex}\">{new_value}</f>";
                if (GetLocalValue(r, TextElement.FontWeightProperty, out FontWeight fw)
                    && fw == FontWeights.Bold)
                    new_value = $"<b>{new_value}</b>";
                if (GetLocalValue(r, TextElement.FontStyleProperty, out FontStyle fs)
                    && fs == FontStyles.Italic)
                    new_value = $"<i>{new_value}</i>";
                // In a document built by TALDANEXSyntaxToFlowDocument, SetNotInheritProperties has
                // moved underline and strikethrough onto the Runs, so they are found here on the
                // Run rather than on its Span.
                if (GetLocalValue(r, Inline.TextDecorationsProperty, out TextDecorationCollection td)) {
                    if (td.Contains(TextDecorations.Underline[0]))
                        new_value = $"<u>{new_value}</u>";
                    if (td.Contains(TextDecorations.Strikethrough[0]))
                        new_value = $"<s>{new_value}</s>";
                }
                return new_value;
            }
        }

        /// <summary>
        /// Builds a WPF FlowDocument from markup in three steps: the node tree is added under the
        /// document, hyperlinks and images get their behaviors, and text decorations are moved down
        /// onto Runs. drive_label controls how taldanex path links are shown, hyperlink_menu
        /// supplies each link's context menu from its address, and img_getter supplies image data
        /// by id. Any failure gives a document with one paragraph holding the raw source text.
        /// </summary>
        public static FlowDocument TALDANEXSyntaxToFlowDocument(string source, char? drive_label = null
            , Func<string, ContextMenu> hyperlink_menu = null
            , Func<int, IModelImage> img_getter = null
        ) {
            source = source ?? "";
            try {
                var node = PrivateTALDANEXSyntaxToNodes(source);
                var doc = new FlowDocument();
                // The root DocObject has no parent; AddTo threads the current insertion point
                // through the whole build.
                AddTo(node, new(null, doc));
                ApplyBehaviors(doc, drive_label, hyperlink_menu, img_getter);
                SetNotInheritProperties(doc);
                return doc;
            } catch (Exception) {
                return new FlowDocument() {
                    Blocks = { new Paragraph() { Inlines = { new Run() { Text = source } } } }
                };
            }
        }

        private static void ApplyBehaviors(FlowDocument flow_doc, char? drive_label = null
            , Func<string, ContextMenu> hyperlink_menu = null
            , Func<int, IModelImage> img_getter = null
        ) {
            // The hyperlinks are copied to an array before the loop starts changing them.
            foreach (var link in GetVisuals(flow_doc).OfType<Hyperlink>().ToArray()) {
                var str = link?.NavigateUri?.OriginalString;
                if (str is not null && !string.IsNullOrWhiteSpace(str)) {
                    // A null hyperlink_menu leaves the link without a context menu.
                    link.ContextMenu = hyperlink_menu?.Invoke(str);
                    var http_or_https = str.StartsWith("http:") || str.StartsWith("https:");
                    // For taldanex path links, when drive_label is given, the visible text is
                    // replaced by the local path. Only links with no ToolTip are changed. AddTo
                    // sets a ToolTip only when the url node has its own text, so only links whose
                    // text is their address are rewritten.
                    if (!http_or_https && TaldanexUrlFormat.IsTaldanexUrl(str, TaldanexUrlType.Path)) {
                        if (drive_label is not null
                            && Uri.TryCreate(TaldanexUrlFormat.ToLocalTaldanexPath(str, char.ToUpper(drive_label.Value)), UriKind.Absolute, out var uri_path)) {
                            if (link.ToolTip is null && link.Inlines.First() is Run run) {
                                run.Text = uri_path.OriginalString;
                            }
                        }
                    }
                }
            }

            foreach (var img in GetVisuals(flow_doc).OfType<MsgInlineUiContainer>()) {
                // img_getter receives the id from TryGetId; a null getter or a result that is not
                // an IModelImage leaves the container untouched.
                if (img_getter?.Invoke(img.TryGetId()) is IModelImage src) {
                    img.SetSource(src);
                }
            }
        }

        // Сбрасывает параметры, которые не наследуются при обычном создании FlowDocument-документа
        private static void SetNotInheritProperties(FlowDocument flow_doc) {
            // Each Run's decorations are replaced by the union of those set on its Inline
            // ancestors. Afterwards every Span's own decorations are cleared, so underline and
            // strikethrough remain only on Runs. Runs must be handled first, or the Span values
            // would already be gone. The walk up stops at the first ancestor that is not an
            // Inline, such as the Paragraph.
            foreach (var run in GetVisuals(flow_doc).OfType<Run>()) {
                run.TextDecorations = new TextDecorationCollection();
                var parent = run as Inline;
                while ((parent = parent.Parent as Inline) != null) {
                    if (parent.TextDecorations != null) {
                        // Where skips decorations the Run already has, so nested Spans that both
                        // underline add the underline once.
                        foreach (var td in parent.TextDecorations.Where(td => !run.TextDecorations.Contains(td)))
                            run.TextDecorations.Add(td);
                    }
                }
            }
            foreach (var span in GetVisuals(flow_doc).OfType<Span>()) {
                span.TextDecorations = new TextDecorationCollection();
            }
        }

        /// <summary>
        /// Returns null for blank input. http, https and taldanex links get forward slashes. Anything
        /// else is tried as an absolute path with backslashes, so "C:/dir/a.txt" becomes
        /// "C:\dir\a.txt". A result on drive drive_label, in upper or lower case, becomes an taldanex
        /// path URL.
        /// </summary>
        public static string FormattedUri(string uri, char? drive_label = null) {
            Uri new_uri;
            string result_uri;
            if (string.IsNullOrWhiteSpace(uri))
                return null;
            else if (uri.StartsWith("http:") || uri.StartsWith("https:")
                || TaldanexUrlFormat.IsTaldanexUrl(uri, TaldanexUrlType.None)) {
                result_uri = uri.Replace(@"\", "/");
            } else if (Uri.TryCreate(uri.Replace("/", @"\"), UriKind.Absolute, out new_uri)) {
                result_uri = new_uri.OriginalString;
            } else result_uri = uri;
            // The prefix test lowercases both sides and needs a backslash after the colon, which
            // the previous step supplies for forward-slash paths: with drive_label 'D', "d:/docs"
            // has become "d:\docs" and now matches.
            return drive_label.HasValue && result_uri.ToLower().StartsWith($"{char.ToLower(drive_label.Value)}:\\")
                ? TaldanexUrlFormat.ToUrlTaldanexPath(result_uri, drive_label.Value)
                : result_uri;
        }

        /// <summary>
        /// Removes leading whitespace from the first text and trailing whitespace from the last,
        /// stepping into formatting tags and dropping any that are left empty, then serializes the
        /// tree back to markup. nodes_count is 1 plus SumOfNodes, the number of text pieces in the
        /// tree. Example: "&lt;b&gt;  &lt;/b&gt; hi " becomes "hi". On a parse failure the plainly
        /// trimmed source is returned and nodes_count stays 1.
        /// </summary>
        public static string TALDANEXSyntaxTrim(string source, out int nodes_count) {
            nodes_count = 1;
            try {
                var base_node = PrivateTALDANEXSyntaxToNodes(source);
                nodes_count += base_node.SumOfNodes();
                TrimChildren(base_node, _ => 0, s => s.TrimStart());
                TrimChildren(base_node, n => n.Children.Count - 1, s => s.TrimEnd());
                return BaseNodeToTALDANEXSyntax(base_node);
            } catch (Exception) {
                return source?.Trim();
            }
        }

        // Обрезает крайний текст узла; возвращает true, если опустевший узел форматирования можно удалить
        private static bool TrimChildren(BaseNode node, Func<BaseNode, int> index_selector, Func<string, string> trim) {
            // Atomic nodes such as links, images, quotes, tables and code are never entered, so
            // their whitespace is kept and they end the trim.
            if (IsAtomicNode(node))
                return false;
            // Each round trims the text at the chosen end. An emptied string or an emptied
            // formatting child is removed and the next child at that end is tried. The first
            // non-empty piece, or a node that cannot be removed, stops the loop.
            while (node.Children.Any()) {
                var index = index_selector(node);
                if (node.Children[index] is string text) {
                    var trimmed = trim(text);
                    node.Children[index] = trimmed;
                    if (string.IsNullOrEmpty(trimmed))
                        node.Children.RemoveAt(index);
                    else
                        return false;
                } else if (TrimChildren(node.Children[index] as BaseNode, index_selector, trim)) {
                    node.Children.RemoveAt(index);
                } else {
                    return false;
                }
            }
            // Reached only when every child was removed. Only formatting tags report themselves
            // removable, so the root and other structural tags stay even when empty.
            return node is BoldNode or ItalicNode or UnderlineNode or StrikeNode or HeaderNode or ForegroundNode;
        }

        private static bool IsAtomicNode(BaseNode node) =>
            node is null or UrlNode or ImageNode or QuoteNode or TableNode or CodeNode or OldQuoteNode;

        public static string BaseNodeToTALDANEXSyntax(BaseNode base_node) { // Убрать <BaseNode> </BaseNode>
            // ToXML of the root starts with the 10-character <BaseNode> and ends with the
            // 11-character </BaseNode>, so Substring(10, Length - 21) keeps what lies between
            // them. Output of 21 characters or fewer yields null.
            var n = base_node?.ToXML(); return n?.Length > 21 ? n.Substring(10, n.Length - 21) : null;
        }

        /// <summary>
        /// Unlike the private parser, this catches every exception and returns null, so callers
        /// must check for null.
        /// </summary>
        public static BaseNode TALDANEXSyntaxToNodes(string source) {
            try {
                return PrivateTALDANEXSyntaxToNodes(source);
            } catch {
                return null;
            }
        }
        #endregion

        // Возвращает корневой ноде
        private static BaseNode PrivateTALDANEXSyntaxToNodes(string source) {
            // Throws on malformed markup; the public callers catch this.
            XmlDocument xDoc = new XmlDocument();
            // Without PreserveWhitespace, text made only of whitespace between tags, such as the
            // space in <b>a</b> <i>b</i>, would be dropped.
            xDoc.PreserveWhitespace = true;
            // The wrapper element makes bare text or several top-level tags one valid XML
            // document, and it becomes the returned root.
            xDoc.LoadXml("<BaseNode>" + source + "</BaseNode>");

            BaseNode ret = null;
            // ToNodes fills ret as it walks, so ret is read only after the walk.
            ToNodes(xDoc, null);
            return ret;

            void ToNodes(XmlNode x_node, BaseNode parent) {
                object value = null;
                switch (x_node.NodeType) {
                    case XmlNodeType.Document:
                        foreach (XmlNode child in x_node)
                            ToNodes(child, null);
                        break;
                    case XmlNodeType.Element:
                        value = ToNode(x_node);
                        // The wrapper is the outermost element, so it is the first element named
                        // BaseNode; later elements with that name do not replace it.
                        if (ret is null && x_node.Name == "BaseNode")
                            ret = value as BaseNode;
                        foreach (XmlNode child in x_node)
                            ToNodes(child, value as BaseNode);
                        break;
                    // Text and whitespace become string children, and InnerText is already
                    // decoded, so &lt; arrives as <. Comments, CDATA sections and other node kinds
                    // produce no value and are dropped.
                    case XmlNodeType.Text:
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        value = x_node.InnerText;
                        break;
                }
                if (value != null && parent != null)
                    parent.Children.Add(value);
            }

            BaseNode ToNode(XmlNode xml_node) {
                // Tag names are matched in lower case, so <B> equals <b>. Unknown tags, including
                // the wrapper, become a plain BaseNode, so their content is kept without
                // formatting. Attribute names are matched exactly.
                switch (xml_node.Name?.ToLower()) {
                    case "b": return new BoldNode();
                    case "i": return new ItalicNode();
                    case "u": return new UnderlineNode();
                    case "s": return new StrikeNode();
                    case "h": return new HeaderNode();

                    case "url": return new UrlNode() { Text = ParseString(xml_node, "text") };
                    case "f":
                        return new ForegroundNode() {
                            // https://stackoverflow.com/a/2363479
                            Color = ParseString(xml_node, "color")?.ToLower()
                        };
                    case "img": return new ImageNode() { Size = ParseInt(ParseString(xml_node, "size")) };
                    case "quote": return new QuoteNode {
                        Header = ParseString(xml_node, "header"),
                        Link = ParseString(xml_node, "link")
                    };
                    // A missing or unparsable borders attribute means borders are shown.
                    case "table": return new TableNode() { Borders = ParseBool(ParseString(xml_node, "borders"), true) };
                    case "tr": return new TableRowNode();
                    case "td": return new TableDataNode() { Width = ParseInt(ParseString(xml_node, "width")) };
                    case "code": return new CodeNode() { Syntax = ParseString(xml_node, "syntax") };

                    case "q": return new OldQuoteNode();
                    case "m": return new OldQuoteMessageNode();

                    default: return new BaseNode();
                }
            }

            // Missing or non-numeric values become 0.
            static int ParseInt(string value) => int.TryParse(value, out int int_val) ? int_val : 0;

            static bool ParseBool(string value, bool default_value) => bool.TryParse(value, out bool result) ? result : default_value;

            static string ParseString(XmlNode node, string name) => node?.Attributes?.GetNamedItem(name)?.Value;
        }

        /// <summary>
        /// Concatenates ToString of each child; for nodes that is their text without tags, so
        /// &lt;url&gt;&lt;b&gt;a&lt;/b&gt;b&lt;/url&gt; gives "ab". Null input gives null.
        /// </summary>
        private static string JoinText(IEnumerable<object> arr) => arr?.Aggregate("", (r, c) => r + c.ToString());

        /// <summary>
        /// Returns null when v is not an absolute URI.
        /// </summary>
        private static Uri ToUri(string v) => Uri.TryCreate(v, UriKind.Absolute, out var _uri) ? _uri : null;

        public static string Escape(string o) => BaseReplacer(o, false);

        /// <summary>
        /// Used where user text becomes element content of markup, as in
        /// CleanStringToUserSyntaxString and FlowDocumentToTALDANEXSyntax.
        /// </summary>
        public static string EscapeInsideTag(string o) => BaseReplacer(o, true);

        // https://stackoverflow.com/a/6163463
        // https://blog.elmah.io/the-complete-list-of-illegal-characters-in-xml-and-html/
        // https://stackoverflow.com/a/19534865
        // https://stackoverflow.com/questions/6620980/split-string-using-regex

        private static string BaseReplacer(string source, bool in_tag) {
            // Escape also escapes quotes and apostrophes, for attribute values; EscapeInsideTag
            // keeps them, for element content. Characters not allowed in XML 1.0 are dropped,
            // while tab, line feed and carriage return are kept. Escape("a<\"b") gives
            // "a&lt;&quot;b".
            if (source == null)
                return null;
            // The result is built by copying the unchanged stretch since add and then the
            // replacement, so unchanged characters are copied in runs; a dropped character appends
            // null, which adds nothing.
            var result = "";
            int add = 0;

            for (int i = 0; i < source.Length; i++) {
                var repl = ReplaceChar(source[i], out var replace);
                if (replace) {
                    result += source.Substring(add, i - add) + repl;
                    add = i + 1;
                }
            }
            result += source.Substring(add, source.Length - add);
            return result;

            string ReplaceChar(char c, out bool replace) {
                replace = true;
                //quot  "             &quot;  &#34;
                //amp   &             &amp;   &#38;
                //apos  '             &apos;  &#39;
                //lt    <             &lt;    &#60;
                //gt    >             &gt;    &#62;
                switch (c) {
                    case '<': return "&lt;";
                    case '>': return "&gt;";
                    case '&': return "&amp;";
                    case '\'':
                        // break leaves the switch and falls through to replace = false, so the
                        // quote is copied unchanged.
                        if (in_tag) break;
                        return "&apos;";
                    case '"':
                        if (in_tag) break;
                        return "&quot;";
                    // Недопустимые в XML управляющие символы удаляются
                    case '\0':
                    case '\u0001':
                    case '\u0002':
                    case '\u0003':
                    case '\u0004':
                    case '\u0005':
                    case '\u0006':
                    case '\u0007':
                    case '\u0008':
                    case '\u000B':
                    case '\u000C':
                    case '\u000E':
                    case '\u000F':
                    case '\u0010':
                    case '\u0011':
                    case '\u0012':
                    case '\u0013':
                    case '\u0014':
                    case '\u0015':
                    case '\u0016':
                    case '\u0017':
                    case '\u0018':
                    case '\u0019':
                    case '\u001A':
                    case '\u001B':
                    case '\u001C':
                    case '\u001D':
                    case '\u001E':
                    case '\u001F':
                    case '\uFFFE':
                        return null;
                }
                replace = false;
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Mirrors a FlowDocument as a tree of width items to estimate its widest line in pixels.
        /// Each item measures its own text with its element's font, adds a fixed extra width
        /// width_th (padding, borders, image or column width) and combines its children's widths
        /// according to o_type. Pieces of one line are summed, stacked blocks take the maximum, and
        /// tables are summed column by column.
        /// </summary>
        private class FlowDocumentWidthElement {
            string text = "";
            /// <summary>
            /// All text of the descendants, joined in order.
            /// </summary>
            public string SumText => string.Join("", children.Select(x => x.text + x.SumText).ToArray());
            double width_th = 0;
            List<FlowDocumentWidthElement> children = new List<FlowDocumentWidthElement>();
            DependencyObject obj;
            ObjTypes o_type;

            /// <summary>
            /// Text is the default value, so items not set otherwise, such as paragraph lines, Runs
            /// and images, sum their children.
            /// </summary>
            private enum ObjTypes { Text, /*Flant text*/ Blocks, /*Blocks*/ Table, /*Table*/ }

            /// <summary>
            /// Reads the element's effective value; a null element, or a value that is not a T,
            /// gives default(T).
            /// </summary>
            private T GetValue<T>(DependencyProperty p) => obj?.GetValue(p) is T t ? t : default;

            public double FullWidth {
                get {
                    double normal_width = 0;
                    if (children.Any()) {
                        switch (o_type) {
                            case ObjTypes.Text:
                                // Pieces of one line sit side by side.
                                normal_width = children.Sum(x => x.FullWidth); break;
                            case ObjTypes.Blocks:
                                normal_width = Math.Ceiling(children.Max(x => x.FullWidth)); break; // Math.Ceiling для корректного расчёта высоты строки в таблице 
                            case ObjTypes.Table:
                                // The column count is the largest cell count of any row, each
                                // column takes its widest cell, and the table width is their sum.
                                // Example: rows with cells 40|60 and 50 give columns 50 and 60,
                                // for a width of 110.
                                double[] column_widths = new double[children.Max(r => r.children.Count)];
                                for (int i = 0; i < column_widths.Length; i++) {
                                    column_widths[i] = children.Max(r => i < r.children.Count ? r.children[i].FullWidth : 0);
                                }
                                normal_width = column_widths.Sum();
                                break;
                        }
                    }
                    // The item's own text is measured with its element's font family, style,
                    // weight, stretch and size at the main window's DPI; an empty text adds no
                    // width.
                    var text_width = new FormattedText(text ?? "", CultureInfo.CurrentUICulture, FlowDirection.LeftToRight
                        , new Typeface(GetValue<FontFamily>(TextElement.FontFamilyProperty)
                                     , GetValue<FontStyle>(TextElement.FontStyleProperty)
                                     , GetValue<FontWeight>(TextElement.FontWeightProperty)
                                     , GetValue<FontStretch>(TextElement.FontStretchProperty)),
                        GetValue<double>(TextElement.FontSizeProperty),
                        GetValue<SolidColorBrush>(TextElement.ForegroundProperty),
                        VisualTreeHelper.GetDpi(Application.Current.MainWindow).PixelsPerDip).WidthIncludingTrailingWhitespace;
                    return normal_width + text_width + width_th;
                }
            }

            /// <summary>
            /// Builds the item for obj, attaches it to parent first and recurses into its contents.
            /// A Paragraph item is afterwards swapped in parent for one item per line; with a null
            /// parent the unsplit item is returned. align_cell_width lets the table case widen
            /// measured columns to fit their content, which changes the table itself.
            /// </summary>
            public static FlowDocumentWidthElement CreateItem(DependencyObject obj, FlowDocumentWidthElement parent, bool align_cell_width) {
                var item = new FlowDocumentWidthElement { obj = obj };
                parent?.children.Add(item);
                switch (item.obj) {
                    case FlowDocument wr:
                        item.o_type = ObjTypes.Blocks;
                        // Blocks of the document are stacked, and the page's left and right
                        // padding is added.
                        item.width_th = GetDoubleValue(wr.PagePadding.Left) + GetDoubleValue(wr.PagePadding.Right);
                        foreach (var b in wr.Blocks)
                            CreateItem(b, item, align_cell_width);
                        break;

                    case Paragraph wr:
                        item.width_th = GetDoubleValue(wr.BorderThickness.Left) + GetDoubleValue(wr.BorderThickness.Right) + GetDoubleValue(wr.Padding.Left) + GetDoubleValue(wr.Padding.Right); // не учитывает Margin
                        foreach (var o in GetVisuals(wr).Where(o => o is Run or System.Windows.Controls.Image)) { // Учитывая всё возможное содержимое в поле ввода сообщения, в Run могут быть только ссылки и CustomInlineEmoji
                            CreateItem(o, item, align_cell_width);
                        }
                        var new_list = new List<FlowDocumentWidthElement>(); // Разделяет по \n содержимое (Run) уже созданного item'a
                        // Each line item copies the paragraph's element and extra width and holds
                        // one piece per Run or image, so widths are summed across a line.
                        var new_item = new FlowDocumentWidthElement { obj = item.obj, width_th = item.width_th };
                        new_list.Add(new_item);
                        foreach (var item_child in item.children) {
                            var child = new FlowDocumentWidthElement { obj = item_child.obj, width_th = item_child.width_th, text = "" };
                            new_item.children.Add(child);
                            for (int i = 0; i < item_child.text.Length; i++) {
                                switch (item_child.text[i]) {
                                    // A line feed closes the current line: a new line item and a
                                    // new piece start, and the '\n' itself goes into the new
                                    // piece. Example: a Run "ab\ncdef" gives lines with pieces
                                    // "ab" and "\ncdef".
                                    case '\n': new_item = new FlowDocumentWidthElement { obj = item.obj, width_th = item.width_th };
                                        new_list.Add(new_item);
                                        child = new FlowDocumentWidthElement { obj = item_child.obj, width_th = item_child.width_th, text = "" }; // Не отображаемый
                                        new_item.children.Add(child);
                                        break;
                                }
                                child.text += item_child.text[i];
                            }
                        }
                        // The paragraph item is replaced by its lines, so a Blocks parent takes
                        // the widest line.
                        parent?.children.Remove(item);
                        parent?.children.AddRange(new_list);
                        break;

                    case Run wr:
                        item.text = wr.Text;
                        break;

                    case System.Windows.Controls.Image wr:
                        // Images have no text; their width and side margins are their whole
                        // contribution.
                        item.width_th = GetDoubleValue(wr.Width) + GetDoubleValue(wr.Margin.Left) + GetDoubleValue(wr.Margin.Right);
                        break;

                    case Table wr:
                        item.o_type = ObjTypes.Table;
                        item.width_th = GetDoubleValue(wr.BorderThickness.Left) + GetDoubleValue(wr.BorderThickness.Right) + GetDoubleValue(wr.Padding.Left) + GetDoubleValue(wr.Padding.Right); // не учитывает Margin
                        // Fixed column widths are kept, while star and auto columns are marked
                        // NaN, meaning their cells must be measured.
                        var columns_width = wr.Columns.Select(c => !(c.Width.IsStar || c.Width.IsAuto) ? c.Width.Value : double.NaN).ToArray();
                        foreach (var row in wr.RowGroups.SelectMany(rg => rg.Rows)) {
                            // Rows are built here rather than through CreateItem, with one child
                            // per cell, and FullWidth reads them only through their cells.
                            var row_item = new FlowDocumentWidthElement { obj = row, children = row.Cells.Select(c => new FlowDocumentWidthElement { obj = c }).ToList() };
                            item.children.Add(row_item);
                            for (int j = 0; j < row.Cells.Count; j++) {
                                var cell = row.Cells[j];
                                var column_width = j < columns_width.Length && !double.IsNaN(columns_width[j])
                                    ? columns_width[j] : double.NaN;
                                row_item.children[j].o_type = ObjTypes.Blocks;
                                // A fixed column contributes its width alone, and its cell content
                                // is not measured. A measured column contributes the cell's
                                // borders and padding plus its blocks; GetDoubleValue turns the
                                // NaN width into 0.
                                row_item.children[j].width_th = GetDoubleValue(column_width)
                                    + (double.IsNaN(column_width) // Если ширина ячейки не установлена/вычисляется, то учитывается ширина границы + отступ содержимого
                                        ? GetDoubleValue(cell.BorderThickness.Left) + GetDoubleValue(cell.BorderThickness.Right) + GetDoubleValue(cell.Padding.Left) + GetDoubleValue(cell.Padding.Right) : 0);
                                if (double.IsNaN(column_width)) {
                                    foreach (var b in cell.Blocks)
                                        CreateItem(b, row_item.children[j], align_cell_width);

                                    // With align_cell_width, a column whose Width.Value is smaller
                                    // than the measured cell becomes a fixed pixel column of the
                                    // measured width. Each row compares against the current
                                    // Width.Value, so the column only grows.
                                    if (align_cell_width && j < wr.Columns.Count && wr.Columns[j].Width.Value < row_item.children[j].FullWidth)
                                        wr.Columns[j].Width = new GridLength(row_item.children[j].FullWidth, GridUnitType.Pixel);
                                }
                            }
                        }
                        break;
                }
                return item;
            }

            public override string ToString() => o_type switch { ObjTypes.Text => text, ObjTypes.Blocks => "Blocks", _ => "Table" };

            /// <summary>
            /// Null and NaN count as 0, so unset widths and paddings add nothing.
            /// </summary>
            private static double GetDoubleValue(double? v) => v.HasValue && !double.IsNaN(v.Value) ? v.Value : 0;
        }

        /// <summary>
        /// Builds the width tree for the whole document and returns its width; with
        /// align_cell_width the call also widens table columns while measuring.
        /// </summary>
        public static double GetMaxWidth(FlowDocument doc, bool align_cell_width) {
            var root_item = FlowDocumentWidthElement.CreateItem(doc, null, align_cell_width);
            return root_item.FullWidth + 10; // На случай, если слово разбито наполовину, если не вставляется строка
        }

        /// <summary>
        /// Shared by CleanTALDANEXSyntax and TryTALDANEXSyntaxToTelegramHtml, including its
        /// BreakPoints pieces.
        /// </summary>
        private static readonly char[] trim_chars = new[] { '\n', ' ', '\r', '\t' };

        /// <summary>
        /// Walks the logical tree depth first, yielding each element before its descendants.
        /// Children that are not DependencyObjects, such as plain strings, are skipped. Being lazy,
        /// it follows the tree as it is at enumeration time.
        /// </summary>
        public static IEnumerable<DependencyObject> GetVisuals(DependencyObject root) {
            foreach (var child in LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>()) {
                yield return child;
                foreach (var descendants in GetVisuals(child))
                    yield return descendants;
            }
        }

        /// <summary> Игнорирует IsInheritable изменения свойств, в отличии от .VisualParent, .LogicalParent, .Parent  </summary>
        public static bool GetLocalValue<T>(DependencyObject o, DependencyProperty prop, out T value) {
            object temp_value;
            value = default;
            // A value counts only when its base source is Local, i.e. set directly on o;
            // inherited, styled and default values give false. A non-null value of a type other
            // than T makes the cast throw.
            if (prop is not null && o is not null && DependencyPropertyHelper.GetValueSource(o, prop).BaseValueSource == BaseValueSource.Local
                && (temp_value = o.GetValue(prop)) is not null) {
                value = (T)temp_value;
                return true;
            } else return false;
        }

        /// <summary> Реализует хранилище значений в стиле Tag свойства, но для FrameworkContentElement </summary>
        public static object GetPropInTag(FrameworkContentElement e, [CallerMemberName] string key = null) =>
            (e.Tag is Dictionary<string, object> set_property && set_property.TryGetValue(key, out var value)) ? value : null;

        /// <summary> Реализует установщик хранилища значений в стиле Tag свойства, но для FrameworkContentElement </summary>
        public static void SetPropInTag(FrameworkContentElement e, object value, [CallerMemberName] string key = null) {
            // Any value already in Tag that is not such a dictionary is replaced by a new
            // dictionary. The key defaults to the caller's member name, so a property that calls
            // GetPropInTag in its getter and SetPropInTag in its setter shares one entry.
            if (!(e.Tag is Dictionary<string, object> set_property))
                e.Tag = set_property = new Dictionary<string, object>();
            set_property[key] = value;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace ClientWebConverter.Helpers
{
    /// <summary>
    /// One node of parsed HTML: an element (lower-case Name, attributes, children) or a piece of
    /// text (Name is null).
    /// </summary>
    internal sealed class HtmlNode
    {
        public string Name { get; }
        public string Text { get; }
        public Dictionary<string, string> Attributes { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public List<HtmlNode> Children { get; } = new List<HtmlNode>();

        public HtmlNode(string name, string text = null)
        {
            Name = name;
            Text = text;
        }

        public string GetAttribute(string name) => Attributes.TryGetValue(name, out string value) ? value : null;

        /// <summary>
        /// First element with this name in document order, this node included.
        /// </summary>
        public HtmlNode Find(string name)
        {
            return Name == name ? this : Children.Select(child => child.Find(name)).FirstOrDefault(found => found != null);
        }
    }

    /// <summary>
    /// Reads HTML as browsers do it loosely: tags need not be closed or well formed, entities are
    /// decoded, comments and declarations are dropped, and the contents of script, style, title
    /// and textarea are skipped.
    /// </summary>
    internal static class HtmlParser
    {
        private static readonly Regex tag_regex = new Regex(@"\G<(/?)([a-zA-Z][^\s/>]*)((?:[^>""']|""[^""]*""|'[^']*')*)>", RegexOptions.Compiled);
        private static readonly Regex attribute_regex = new Regex(@"([^\s=/>""']+)(?:\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+)))?", RegexOptions.Compiled);
        private static readonly HashSet<string> void_elements = new HashSet<string>
            { "br", "hr", "img", "meta", "link", "input", "area", "base", "col", "embed", "param", "source", "track", "wbr" };
        private static readonly HashSet<string> raw_text_elements = new HashSet<string> { "script", "style", "title", "textarea" };
        // Opening one of these ends an open paragraph, as in browsers.
        private static readonly HashSet<string> paragraph_closers = new HashSet<string>
            { "p", "div", "ul", "ol", "dl", "li", "table", "h1", "h2", "h3", "h4", "h5", "h6", "pre", "blockquote", "hr", "address", "center", "section", "article", "header", "footer", "nav", "aside", "form", "fieldset" };

        /// <summary>
        /// Returns a nameless root node that holds the top-level nodes of the text.
        /// </summary>
        public static HtmlNode Parse(string html)
        {
            List<HtmlNode> stack = new List<HtmlNode> { new HtmlNode(string.Empty) };
            int position = 0;
            while (position < html.Length)
            {
                Match tag = html[position] == '<' ? tag_regex.Match(html, position) : Match.Empty;
                if (tag.Success)
                {
                    position += tag.Length;
                    string name = tag.Groups[2].Value.ToLowerInvariant();
                    if (tag.Groups[1].Length > 0)
                    {
                        CloseElement(stack, new[] { name }, Array.Empty<string>());
                        continue;
                    }
                    HtmlNode element = new HtmlNode(name);
                    foreach (Match attribute in attribute_regex.Matches(tag.Groups[3].Value))
                    {
                        string value = attribute.Groups[2].Success ? attribute.Groups[2].Value
                            : attribute.Groups[3].Success ? attribute.Groups[3].Value
                            : attribute.Groups[4].Value;
                        element.Attributes[attribute.Groups[1].Value] = WebUtility.HtmlDecode(value);
                    }
                    CloseImplied(stack, name);
                    stack[stack.Count - 1].Children.Add(element);
                    if (raw_text_elements.Contains(name))
                    {
                        // The raw content is not kept: none of these elements is shown.
                        int end = html.IndexOf("</" + name, position, StringComparison.OrdinalIgnoreCase);
                        int close = end < 0 ? -1 : html.IndexOf('>', end);
                        position = close < 0 ? html.Length : close + 1;
                    }
                    else if (!void_elements.Contains(name) && !tag.Groups[3].Value.EndsWith("/"))
                    {
                        stack.Add(element);
                    }
                }
                else if (string.CompareOrdinal(html, position, "<!--", 0, 4) == 0)
                {
                    int end = html.IndexOf("-->", position + 4, StringComparison.Ordinal);
                    position = end < 0 ? html.Length : end + 3;
                }
                else if (position + 1 < html.Length && html[position] == '<' && (html[position + 1] == '!' || html[position + 1] == '?'))
                {
                    int end = html.IndexOf('>', position);
                    position = end < 0 ? html.Length : end + 1;
                }
                else
                {
                    // A '<' that starts no tag is plain text.
                    int end = html.IndexOf('<', position + 1);
                    end = end < 0 ? html.Length : end;
                    stack[stack.Count - 1].Children.Add(new HtmlNode(null, WebUtility.HtmlDecode(html.Substring(position, end - position))));
                    position = end;
                }
            }
            return stack[0];
        }

        /// <summary>
        /// Closes what an opening tag ends without an end tag: a list item ends the previous one,
        /// a cell the previous cell, a row the previous row, and block elements an open paragraph.
        /// </summary>
        private static void CloseImplied(List<HtmlNode> stack, string name)
        {
            switch (name)
            {
                case "li":
                    CloseElement(stack, new[] { "li" }, new[] { "ul", "ol" });
                    break;
                case "td":
                case "th":
                    CloseElement(stack, new[] { "td", "th" }, new[] { "tr", "table" });
                    break;
                case "tr":
                    CloseElement(stack, new[] { "tr" }, new[] { "thead", "tbody", "tfoot", "table" });
                    break;
                case "thead":
                case "tbody":
                case "tfoot":
                    CloseElement(stack, new[] { "thead", "tbody", "tfoot" }, new[] { "table" });
                    break;
                case "dt":
                case "dd":
                    CloseElement(stack, new[] { "dt", "dd" }, new[] { "dl" });
                    break;
            }
            if (paragraph_closers.Contains(name))
            {
                CloseElement(stack, new[] { "p" }, new[] { "td", "th", "table", "button" });
            }
        }

        /// <summary>
        /// Closes the innermost open element named in targets and everything opened inside it;
        /// the search stops at a boundary element, and nothing is closed when no target is open.
        /// </summary>
        private static void CloseElement(List<HtmlNode> stack, string[] targets, string[] boundaries)
        {
            for (int index = stack.Count - 1; index > 0; index--)
            {
                if (targets.Contains(stack[index].Name))
                {
                    stack.RemoveRange(index, stack.Count - index);
                    return;
                }
                if (boundaries.Contains(stack[index].Name))
                {
                    return;
                }
            }
        }
    }
}

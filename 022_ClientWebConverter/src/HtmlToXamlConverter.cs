using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ClientWebConverter.Helpers;
using ClientWebConverter.Methods;

namespace ClientWebConverter
{
    /// <summary>
    /// Turns the HTML of a stored letter into FlowDocument XAML (the form the client shows and
    /// edits), keeping the text, its paragraphs, lists, tables, links and character formatting.
    /// </summary>
    public static class HtmlToXamlConverter
    {
        /// <summary>
        /// Every output element is created in this namespace, so the root carries it as the default
        /// xmlns and no child needs a prefix.
        /// </summary>
        private static readonly XNamespace presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        // Not shown in a letter's text: page head, scripts, images, form controls, rules.
        private static readonly HashSet<string> ignored_elements = new HashSet<string>
            { "head", "script", "style", "title", "meta", "link", "img", "hr", "iframe", "object", "embed", "input", "select", "button", "textarea", "noscript", "template", "svg" };
        private static readonly HashSet<string> paragraph_elements = new HashSet<string> { "p", "h1", "h2", "h3", "h4", "h5", "h6", "pre" };
        private static readonly HashSet<string> section_elements = new HashSet<string>
            { "html", "body", "div", "blockquote", "section", "article", "header", "footer", "main", "nav", "aside", "form", "fieldset", "center", "address", "figure", "dl", "dt", "dd", "li" };
        private static readonly HashSet<string> list_elements = new HashSet<string> { "ul", "ol", "menu", "dir" };
        // What browsers show these tags as.
        private static readonly Dictionary<string, string> tag_styles = new Dictionary<string, string>
        {
            { "b", "font-weight:bold" }, { "strong", "font-weight:bold" }, { "th", "font-weight:bold" },
            { "i", "font-style:italic" }, { "em", "font-style:italic" }, { "cite", "font-style:italic" }, { "var", "font-style:italic" }, { "dfn", "font-style:italic" },
            { "u", "text-decoration:underline" }, { "ins", "text-decoration:underline" },
            { "s", "text-decoration:line-through" }, { "strike", "text-decoration:line-through" }, { "del", "text-decoration:line-through" },
            { "h1", "font-weight:bold;font-size:32px" }, { "h2", "font-weight:bold;font-size:24px" }, { "h3", "font-weight:bold;font-size:18.72px" },
            { "h4", "font-weight:bold;font-size:16px" }, { "h5", "font-weight:bold;font-size:13.28px" }, { "h6", "font-weight:bold;font-size:10.72px" },
            { "pre", "font-family:Courier New" }, { "code", "font-family:Courier New" }, { "tt", "font-family:Courier New" }, { "kbd", "font-family:Courier New" }, { "samp", "font-family:Courier New" },
            { "sub", "vertical-align:sub" }, { "sup", "vertical-align:super" }, { "center", "text-align:center" }
        };
        // <font size="1".."7">
        private static readonly string[] legacy_font_sizes = { "x-small", "small", "medium", "large", "x-large", "xx-large", "48px" };

        /// <summary>
        /// Returns a FlowDocument (as_flow_document) or a Section holding the letter. The body's
        /// style goes to that root; a text with no body is read as a fragment; no text gives an
        /// empty root.
        /// </summary>
        public static string ConvertHtmlToXaml(this string html_string, bool as_flow_document)
        {
            // A null text is parsed as an empty one, which gives an empty root.
            HtmlNode document = HtmlParser.Parse(html_string ?? string.Empty);
            // Without a body, the whole parsed document is read as the content.
            HtmlNode body = document.Find("body") ?? document;
            XElement root = new XElement(presentation + (as_flow_document ? "FlowDocument" : "Section"));
            ApplyStyle(body, root);
            AddBlocks(root, body.Children, false);
            // The result is one line, with no indentation added between elements.
            return root.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Block elements become blocks; text and inline elements between them are gathered into
        /// a paragraph, which is dropped when it holds only white space.
        /// </summary>
        private static void AddBlocks(XElement parent, IEnumerable<HtmlNode> nodes, bool preformatted)
        {
            XElement paragraph = null;
            foreach (HtmlNode node in nodes)
            {
                // Text nodes have no name and never start a block.
                XElement block = node.Name == null ? null : CreateBlock(node, preformatted);
                if (block == null)
                {
                    paragraph ??= new XElement(presentation + "Paragraph");
                    AddInline(paragraph, node, preformatted);
                    continue;
                }
                // The text gathered so far is closed before the block, so it keeps its place ahead
                // of it. Text after the block starts a new paragraph.
                AddGatheredParagraph(parent, paragraph, preformatted);
                paragraph = null;
                parent.Add(block);
            }
            AddGatheredParagraph(parent, paragraph, preformatted);
        }

        private static void AddGatheredParagraph(XElement parent, XElement paragraph, bool preformatted)
        {
            if (paragraph == null)
            {
                return;
            }
            if (!preformatted)
            {
                CollapseSpaces(paragraph);
            }
            // A paragraph left with no Run or LineBreak is dropped, for example the white space
            // between two divs.
            if (paragraph.Descendants().Any(item => item.Name.LocalName is "Run" or "LineBreak"))
            {
                parent.Add(paragraph);
            }
        }

        private static XElement CreateBlock(HtmlNode node, bool preformatted)
        {
            XElement block;
            if (paragraph_elements.Contains(node.Name))
            {
                // Once preformatted, children stay preformatted. A pre switches it on for its own
                // content.
                bool paragraph_preformatted = preformatted || node.Name == "pre";
                block = new XElement(presentation + "Paragraph");
                foreach (HtmlNode child in node.Children)
                {
                    AddInline(block, child, paragraph_preformatted);
                }
                if (!paragraph_preformatted)
                {
                    CollapseSpaces(block);
                }
            }
            else if (list_elements.Contains(node.Name))
            {
                block = new XElement(presentation + "List", new XAttribute("MarkerStyle", GetMarkerStyle(node)));
                foreach (HtmlNode child in node.Children)
                {
                    // Content outside <li> gets an item of its own when it shows anything.
                    XElement item = new XElement(presentation + "ListItem");
                    // Content of an li is laid out as blocks. Any other child is wrapped in a
                    // one-node list.
                    AddBlocks(item, child.Name == "li" ? child.Children : new List<HtmlNode> { child }, preformatted);
                    if (child.Name == "li")
                    {
                        ApplyStyle(child, item);
                    }
                    // Every li yields an item, even an empty one, so the item count matches the li
                    // count. Stray content is kept only when it produced a block.
                    if (child.Name == "li" || item.HasElements)
                    {
                        block.Add(item);
                    }
                }
            }
            else if (node.Name == "table")
            {
                block = CreateTable(node, preformatted);
            }
            else if (section_elements.Contains(node.Name))
            {
                block = new XElement(presentation + "Section");
                AddBlocks(block, node.Children, preformatted);
            }
            else
            {
                return null;
            }
            // Applied after the children, to the block itself. For example, h1's bold and 32px go
            // onto its Paragraph.
            ApplyStyle(node, block);
            return block;
        }

        private static string GetMarkerStyle(HtmlNode list)
        {
            string type = list.GetAttribute("type")?.Trim();
            if (list.Name == "ol")
            {
                // The type letter is case-sensitive: "a" and "A" differ. Any other value, or none,
                // gives Decimal.
                return type switch { "a" => "LowerLatin", "A" => "UpperLatin", "i" => "LowerRoman", "I" => "UpperRoman", _ => "Decimal" };
            }
            return type?.ToLowerInvariant() switch { "circle" => "Circle", "square" => "Square", _ => "Disc" };
        }

        /// <summary>
        /// Rows directly in the table share one row group; each thead, tbody and tfoot is a group.
        /// </summary>
        private static XElement CreateTable(HtmlNode node, bool preformatted)
        {
            XElement table = new XElement(presentation + "Table");
            XElement direct_rows = null;
            foreach (HtmlNode child in node.Children)
            {
                // Children that are neither groups nor rows, such as a caption, are skipped.
                if (child.Name is "thead" or "tbody" or "tfoot")
                {
                    XElement group = new XElement(presentation + "TableRowGroup");
                    ApplyStyle(child, group);
                    // Inside a group only tr children become rows.
                    group.Add(child.Children.Where(row => row.Name == "tr").Select(row => CreateRow(row, preformatted)));
                    table.Add(group);
                    // A row after a group opens a new direct group. For example, tr, tbody, tr
                    // gives three row groups.
                    direct_rows = null;
                }
                else if (child.Name == "tr")
                {
                    if (direct_rows == null)
                    {
                        direct_rows = new XElement(presentation + "TableRowGroup");
                        table.Add(direct_rows);
                    }
                    direct_rows.Add(CreateRow(child, preformatted));
                }
            }
            return table;
        }

        private static XElement CreateRow(HtmlNode node, bool preformatted)
        {
            XElement row = new XElement(presentation + "TableRow");
            ApplyStyle(node, row);
            foreach (HtmlNode cell in node.Children.Where(child => child.Name is "td" or "th"))
            {
                XElement table_cell = new XElement(presentation + "TableCell");
                AddBlocks(table_cell, cell.Children, preformatted);
                ApplyStyle(cell, table_cell);
                foreach ((string html_name, string xaml_name) in new[] { ("colspan", "ColumnSpan"), ("rowspan", "RowSpan") })
                {
                    // A span of 1, zero, a negative number or a non-number leaves the attribute
                    // off.
                    if (int.TryParse(cell.GetAttribute(html_name), out int span) && span > 1)
                    {
                        table_cell.SetAttributeValue(xaml_name, span);
                    }
                }
                row.Add(table_cell);
            }
            return row;
        }

        private static void AddInline(XElement parent, HtmlNode node, bool preformatted)
        {
            if (node.Name == null)
            {
                if (!preformatted)
                {
                    // Each stretch of white space becomes one space. Spaces at line starts and
                    // ends are removed later by CollapseSpaces.
                    parent.Add(CreateRun(Regex.Replace(node.Text, @"[ \t\r\n\f]+", " ")));
                    return;
                }
                // In preformatted text every line break is kept.
                string[] lines = node.Text.Replace("\r\n", "\n").Split('\n');
                for (int index = 0; index < lines.Length; index++)
                {
                    if (index > 0)
                    {
                        parent.Add(new XElement(presentation + "LineBreak"));
                    }
                    if (lines[index].Length > 0)
                    {
                        parent.Add(CreateRun(lines[index]));
                    }
                }
                return;
            }
            if (ignored_elements.Contains(node.Name))
            {
                return;
            }
            if (node.Name == "br")
            {
                parent.Add(new XElement(presentation + "LineBreak"));
                return;
            }
            // A link becomes a hyperlink when its target is an absolute address and it is not
            // inside another link (XAML allows no nested hyperlinks).
            string href = node.Name == "a" ? node.GetAttribute("href")?.Trim() : null;
            // A relative or unreadable href falls back to a Span, so the link text is still kept.
            // The target is written in its AbsoluteUri form.
            XElement span = href != null && Uri.TryCreate(href, UriKind.Absolute, out Uri uri) && !parent.AncestorsAndSelf(presentation + "Hyperlink").Any()
                ? new XElement(presentation + "Hyperlink", new XAttribute("NavigateUri", uri.AbsoluteUri))
                : new XElement(presentation + "Span");
            ApplyStyle(node, span);
            foreach (HtmlNode child in node.Children)
            {
                AddInline(span, child, preformatted || node.Name == "pre");
            }
            parent.Add(span);
            // A block met inside a line (a div within a span) still ends its line.
            if (paragraph_elements.Contains(node.Name) || section_elements.Contains(node.Name) || list_elements.Contains(node.Name) || node.Name is "table" or "tr")
            {
                // Added after the span, so the break follows that block's content.
                parent.Add(new XElement(presentation + "LineBreak"));
            }
        }

        private static XElement CreateRun(string text)
        {
            // Characters XML cannot hold are dropped.
            return new XElement(presentation + "Run", new XAttribute("Text", Regex.Replace(text, @"[\x00-\x08\x0B\x0C\x0E-\x1F]", string.Empty)));
        }

        /// <summary>
        /// Shows spaces as a browser does: none at the start of a line or after another space,
        /// none at the end of a line. Runs left empty are removed.
        /// </summary>
        private static void CollapseSpaces(XElement paragraph)
        {
            // Starting as true drops the leading spaces of the first run.
            bool after_space = true;
            XElement last_run = null;
            // The list is a snapshot, so removing runs does not disturb the walk.
            foreach (XElement item in paragraph.Descendants().Where(element => element.Name.LocalName is "Run" or "LineBreak").ToList())
            {
                if (item.Name.LocalName == "LineBreak")
                {
                    TrimRunEnd(last_run);
                    last_run = null;
                    after_space = true;
                    continue;
                }
                string text = item.Attribute("Text").Value;
                // Only spaces are trimmed. For example, runs "a " and " b" become "a " and "b".
                text = after_space ? text.TrimStart(' ') : text;
                if (text.Length == 0)
                {
                    item.Remove();
                    continue;
                }
                item.SetAttributeValue("Text", text);
                after_space = text.EndsWith(" ");
                last_run = item;
            }
            TrimRunEnd(last_run);
        }

        private static void TrimRunEnd(XElement run)
        {
            // A null run gives null text, and nothing is changed.
            string text = run?.Attribute("Text").Value.TrimEnd(' ');
            // A run of nothing but spaces is removed entirely.
            if (text == string.Empty)
            {
                run.Remove();
            }
            else if (text != null)
            {
                run.SetAttributeValue("Text", text);
            }
        }

        /// <summary>
        /// Sets the XAML properties that the element's tag, old presentation attributes and style
        /// attribute ask for, as far as the target element has them.
        /// </summary>
        private static void ApplyStyle(HtmlNode node, XElement target)
        {
            string name = target.Name.LocalName;
            bool is_inline = name is "Span" or "Hyperlink";
            bool is_box = name is "Paragraph" or "Section" or "List" or "Table" or "ListItem";
            bool is_cell = name == "TableCell";
            foreach (KeyValuePair<string, string> declaration in GetCss(node))
            {
                string value = declaration.Value;
                switch (declaration.Key)
                {
                    case "font-family":
                        // Quotes are removed: "'Times New Roman', serif" becomes Times New Roman,
                        // serif.
                        SetProperty(target, "FontFamily", value.Replace("\"", string.Empty).Replace("'", string.Empty));
                        break;
                    case "font-size":
                        SetProperty(target, "FontSize", StyleMethods.XamlFontSize(value));
                        break;
                    case "font-weight":
                        SetProperty(target, "FontWeight", StyleMethods.XamlFontWeight(value));
                        break;
                    case "font-style":
                        SetProperty(target, "FontStyle", StyleMethods.ToXaml(StyleMethods.FontStyles, value));
                        break;
                    case "color":
                        SetProperty(target, "Foreground", StyleMethods.XamlColor(value));
                        break;
                    case "background":
                    case "background-color":
                        SetProperty(target, "Background", StyleMethods.XamlColor(value));
                        break;
                    case "text-decoration":
                    case "text-decoration-line":
                        // A null property makes SetProperty do nothing. Only these targets take
                        // the property.
                        SetProperty(target, is_inline || name == "Paragraph" ? "TextDecorations" : null, StyleMethods.ConvertDecorations(value, true));
                        break;
                    case "vertical-align":
                        SetProperty(target, is_inline ? "BaselineAlignment" : null, StyleMethods.ToXaml(StyleMethods.BaselineAlignments, value));
                        break;
                    case "text-align":
                        // The FlowDocument root also takes TextAlignment.
                        SetProperty(target, is_box || is_cell || name == "FlowDocument" ? "TextAlignment" : null, StyleMethods.ToXaml(StyleMethods.TextAlignments, value));
                        break;
                    case "margin":
                        SetProperty(target, is_box ? "Margin" : null, StyleMethods.XamlThickness(value));
                        break;
                    case "padding":
                        SetProperty(target, is_box || is_cell ? "Padding" : null, StyleMethods.XamlThickness(value));
                        break;
                    case "border-width":
                        SetProperty(target, is_box || is_cell ? "BorderThickness" : null, StyleMethods.XamlThickness(value));
                        break;
                    case "border-color":
                        SetProperty(target, is_box || is_cell ? "BorderBrush" : null, StyleMethods.XamlColor(value));
                        break;
                    case "border":
                        // Shorthand "1px solid #000": the lengths give the width, a colour the brush.
                        foreach (string part in value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            SetProperty(target, is_box || is_cell ? "BorderThickness" : null, StyleMethods.CssPixels(part) == null ? null : StyleMethods.XamlThickness(part));
                            SetProperty(target, is_box || is_cell ? "BorderBrush" : null, StyleMethods.XamlColor(part));
                        }
                        break;
                }
            }
        }

        private static void SetProperty(XElement target, string property, string value)
        {
            // A blank value leaves any earlier setting of the property as it was.
            if (property != null && !string.IsNullOrWhiteSpace(value))
            {
                target.SetAttributeValue(property, value);
            }
        }

        /// <summary>
        /// The tag's own look first, then align, bgcolor and the font tag's attributes, then the
        /// style attribute, each overriding the one before.
        /// </summary>
        private static Dictionary<string, string> GetCss(HtmlNode node)
        {
            Dictionary<string, string> css = new Dictionary<string, string>();
            // The tag's look goes in first so attributes and style can override it. For example,
            // <b style="font-weight:normal"> ends up normal.
            AddCss(css, node.Name != null && tag_styles.TryGetValue(node.Name, out string tag_style) ? tag_style : null);
            AddCss(css, "text-align", node.GetAttribute("align"));
            AddCss(css, "background-color", node.GetAttribute("bgcolor"));
            if (node.Name == "font")
            {
                AddCss(css, "color", node.GetAttribute("color"));
                AddCss(css, "font-family", node.GetAttribute("face"));
                string size = node.GetAttribute("size")?.Trim();
                // int.TryParse accepts a leading sign. "+1" gives 4 (large), "-1" gives 2 (small),
                // "9" is held to 7 (48px), and "0" is raised to 1 (x-small).
                if (int.TryParse(size, out int size_number))
                {
                    // "+1" and "-1" count from the default size 3.
                    size_number += size.StartsWith("+") || size.StartsWith("-") ? 3 : 0;
                    AddCss(css, "font-size", legacy_font_sizes[Math.Min(7, Math.Max(1, size_number)) - 1]);
                }
            }
            AddCss(css, node.GetAttribute("style"));
            return css;
        }

        private static void AddCss(Dictionary<string, string> css, string style)
        {
            foreach (string declaration in style?.Split(';') ?? Array.Empty<string>())
            {
                int colon = declaration.IndexOf(':');
                // Only the first colon splits, so a value that holds a colon keeps it. A
                // declaration with no name before the colon is skipped.
                if (colon > 0)
                {
                    // "!important" is removed, and the latest declaration wins regardless of it.
                    AddCss(css, declaration.Substring(0, colon), declaration.Substring(colon + 1).Replace("!important", string.Empty));
                }
            }
        }

        private static void AddCss(Dictionary<string, string> css, string name, string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                // Names are trimmed and lowercased, so "Color : red" sets color to red. Blank
                // values never override an earlier one.
                css[name.Trim().ToLowerInvariant()] = value.Trim();
            }
        }
    }
}

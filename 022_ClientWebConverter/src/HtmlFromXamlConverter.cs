using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using ClientWebConverter.Methods;

namespace ClientWebConverter
{
    /// <summary>
    /// Turns the XAML that XamlWriter saves from a FlowDocument (the letter editor's text) into
    /// the HTML page that letters are stored in on the server and shown in a web browser.
    /// </summary>
    public static class HtmlFromXamlConverter
    {
        private static readonly Dictionary<string, string> html_tags = new Dictionary<string, string>
        {
            { "FlowDocument", "body" }, { "Section", "div" }, { "Paragraph", "p" }, { "ListItem", "li" },
            { "Table", "table" }, { "TableRowGroup", "tbody" }, { "TableRow", "tr" }, { "TableCell", "td" },
            { "Run", "span" }, { "Span", "span" }, { "Bold", "b" }, { "Italic", "i" }, { "Underline", "u" },
            { "Hyperlink", "a" }, { "LineBreak", "br" }
        };
        private static readonly HashSet<string> ordered_markers = new HashSet<string>
            { "Decimal", "LowerLatin", "UpperLatin", "LowerRoman", "UpperRoman" };

        /// <summary>
        /// Returns a whole page, declared as UTF-8 so that the browser shows non-Latin text right.
        /// Embedded UI elements (images, controls) have no HTML form and are left out.
        /// </summary>
        public static string ConvertXamlToHtml(string xaml_string)
        {
            StringBuilder html = new StringBuilder("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head>");
            XElement root = XElement.Parse(xaml_string, LoadOptions.PreserveWhitespace);
            if (root.Name.LocalName != "FlowDocument")
            {
                html.Append("<body>");
            }
            WriteElement(root, html);
            if (root.Name.LocalName != "FlowDocument")
            {
                html.Append("</body>");
            }
            return html.Append("</html>").ToString();
        }

        private static void WriteElement(XElement element, StringBuilder html)
        {
            string name = element.Name.LocalName;
            // Property elements (Table.Columns, ...) and UI containers hold no text.
            if (name.Contains(".") || name.EndsWith("UIContainer"))
            {
                return;
            }
            string tag = name == "List"
                ? (ordered_markers.Contains((string)element.Attribute("MarkerStyle") ?? string.Empty) ? "ol" : "ul")
                : html_tags.TryGetValue(name, out string known_tag) ? known_tag : null;
            string attributes = tag == null ? string.Empty : GetAttributes(element);
            // A span without style adds nothing, and an unknown element is shown by its content.
            bool write_tag = tag != null && !(tag == "span" && attributes.Length == 0);
            if (write_tag)
            {
                html.Append('<').Append(tag).Append(attributes).Append('>');
                if (tag == "br")
                {
                    return;
                }
            }
            if (name == "Run" && element.Attribute("Text") != null)
            {
                html.Append(EncodeText(element.Attribute("Text").Value));
            }
            foreach (XNode node in element.Nodes())
            {
                if (node is XText text)
                {
                    html.Append(EncodeText(text.Value));
                }
                else if (node is XElement child)
                {
                    WriteElement(child, html);
                }
            }
            // An empty paragraph is an empty line the writer typed; a browser would not show an empty <p>.
            if (tag == "p" && !element.Nodes().Any())
            {
                html.Append("&nbsp;");
            }
            if (write_tag)
            {
                html.Append("</").Append(tag).Append('>');
            }
        }

        /// <summary>
        /// Text is encoded for HTML; a second space in a row becomes a non-breaking space, since a
        /// browser would fold the spaces into one.
        /// </summary>
        private static string EncodeText(string text)
        {
            return WebUtility.HtmlEncode(text.Replace("  ", "\u00A0 "));
        }

        /// <summary>
        /// The element's own (not inherited) properties as an HTML style attribute, plus link
        /// target and cell spans.
        /// </summary>
        private static string GetAttributes(XElement element)
        {
            List<string> style = new List<string>();
            StringBuilder attributes = new StringBuilder();
            foreach (XAttribute attribute in element.Attributes().Where(item => !item.IsNamespaceDeclaration && item.Name.Namespace == XNamespace.None))
            {
                string value = attribute.Value;
                switch (attribute.Name.LocalName)
                {
                    case "FontFamily":
                        AddStyle(style, "font-family", string.Join(",", value.Split(',').Select(family => "'" + family.Trim() + "'")));
                        break;
                    case "FontSize":
                        AddStyle(style, "font-size", StyleMethods.CssFontSize(value));
                        break;
                    case "FontWeight":
                        AddStyle(style, "font-weight", StyleMethods.CssFontWeight(value));
                        break;
                    case "FontStyle":
                        AddStyle(style, "font-style", StyleMethods.ToCss(StyleMethods.FontStyles, value));
                        break;
                    case "Foreground":
                        AddStyle(style, "color", StyleMethods.CssColor(value));
                        break;
                    case "Background":
                        AddStyle(style, "background-color", StyleMethods.CssColor(value));
                        break;
                    case "TextDecorations":
                        AddStyle(style, "text-decoration", StyleMethods.ConvertDecorations(value, false));
                        break;
                    case "BaselineAlignment":
                        AddStyle(style, "vertical-align", StyleMethods.ToCss(StyleMethods.BaselineAlignments, value));
                        break;
                    case "TextAlignment":
                        AddStyle(style, "text-align", StyleMethods.ToCss(StyleMethods.TextAlignments, value));
                        break;
                    case "Margin":
                        AddStyle(style, "margin", StyleMethods.CssThickness(value));
                        break;
                    case "Padding":
                        AddStyle(style, "padding", StyleMethods.CssThickness(value));
                        break;
                    case "BorderThickness":
                        AddStyle(style, "border-width", StyleMethods.CssThickness(value));
                        AddStyle(style, "border-style", "solid");
                        break;
                    case "BorderBrush":
                        AddStyle(style, "border-color", StyleMethods.CssColor(value));
                        break;
                    case "NavigateUri":
                        attributes.Append(" href=\"").Append(WebUtility.HtmlEncode(value)).Append('"');
                        break;
                    case "ColumnSpan":
                        attributes.Append(" colspan=\"").Append(WebUtility.HtmlEncode(value)).Append('"');
                        break;
                    case "RowSpan":
                        attributes.Append(" rowspan=\"").Append(WebUtility.HtmlEncode(value)).Append('"');
                        break;
                }
            }
            if (style.Count > 0)
            {
                attributes.Append(" style=\"").Append(WebUtility.HtmlEncode(string.Join(";", style))).Append('"');
            }
            return attributes.ToString();
        }

        private static void AddStyle(List<string> style, string name, string value)
        {
            if (value != null)
            {
                style.Add(name + ":" + value);
            }
        }
    }
}

/*
 * Defines the node tree that message markup parses into, and turns that tree into output. Each
 * node class maps to one tag through XmlType. BaseNode keeps mixed children of strings and nodes:
 * ToXML serializes them back to markup, and ToCleanString and ToHTML flatten them to text or HTML.
 * The AddTo family builds a WPF FlowDocument from a tree by threading a DocObject, the current
 * insertion point linked to its parent, through every call. Inline content goes into the current
 * paragraph or span, while quotes, tables and code climb to the nearest block container. Code
 * tagged c# or xml is colored by inserting <f> tags into escaped text and parsing the result
 * again.
 */
using Extensions.AbstractClasses;
using Extensions.CommonTypes.ChatType;
using Extensions.CommonTypes.GeneralType;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Serialization;

namespace ClientExtensions.Helpers.MessageConverter
{
    public sealed partial class MessageConverter
    {
        /// <summary>
        /// The XmlType name equals the tag that ToNode reads, so ToXML writes back the same tag;
        /// the same holds for each node class below.
        /// </summary>
        [XmlType(TypeName = "b")]
        public class BoldNode : BaseNode { }

        [XmlType(TypeName = "i")]
        public class ItalicNode : BaseNode { }

        [XmlType(TypeName = "u")]
        public class UnderlineNode : BaseNode { }

        [XmlType(TypeName = "s")]
        public class StrikeNode : BaseNode { }

        [XmlType(TypeName = "h")]
        public class HeaderNode : BaseNode { }


        /// <summary>
        /// The tag's text content is the link target; the text attribute, when present, is what the
        /// link shows.
        /// </summary>
        [XmlType(TypeName = "url")]
        public class UrlNode : BaseNode
        {
            [XmlAttribute("text")]
            public string Text { get; set; }

            public UrlNode()
            {

            }

            /// <summary>
            /// The target is stored as the only child, which is where the parser puts a &lt;url&gt;
            /// element's content.
            /// </summary>
            public UrlNode(string text, Uri uri)
            {
                Text = text;
                Children.Add(uri.OriginalString);
            }
        }

        /// <summary>
        /// Color holds the color attribute as written, lowercased by the parser.
        /// </summary>
        [XmlType(TypeName = "f")]
        public class ForegroundNode : BaseNode
        {
            [XmlAttribute("color")]
            public string Color { get; set; }

            /// <summary> В случае неправильного ввода цвета установит черный </summary>
            [XmlIgnore]
            public SolidColorBrush Brush => ToBrush(Color);

            /// <summary> С проверкой установки цвета. Если цвет не установлен, либо неверен - вернёт null </summary>
            [XmlIgnore]
            public string Hex => Brush is null ? null : ToHex(Brush.Color);


            public static string ToHex(SolidColorBrush brush)
            {
                if (brush is null) return null;
                return ToHex(brush.Color);
            }

            /// <summary>
            /// Alpha is dropped: Colors.Red gives "#FF0000".
            /// </summary>
            public static string ToHex(Color color)
            {
                return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
            }

            public static SolidColorBrush ToBrush(string color)
            {
                try
                {
                    // ColorConverter accepts named colors and hex forms; anything it rejects ends
                    // in black.
                    Color c = ColorConverter.ConvertFromString(color) is Color cc ? cc : Colors.Black;
                    return new SolidColorBrush(c);
                }
                catch
                {
                    return Brushes.Black;
                }
            }
        }


        [XmlType(TypeName = "img")]
        public class ImageNode : BaseNode
        {
            /// <summary>
            /// DefaultValue(0) lets XmlSerializer omit the attribute when Size is 0.
            /// </summary>
            [XmlAttribute("size")]
            [DefaultValue(0)]
            public int Size { get; set; }
        }


        [XmlType(TypeName = "quote")]
        public class QuoteNode : BaseNode
        {
            [XmlAttribute("link")]
            public string Link { get; set; }

            [XmlAttribute("header")]
            public string Header { get; set; }

            /// <summary>
            /// PathEnumerable splits that link into taldanex:, reply, 15, True, 3 and -1, so
            /// Skip(2) through Skip(5) give the message id, project flag, author and receiver. A
            /// missing or unparsable part gives -1, or false for InProject.
            /// </summary>
            [XmlIgnore]
            public int MessageId => int.TryParse(PathEnumerable(Link).Skip(2).FirstOrDefault(), out int value) ? value : -1;
            [XmlIgnore]
            public bool InProject => bool.TryParse(PathEnumerable(Link).Skip(3).FirstOrDefault(), out bool value) && value;
            [XmlIgnore]
            public int IdOwner => int.TryParse(PathEnumerable(Link).Skip(4).FirstOrDefault(), out int value) ? value : -1;
            [XmlIgnore]
            public int IdTo => int.TryParse(PathEnumerable(Link).Skip(5).FirstOrDefault(), out int value) ? value : -1;

            public QuoteNode()
            {

            }

            /// <summary>
            /// Fills Header from the author and the message's local time, builds Link for project
            /// or private messages, and copies the parsed children of the message text as the
            /// quoted body. For any other message type it returns after setting Header, so Link and
            /// the body stay empty. A project reply gets receiver -1. A private reply without a
            /// receiver gets an empty last segment, which IdTo reads as -1. The flag is written as
            /// True or False, which bool.TryParse accepts.
            /// </summary>
            public QuoteNode(BaseChatMessage message, CommonUser author, CommonUser receiver = null)
            {
                Header = $"{author?.FullNameLong} {message.MessTimeLocal:dd.MM.yyy HH:mm}";
                switch (message)
                {
                    case CommonProjectMessage: Link = $"taldanex://reply/{message.Id}/{true}/{message.IdUser}/{-1}"; break;
                    case CommonPrivateMessage: Link = $"taldanex://reply/{message.Id}/{false}/{message.IdUser}/{receiver?.Id}"; break;
                    default: return;
                }
                // Unparsable message text gives null and so no body.
                var nodes = TALDANEXSyntaxToNodes(message.Text);
                if (nodes is not null)
                    Children.AddRange(nodes.Children);
            }

            /// <summary>
            /// Builds a header and link only, with no body. The UTC time is shown as local time,
            /// and a missing receiver becomes -1.
            /// </summary>
            public QuoteNode(int msg_id, DateTime message_time_utc, bool is_project, CommonUser author, CommonUser receiver = null)
            {
                Header = $"{author?.FullNameLong} {message_time_utc.ToLocalTime():dd.MM.yyy HH:mm}";
                Link = $"taldanex://reply/{msg_id}/{is_project}/{author?.Id}/{(receiver?.Id ?? -1)}";
            }
        }

        [XmlType(TypeName = "table")]
        public class TableNode : BaseNode
        {
            /// <summary>
            /// A missing attribute means true, both here and in the parser, and DefaultValue(true)
            /// lets the serializer omit it on output.
            /// </summary>
            [XmlAttribute("borders")]
            [DefaultValue(true)]
            public bool Borders { get; set; }
        }

        [XmlType(TypeName = "tr")]
        public class TableRowNode : BaseNode { }

        [XmlType(TypeName = "td")]
        public class TableDataNode : BaseNode
        {
            [XmlAttribute("width")]
            [DefaultValue(0)]
            public int Width { get; set; }
        }


        [XmlType(TypeName = "code")]
        public class CodeNode : BaseNode
        {
            [XmlAttribute("syntax")]
            public string Syntax { get; set; }
        }


        // Кроссвместимость с q/q
        [XmlType(TypeName = "m")]
        public class OldQuoteMessageNode : BaseNode { }

        /// <summary>
        /// &lt;q&gt; and &lt;m&gt; form the old quote: text before &lt;m&gt; is the link, &lt;m&gt;
        /// holds the quoted message and text after it is the header, as AddTo reads them.
        /// </summary>
        [XmlType(TypeName = "q")]
        public class OldQuoteNode : BaseNode { }

        // Первый логически правильный Node
        public class BaseNode
        {
            /// <summary>
            /// Created on first access through Children, so Children is never null.
            /// </summary>
            private List<object> children;
            /// <summary>
            /// XmlText together with the XmlElement list lets the serializer write strings and
            /// nodes as one mixed sequence; a node class missing from this list cannot be written
            /// by ToXML.
            /// </summary>
            [XmlText(typeof(string))]
            [XmlElement(typeof(BaseNode))]
            [XmlElement(typeof(BoldNode))]
            [XmlElement(typeof(ItalicNode))]
            [XmlElement(typeof(UnderlineNode))]
            [XmlElement(typeof(StrikeNode))]
            [XmlElement(typeof(HeaderNode))]
            [XmlElement(typeof(UrlNode))]
            [XmlElement(typeof(ForegroundNode))]
            [XmlElement(typeof(ImageNode))]
            [XmlElement(typeof(QuoteNode))]
            [XmlElement(typeof(TableNode))]
            [XmlElement(typeof(TableRowNode))]
            [XmlElement(typeof(TableDataNode))]
            [XmlElement(typeof(CodeNode))]
            [XmlElement(typeof(OldQuoteMessageNode))]
            [XmlElement(typeof(OldQuoteNode))]
            public List<object> Children { get => children ??= new List<object>(); set => children = value; }

            /// <summary>
            /// Counts text pieces: each string child counts 1 and a nested node counts only its
            /// contents, so a&lt;b&gt;c&lt;/b&gt; gives 2 and an empty tag gives 0.
            /// </summary>
            public int SumOfNodes()
            {
                return Children.Sum(c => c is BaseNode node ? node.SumOfNodes() : 1);
            }

            /// <summary>
            /// Concatenates the text of all descendants without tags.
            /// </summary>
            public override string ToString() => Children.Aggregate("", (r, c) => r + c.ToString());

            /// <summary>
            /// Serializes this node without indentation, XML declaration or namespace attributes,
            /// so the output has the shape the parser reads. AddTo keeps this string in each
            /// element's Code.
            /// </summary>
            public string ToXML()
            {
                using var s = new StringWriter();
                using (var w = System.Xml.XmlWriter.Create(s, new System.Xml.XmlWriterSettings { Indent = false, OmitXmlDeclaration = true }))
                    new XmlSerializer(GetType()).Serialize(w, this, new XmlSerializerNamespaces(new[] { System.Xml.XmlQualifiedName.Empty }));
                return s.ToString();
            }

            /// <summary>
            /// Images contribute nothing. A quote becomes its header, a colon and its body on
            /// separate lines. A table becomes one line per row with cells separated by tabs, e.g.
            /// "\na\tb\nc\td\n" for a 2x2 table.
            /// </summary>
            public string ToCleanString() => this switch
            {
                ImageNode => null,
                QuoteNode node => "\n" + node.Header + ":\n" + CleanString() + "\n",
                TableNode node => "\n" + string.Join("\n", Children.Select(r => string.Join("\t", ((r as BaseNode)?.Children?.Select(c => (c as BaseNode)?.ToCleanString())) ?? Array.Empty<string>()))) + "\n",
                _ => CleanString()
            };

            private string CleanString() => Children.Aggregate("", (r, c) => r + (c is BaseNode nc ? nc.ToCleanString() : c.ToString()));

            /// <summary>
            /// Text children are escaped as element content, while attribute values use Escape
            /// because they sit inside double quotes. With for_telegram set, headers become bold,
            /// colors and images are dropped, and tables become tab-separated text. Otherwise
            /// headers become h2, and quotes and code become figures.
            /// </summary>
            public string ToHTML(bool for_telegram)
            {
                string str_children() => Children.Aggregate("", (r, c) => r + ConvertToHTML(c));
                return this switch
                {
                    BoldNode _ => $"<b>" + str_children() + $"</b>",
                    ItalicNode _ => $"<i>" + str_children() + $"</i>",
                    UnderlineNode _ => $"<u>" + str_children() + $"</u>",
                    StrikeNode _ => $"<s>" + str_children() + $"</s>",

                    HeaderNode _ => for_telegram ? $"<b>" + str_children() + $"</b>" : $"<h2>" + str_children() + $"</h2>",

                    UrlNode urlNode => WrapToLink(JoinText(Children), urlNode.Text),
                    ForegroundNode node => for_telegram ? str_children() : $"<span style=\"color:{Escape(node.Color)}\">" + str_children() + $"</span>",
                    ImageNode node => for_telegram ? null : "<img src=\"" + Escape(JoinText(Children)?.Replace("\n", "")) + "\"" + (node.Size > 0 ? String.Format(" width={0}", node.Size) : null) + ">",
                    QuoteNode node => for_telegram
                        ? "\n<i>" + ConvertToHTML(node.Header) + ":</i>\n<blockquote>" + str_children() + "</blockquote>"
                        : "\n<figure><figcaption>" + ConvertToHTML(node.Header) + "</figcaption><blockquote cite=\"" + Escape(FormattedUri(node.Link)) + "\">" + str_children() + "</blockquote></figure>\n",

                    TableNode _ => for_telegram ? ("\n" + string.Join("\n", Children.Select(r => string.Join("\t", (r as BaseNode)?.Children?.Select(c => (c as BaseNode)?.Children.Aggregate("", (s, x) => s + ConvertToHTML(x))) ?? Array.Empty<string>()))) + "\n") : "<table>" + str_children() + "</table>",

                    TableRowNode _ => for_telegram ? null : "<tr>" + str_children() + "</tr>",
                    TableDataNode _ => for_telegram ? null : "<td>" + str_children() + "</td>",

                    CodeNode _ => for_telegram ? $"<code>" + str_children() + $"</code>" : "<figure><figcaption><code>" + str_children() + "</code></figcaption></figure>",

                    _ => str_children()
                };

                // Strings go through EscapeInsideTag, so quotes in text stay literal while <, >
                // and & are escaped.
                string ConvertToHTML(object ch) => ch is BaseNode o ? o.ToHTML(for_telegram) : EscapeInsideTag(ch?.ToString());

                // The href is built from the url node's text children with line feeds removed,
                // passed through FormattedUri and escaped. A blank text attribute shows the
                // address instead, so <url>X</url> gives <a href="X">X</a>.
                string WrapToLink(string target, string link_text) {
                    var address = Escape(FormattedUri(target?.Trim()?.Replace("\n", "")));
                    var text = ConvertToHTML(link_text);
                    return "<a href=\"" + address + "\">" + (string.IsNullOrWhiteSpace(text) ? address : text) + "</a>";
                }
            }
        }

        /// <summary>
        /// One level of the insertion chain: the WPF element that receives children, and the level
        /// above it. A level whose Object is null only carries its Parent back to the caller.
        /// </summary>
        private record DocObject(DocObject Parent, IAddChild Object);

        /// <summary>
        /// Adds node under target and returns the insertion point for what follows. Formatting tags
        /// return the Parent of AddSpan's result; normally that is the element holding the new
        /// Span, so later text is no longer formatted. Links and images go inline, while quotes,
        /// tables and code go to the nearest block container. Other nodes, including the root, add
        /// their children in place.
        /// </summary>
        private static DocObject AddTo(BaseNode node, DocObject target) {
            if (node == null)
                return target;
            switch (node) {
                case BoldNode: return AddSpan(node, target, new Span() { FontWeight = FontWeights.Bold }).Parent;
                case ItalicNode: return AddSpan(node, target, new Span() { FontStyle = FontStyles.Italic }).Parent;
                case UnderlineNode: return AddSpan(node, target, new Span() { TextDecorations = TextDecorations.Underline }).Parent;
                case StrikeNode: return AddSpan(node, target, new Span() { TextDecorations = TextDecorations.Strikethrough }).Parent;
                case HeaderNode: return AddSpan(node, target, new Span() { FontSize = 24 }).Parent;
                case UrlNode url_node:
                    // The address is built from all child text, trimmed, with line feeds removed,
                    // then normalized by FormattedUri; an unparsable address leaves NavigateUri
                    // null.
                    var uri = FormattedUri(JoinText(node.Children)?.Trim().Replace("\n", ""));
                    // With a text attribute the link shows that text and has the address as its
                    // tooltip. Otherwise it shows the address and has no tooltip, which
                    // ApplyBehaviors relies on.
                    if (!string.IsNullOrEmpty(url_node.Text))
                        return AddItem(target, new MsgHyperlink() { Code = node.ToXML(), NavigateUri = ToUri(uri), Inlines = { new Run() { Text = url_node.Text } }, ToolTip = uri });
                    return AddItem(target, new MsgHyperlink() { Code = node.ToXML(), NavigateUri = ToUri(uri), Inlines = { new Run() { Text = uri } } });
                case ForegroundNode foreground_node: return AddSpan(node, target, new Span() { Foreground = foreground_node.Brush }).Parent;
                case ImageNode image_node: return AddItem(target, new MsgInlineUiContainer(node.ToXML(), null, JoinText(node.Children), image_node.Size, null));
                case OldQuoteNode:
                    // Text before the <m> child is the link and text after it is the header.
                    // Without an <m>, FindIndex gives -1, so the link is empty and all children
                    // form the header.
                    var old_link = JoinText(node.Children.Take(node.Children.FindIndex(x => x is OldQuoteMessageNode)))?.Trim();
                    var old_header = JoinText(node.Children.Skip(node.Children.FindIndex(x => x is OldQuoteMessageNode) + 1));
                    return AddQuote(node, target, old_link, old_header, true);
                case QuoteNode quote_node: return AddQuote(node, target, quote_node.Link?.Replace("\n", ""), quote_node.Header?.Replace("\n", ""), false);
                case TableNode table_node: return AddTable(table_node, target);
                case CodeNode code_node: return AddCode(code_node, target);
                default: return AddChildren(node, target);
            }
        }

        /// <summary>
        /// Strings become Runs in the current paragraph and nodes recurse; the insertion point each
        /// call returns is used for the next child.
        /// </summary>
        private static DocObject AddChildren(BaseNode bn, DocObject target_object) {
            foreach (var child in bn.Children) {
                if (child is string text)
                    target_object = AddItem(target_object, new Run() { Text = text });
                else if (child is BaseNode node)
                    target_object = AddTo(node, target_object);
            }
            return target_object;
        }

        // Добавляет элемент в текущий абзац, при необходимости создавая новый абзац
        private static DocObject AddItem(DocObject target_object, object item) {
            // A FlowDocument or table cell cannot take inline items, so a new Paragraph is added
            // and becomes the insertion point; later items reuse it until a block element moves
            // the point back up. Any exception from AddChild is swallowed, and the item is
            // dropped.
            try {
                if (!(target_object.Object is Paragraph) && !(target_object.Object is Inline)) {
                    var paragraph = new DocObject(target_object, new Paragraph());
                    target_object.Object.AddChild(paragraph.Object);
                    target_object = paragraph;
                }
                target_object.Object.AddChild(item);
            } catch { }
            return target_object;
        }

        private static DocObject AddSpan(BaseNode base_node, DocObject target_object, object obj) {
            // The Span is placed like any inline item and then becomes the level that receives the
            // node's children.
            target_object = AddItem(target_object, obj);
            var span_object = target_object = new DocObject(target_object, obj as IAddChild);
            // Text goes into the current target. Nested blocks may move the target; the moved
            // target is then returned as the Parent of a wrapper.
            foreach (var child in base_node.Children) {
                if (child is string text)
                    target_object = AddItem(target_object, new Run() { Text = text });
                else if (child is BaseNode node)
                    target_object = AddTo(node, target_object);
            }
            // Example: in <b>a<table>…</table>c</b>, the table moves the target to the block
            // container, so "c" starts a new paragraph outside the Span and is not bold.
            return ReferenceEquals(target_object, span_object) ? span_object : new DocObject(target_object, null);
        }

        /// <summary>
        /// Builds the quote as a two-row table: a header row holding a link to uri whose text is
        /// header, or uri when header is empty, and a body row. It climbs past paragraphs and
        /// inlines to the nearest block container and adds the quote there. It then fills the body
        /// and returns that container, so what follows starts a new paragraph below the quote.
        /// </summary>
        private static DocObject AddQuote(BaseNode bn, DocObject target_object, string uri, string header, bool is_old) {
            uri = FormattedUri(uri);
            var header_cell = new MsgQuoteHeaderCell();
            var quote_cell = new MsgQuoteCell();
            var quote = new MsgQuote() {
                Code = bn.ToXML(), CellSpacing = 0,
                RowGroups = { new TableRowGroup() { Rows = { new TableRow() { Cells = { header_cell } }, new TableRow() { Cells = { quote_cell } } } } }
            };
            header_cell.Blocks.Add(new Paragraph() {
                Inlines = { new MsgQuoteHyperlink() { NavigateUri = ToUri(uri), ToolTip = uri, Inlines = { new Run() { Text = string.IsNullOrEmpty(header) ? uri : header } } } }
            });
            while (target_object.Object is Paragraph || target_object.Object is Inline)
                target_object = target_object.Parent;
            target_object.Object.AddChild(quote);
            target_object = new DocObject(target_object, quote_cell);
            // Old quotes take their body from the <m> child only; new ones take it from all
            // children.
            if (is_old)
                AddTo(bn.Children.FirstOrDefault(x => x is OldQuoteMessageNode) as BaseNode, target_object);
            else
                AddChildren(bn, target_object);
            return target_object.Parent;
        }

        /// <summary>
        /// Adds a table at the nearest block container, removing borders from the table and every
        /// cell when Borders is false, and returns that container.
        /// </summary>
        private static DocObject AddTable(TableNode bn, DocObject target_object) {
            var borders = bn.Borders;
            var table = new MsgTable() { Code = bn.ToXML() };
            if (!borders)
                table.BorderThickness = new Thickness(0);
            table.RowGroups.Add(new TableRowGroup());
            while (target_object.Object is Paragraph || target_object.Object is Inline)
                target_object = target_object.Parent;
            target_object.Object.AddChild(table);
            // Only TableRowNode children of the table and TableDataNode children of rows are used;
            // any other content between them, such as whitespace, is ignored.
            foreach (var row_node in bn.Children.OfType<TableRowNode>()) {
                var row = new TableRow();
                table.RowGroups[0].Rows.Add(row);
                int column = 0;
                foreach (var data_node in row_node.Children.OfType<TableDataNode>()) {
                    column++;
                    // A column is created the first time a row reaches it and takes its width from
                    // that row's cell; a width of 0 or less leaves the default GridLength.
                    if (table.Columns.Count < column)
                        table.Columns.Add(new TableColumn() { Width = data_node.Width <= 0 ? default(GridLength) : new GridLength(data_node.Width) });
                    var cell = new MsgTableCell();
                    if (!borders)
                        cell.BorderThickness = new Thickness(0);
                    row.Cells.Add(cell);
                    // Each cell gets its own level, which is popped after its content is added, so
                    // the loop ends back at the block container.
                    target_object = new DocObject(target_object, cell);
                    AddTo(data_node, target_object);
                    target_object = target_object.Parent;
                }
            }
            return target_object;
        }

        private static DocObject AddCode(CodeNode bn, DocObject target_object) {
            // syntax must be exactly c# or xml for coloring, and other values give plain Runs;
            // nested tags inside <code> are added as usual.
            var syntax = bn.Syntax;
            var cell = new MsgCodeCell();
            var msg_code = new MsgCode() {
                Code = bn.ToXML(), CellSpacing = 0,
                RowGroups = { new TableRowGroup() { Rows = { new TableRow() { Cells = { cell } } } } }
            };
            while (target_object.Object is Paragraph || target_object.Object is Inline)
                target_object = target_object.Parent;
            target_object.Object.AddChild(msg_code);
            var code_object = target_object = new DocObject(target_object, cell);
            foreach (var child in bn.Children) {
                if (child is string text) {
                    if (syntax == "c#")
                        target_object = AddTo(CSharpCodeSyntaxHighlighter(text), target_object);
                    else if (syntax == "xml")
                        target_object = AddTo(XmlCodeSyntaxHighlighter(text), target_object);
                    else
                        target_object = AddItem(target_object, new Run() { Text = child.ToString() });
                } else if (child is BaseNode node) {
                    target_object = AddTo(node, target_object);
                }
            }
            // Returning the container above the code block puts later content into a new paragraph
            // after it.
            return code_object.Parent;
        }

        /// <summary>
        /// Colors C# text by wrapping keywords in blue &lt;f&gt; tags and // comments in green
        /// ones, then parsing the result. Escaping first keeps characters such as &lt; from being
        /// read as tags.
        /// </summary>
        private static BaseNode CSharpCodeSyntaxHighlighter(string code) {
            code = Escape(code) ?? "";
            var keywords = new string[] { "var", "dynamic", "object", "string", "byte", "sbyte", "short", "ushort", "int",
                "uint", "long", "ulong", "float", "double", "char", "bool", "decimal", "using", "namespace", "void",
                "class", "enum", "struct", "event", "operator", "interface", "public", "internal", "private", "static",
                "extern", "implicit", "explicit", "abstract", "virtual", "override", "protected", "partial", "sealed",
                "readonly", "async", "delegate", "const", "volatile", "unsafe", "get", "set", "new", "from", "where",
                "select", "in", "is", "as", "params", "ref", "out", "sizeof", "typeof", "nameof", "fixed", "checked", "true",
                "false", "null", "this", "notnull", "unmanaged", "not", "or", "and", "goto", "lock", "try", "catch", "finally",
                "switch", "case", "while", "do", "for", "foreach", "continue", "default", "if", "else", "throw", "return",
                "yield", "break" };
            // The second alternative takes // to the end of its line, so words after // on that
            // line are not matched separately. Example: int x; // n becomes <f
            // color="blue">int</f> x; <f color="green">// n</f>.
            Regex reg_word = new(@"(\b[a-zA-z]+\b)|(//.+)");
            string last_result = "";
            int last_index = 0;
            if (!string.IsNullOrWhiteSpace(code) && reg_word.IsMatch(code) && reg_word.Matches(code) is { Count: > 0 } matches)
                foreach (Match m in matches) {
                    // Text between matches is copied unchanged; last_index marks the end of the
                    // previous match.
                    last_result +=
                        code.Substring(last_index, m.Index - last_index) +
                        (m.Value.StartsWith("//") ? @"<f color=""green"">" + m.Value + @"</f>"
                        : (keywords.Contains(m.Value) ? @"<f color=""blue"">" + m.Value + @"</f>" : m.Value));
                    last_index = m.Index + m.Length;
                }
            last_result += code.Substring(last_index);
            return PrivateTALDANEXSyntaxToNodes(last_result);
        }

        private static BaseNode XmlCodeSyntaxHighlighter(string code) {
            code = Escape(code) ?? "";
            // Comments are tried before tags at the same position, so "<!--" is not read as a tag.
            // Singleline lets both span lines. After escaping, in `<a x="1">` the text " x=" is
            // red and "&quot;1&quot;" indigo, inside a blue tag.
            Regex reg_word_comment = new(@"&lt;!--.+?--&gt;|&lt;.+?&gt;", RegexOptions.Singleline);
            Regex reg_word_attribute = new(@"\s\b.+?=|&quot;.+?&quot;");
            string result = "";
            int last_index = 0;
            // Tags become blue and comments green <f> spans; inside a tag, attribute coloring runs
            // first, so its <f> tags nest inside the tag's span.
            if (reg_word_comment.IsMatch(code) && reg_word_comment.Matches(code) is { Count: > 0 } tag_matches)
                foreach (Match m in tag_matches) {
                    // Attribute
                    string attr_result = "";
                    int attr_index = 0;
                    // Comments get no attribute coloring.
                    bool is_comment = m.Value.StartsWith("&lt;!--");
                    if (!is_comment && reg_word_attribute.IsMatch(m.Value) && reg_word_attribute.Matches(m.Value) is { Count: > 0 } attribute_matches)
                        foreach (Match a in attribute_matches) {
                            attr_result += m.Value.Substring(attr_index, a.Index - attr_index) +
                                (a.Value.EndsWith("=") ? @"<f color=""red"">" + a.Value + @"</f>" : @"<f color=""indigo"">" + a.Value + @"</f>");
                            attr_index = a.Index + a.Length;
                        }
                    attr_result += m.Value.Substring(attr_index);

                    result += code.Substring(last_index, m.Index - last_index) +
                        @"<f color=""" + (is_comment ? "green" : "blue") + @""">" + attr_result + @"</f>";
                    last_index = m.Index + m.Length;
                }
            result += code.Substring(last_index);
            return PrivateTALDANEXSyntaxToNodes(result);
        }

        /// <summary>
        /// Normalizes a code block. Trailing spaces, tabs and CR are cut from each line, leading
        /// and trailing empty lines are dropped, leading tabs are expanded to four spaces, and the
        /// indentation shared by all lines is removed. Lines are joined with \n. Blank input gives
        /// null.
        /// </summary>
        public static string CleanCode(string value) {
            if (string.IsNullOrWhiteSpace(value)) return null;
            var rows = value.Split('\n').Select(row => row?.TrimEnd(' ', '\r', '\t')).SkipWhile(string.IsNullOrEmpty).Reverse().SkipWhile(string.IsNullOrEmpty).Reverse().ToArray();
            for (int i = 0; i < rows.Length; i++)
            {
                int length = 0;
                // Only the leading run of tabs and spaces is rewritten; tabs later in the line
                // stay.
                while (length < rows[i].Length && (rows[i][length] == '\t' || rows[i][length] == ' '))
                    length++;
                rows[i] = rows[i].Substring(0, length).Replace("\t", "    ") + rows[i].Substring(length);
            }

            int symbols_to_del = 0;
            // Counts the columns in which every line has a space; FirstOrDefault returns null only
            // when no line fails the test. Example: lines "    a" and "      b" lose 4 spaces,
            // giving "a" and "  b".
            while (rows.FirstOrDefault(r => symbols_to_del >= r.Length || r[symbols_to_del] != ' ') == null)
                symbols_to_del++;
            return string.Join("\n", rows.Select(r => r.Substring(symbols_to_del)));
        }
    }
}

using ClientWebConverter;
using Xunit;

namespace Client.Tests.ClientWebConverter
{
    public class WebConverterTests
    {
        /// <summary>
        /// The presentation XAML namespace, which each converted document carries on its root
        /// element.
        /// </summary>
        private const string Ns = "xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"";

        [Fact]
        public void XamlToHtml_WritesPageWithBlocksStylesAndLinks()
        {
            // PagePadding, AllowDrop, NumberSubstitution, the BlockUIContainer and the table
            // columns have no HTML form and must leave nothing in the output.
            string xaml = "<FlowDocument PagePadding=\"5,0,5,0\" AllowDrop=\"True\" NumberSubstitution.CultureSource=\"User\" " + Ns + ">"
                + "<Paragraph TextAlignment=\"Center\">Hi  <Run FontWeight=\"Bold\" Foreground=\"#FFFF0000\">a&lt;b</Run><LineBreak /><Hyperlink NavigateUri=\"http://x.org/\">x</Hyperlink></Paragraph>"
                + "<Paragraph /><List MarkerStyle=\"Decimal\"><ListItem><Paragraph>one</Paragraph></ListItem></List>"
                + "<BlockUIContainer><Button /></BlockUIContainer><Table><Table.Columns><TableColumn /></Table.Columns>"
                + "<TableRowGroup><TableRow><TableCell ColumnSpan=\"2\" BorderThickness=\"1\"><Paragraph>c</Paragraph></TableCell></TableRow></TableRowGroup></Table></FlowDocument>";

            string html = HtmlFromXamlConverter.ConvertXamlToHtml(xaml);

            // A double space becomes &#160; plus a space. An empty paragraph gets &nbsp;.
            // #FFFF0000 loses its alpha to #FF0000, and BorderThickness 1 becomes four 1px widths.
            Assert.Equal("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body>"
                + "<p style=\"text-align:center\">Hi&#160; <span style=\"font-weight:bold;color:#FF0000\">a&lt;b</span><br><a href=\"http://x.org/\">x</a></p>"
                + "<p>&nbsp;</p><ol><li><p>one</p></li></ol>"
                + "<table><tbody><tr><td colspan=\"2\" style=\"border-width:1px 1px 1px 1px;border-style:solid\"><p>c</p></td></tr></tbody></table></body></html>",
                html);
        }

        [Fact]
        public void HtmlToXaml_ReadsLooseHtmlLikeBrowser()
        {
            // Head, comment and script must be dropped, the '<p>' inside the script included. The
            // unclosed p and li elements are closed as a browser would, and a newline inside text
            // collapses to a space.
            string html = "<!DOCTYPE html><html><head><title>t</title><style>p{color:red}</style></head><body style=\"font-family:'Times New Roman'\">"
                + "<!-- note --><script>var a = '<p>';</script>\n  <p>Hello&nbsp;  <b>big\n world</b> <br> next\n<p align=center><font color=red size=+1>A &amp; B</font>"
                + "<ul><li>one<li>two</ul></body></html>";

            string xaml = html.ConvertHtmlToXaml(true);

            // The body font moves onto the FlowDocument. size=+1 gives FontSize 18, and
            // align=center gives TextAlignment.
            Assert.Equal("<FlowDocument FontFamily=\"Times New Roman\" " + Ns + ">"
                + "<Paragraph><Run Text=\"Hello\u00A0 \" /><Span FontWeight=\"Bold\"><Run Text=\"big world\" /></Span><LineBreak /><Run Text=\"next\" /></Paragraph>"
                + "<Paragraph TextAlignment=\"Center\"><Span Foreground=\"#FFFF0000\" FontSize=\"18\"><Run Text=\"A &amp; B\" /></Span></Paragraph>"
                + "<List MarkerStyle=\"Disc\"><ListItem><Paragraph><Run Text=\"one\" /></Paragraph></ListItem><ListItem><Paragraph><Run Text=\"two\" /></Paragraph></ListItem></List>"
                + "</FlowDocument>", xaml);
        }

        [Fact]
        public void HtmlToXaml_BuildsTablesFromImpliedRowsAndCells()
        {
            // Rows and cells are never closed here. Passing false gives a Section root, and text
            // after the table gets a paragraph of its own.
            string xaml = "<table border=1><tr><th colspan=2>H<tr><td style=\"border:1px solid #000;padding:2pt 4px\">a<td>b</table>after".ConvertHtmlToXaml(false);

            // th becomes a bold cell. Padding 2pt 4px turns into 4,2.67,4,2.67 in left, top,
            // right, bottom order, with 2pt taken as 2 × 96 / 72 ≈ 2.67.
            Assert.Equal("<Section " + Ns + "><Table><TableRowGroup>"
                + "<TableRow><TableCell FontWeight=\"Bold\" ColumnSpan=\"2\"><Paragraph><Run Text=\"H\" /></Paragraph></TableCell></TableRow>"
                + "<TableRow><TableCell BorderThickness=\"1,1,1,1\" BorderBrush=\"#FF000000\" Padding=\"4,2.67,4,2.67\"><Paragraph><Run Text=\"a\" /></Paragraph></TableCell>"
                + "<TableCell><Paragraph><Run Text=\"b\" /></Paragraph></TableCell></TableRow>"
                + "</TableRowGroup></Table><Paragraph><Run Text=\"after\" /></Paragraph></Section>", xaml);
        }

        [Fact]
        public void HtmlToXaml_LeavesOutWhatXamlCannotRead()
        {
            // System colours, negative sizes and relative or nested links have no XAML form.
            string xaml = "<span style=\"color:windowtext;font-size:-3px;background:url(a.png)\">x</span><a href=\"page.html\">rel</a><a href=\"http://a/\"><a href=\"http://b/\">in</a></a>".ConvertHtmlToXaml(true);

            // The spans survive without their attributes, and the relative link is left as a plain
            // Span. Of the nested links, only the outer href is kept.
            Assert.Equal("<FlowDocument " + Ns + "><Paragraph><Span><Run Text=\"x\" /></Span><Span><Run Text=\"rel\" /></Span>"
                + "<Hyperlink NavigateUri=\"http://a/\"><Span><Run Text=\"in\" /></Span></Hyperlink></Paragraph></FlowDocument>", xaml);
        }

        [Fact]
        public void HtmlToXaml_KeepsPreformattedLinesAndEmptyInput()
        {
            // pre keeps its spaces in Courier New, and CRLF becomes a LineBreak.
            Assert.Equal("<FlowDocument " + Ns + "><Paragraph FontFamily=\"Courier New\"><Run Text=\"  a  b\" /><LineBreak /><Run Text=\"c\" /></Paragraph></FlowDocument>",
                "<pre>  a  b\r\nc</pre>".ConvertHtmlToXaml(true));
            // A null string still yields an empty FlowDocument.
            Assert.Equal("<FlowDocument " + Ns + " />", ((string)null).ConvertHtmlToXaml(true));
        }

        [Fact]
        public void XamlToHtmlAndBack_KeepsTextAndFormatting()
        {
            string xaml = "<FlowDocument " + Ns + "><Paragraph Margin=\"10,0,0,5\"><Run FontStyle=\"Italic\" FontSize=\"16\" TextDecorations=\"Underline\" Background=\"#80FFFFFF\">it</Run></Paragraph></FlowDocument>";

            string back = HtmlFromXamlConverter.ConvertXamlToHtml(xaml).ConvertHtmlToXaml(true);

            // Run attributes come back on a Span around the Run. The margin and the 80 alpha of
            // the background survive the round trip.
            Assert.Equal("<FlowDocument " + Ns + "><Paragraph Margin=\"10,0,0,5\"><Span FontStyle=\"Italic\" FontSize=\"16\" TextDecorations=\"Underline\" Background=\"#80FFFFFF\"><Run Text=\"it\" /></Span></Paragraph></FlowDocument>", back);
        }
    }
}

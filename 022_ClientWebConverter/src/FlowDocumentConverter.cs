using System.Windows.Documents;
using System.Windows.Markup;

namespace ClientWebConverter
{
    /// <summary>
    /// Turns formatted text (FlowDocument XAML, as HtmlToXamlConverter gives it) into a document.
    /// </summary>
    public static class FlowDocumentConverter
    {
        /// <summary>
        /// A FlowDocument root is returned as it is; a block root (a Section) is put into a new document.
        /// </summary>
        public static FlowDocument FormatedStringToFlowDocument(this string formated_string)
        {
            object content = XamlReader.Parse(formated_string);
            if (content is FlowDocument document)
            {
                return document;
            }
            document = new FlowDocument();
            document.Blocks.Add((Block)content);
            return document;
        }
    }
}

/*
 * Converts between the DOM XmlDocument and the LINQ XDocument and XElement models, and serialises
 * an XmlDocument into a stream ready for reading.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

// ReSharper disable once CheckNamespace

namespace ClientExtensions.Helpers
{
  public static class XmlDocumentExtensions
  {
    public static XmlDocument ToXmlDocument(this XDocument x_document)
    {
      var xml_document = new XmlDocument();
      using (var x_reader = x_document.CreateReader()) xml_document.Load(x_reader);
      return xml_document;
    }

    public static XDocument ToXDocument(this XmlDocument xml_document)
    {
      using var node_reader = new XmlNodeReader(xml_document);

      // MoveToContent places the reader on the root element, so the XML declaration and any nodes
      // before the root are not carried into the XDocument.
      node_reader.MoveToContent();

      return XDocument.Load(node_reader);
    }

    /// <summary>
    /// The element is written as compact text without a declaration and then reparsed, so the
    /// result is a new document independent of the XElement.
    /// </summary>
    public static XmlDocument ToXmlDocument(this XElement x_element)
    {
      var str_builder = new StringBuilder();

      var settings = new XmlWriterSettings() { OmitXmlDeclaration = true, Indent = false };
      using (var xml_wr = XmlWriter.Create(str_builder, settings)) x_element.WriteTo(xml_wr);

      var xml_doc = new XmlDocument();
      xml_doc.LoadXml(str_builder.ToString());

      return xml_doc;
    }

    /// <summary>
    /// Rewinds to position 0 so the caller reads from the start; the caller owns and disposes the
    /// stream.
    /// </summary>
    public static Stream ToMemoryStream(this XmlDocument doc)
    {
      var memory_stream = new MemoryStream();
      doc.Save(memory_stream);
      memory_stream.Flush();
      memory_stream.Position = 0;
      return memory_stream;
    }
  }
}

// Stands in for SharpVectors (SharpVectors.Converters.Wpf): the svgc:SvgViewbox element of the XAML namespace
// http://sharpvectors.codeplex.com/svgc/. The project's XAML and code give it only size, name and mouse events,
// never a Source, so it is a Viewbox that shows nothing until content is put in it.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://sharpvectors.codeplex.com/svgc/", "SharpVectors.Converters")]

namespace SharpVectors.Converters
{
    public class SvgViewbox : Viewbox
    {
    }
}

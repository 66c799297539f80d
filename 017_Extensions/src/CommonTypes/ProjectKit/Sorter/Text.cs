/*
 * Builder piece that adds nothing to ItemBuilder; BuildFileName appends its Before, Value and
 * After text.
 */
using System.Xml.Serialization;

namespace Extensions.CommonTypes.ProjectKit.Sorter
{
    public class Text : ItemBuilder
    {
    }
}

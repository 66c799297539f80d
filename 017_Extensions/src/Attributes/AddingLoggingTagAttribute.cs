using System;

namespace Extensions.Attributes
{
    /// <summary>
    /// A marker on fields; it holds no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class AddingLoggingTagAttribute : Attribute
    {
    }
}

using System;

namespace Extensions.Attributes
{
    /// <summary>
    /// Marks a property with a fixed integer identifier given at declaration.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IdElementAttribute : Attribute
    {
        private readonly Int32 id_element;

        public IdElementAttribute(Int32 id_element)
        {
            this.id_element = id_element;
        }

        public Int32 IdElement
        {
            get => id_element;
        }
    }
}

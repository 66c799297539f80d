/*
 * Lock access modes: Exclusive admits one holder, Shared admits several.
 */
namespace Extensions.Classes
{
    public enum OneManyMode
    {
        Exclusive,
        Shared
    }
}

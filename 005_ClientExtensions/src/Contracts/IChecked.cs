/*
 * Exposes a checked flag that implementers both read and write.
 */
namespace ClientExtensions.Contracts
{
    public interface IChecked
    {
        bool IsChecked { get; set; }
    }
}

/*
 * Exposes a message text with flags saying whether it may be edited or copied.
 */
namespace ClientExtensions.Contracts
{
    public interface IMessageEdit
    {
        bool CanEdit { get; }
        bool CanCopy { get; }
        string Message { get; }
    }
}

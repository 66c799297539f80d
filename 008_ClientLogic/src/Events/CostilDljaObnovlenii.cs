using Prism.Events;

namespace ClientLogic.Events
{
    /// <summary>
    /// Asks the file lists to reload after a file operation; the payload is always true.
    /// </summary>
    public sealed class CostilDljaObnovlenii : PubSubEvent<bool>
    {
    }
}

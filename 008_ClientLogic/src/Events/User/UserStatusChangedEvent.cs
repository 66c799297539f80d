using Prism.Events;

namespace ClientLogic.Events.User
{
    /// <summary>
    /// A user's presence changed; the payload is (user id, online, idle).
    /// </summary>
    public sealed class UserStatusChangedEvent : PubSubEvent<(int, bool, bool)>
    {
    }
}

using Prism.Events;

namespace ClientProjectControl.ViewModels
{
    /// <summary>Asks the project control table to open the stage of the kit whose id (as text) is sent and select that kit.</summary>
    public class OpenStageEvent : PubSubEvent<string>
    {
    }
}

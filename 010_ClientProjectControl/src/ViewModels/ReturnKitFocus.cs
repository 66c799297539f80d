using ClientProjectControl.CommonItems;
using Prism.Events;

namespace ClientProjectControl.ViewModels
{
    /// <summary>Asks the project control table to put the keyboard focus back on the row of this kit.</summary>
    public class ReturnKitFocus : PubSubEvent<ProjectControlKit>
    {
    }
}

using ClientLogic.AbstractClasses;
using Extensions.CommonTypes.GeneralType;

namespace ClientUserControls
{
    /// <summary>
    /// A user shown in a list: online state follows UserBase, the idle mark can be set from a status
    /// event, and IsVisible hides the row (bots hidden by the settings).
    /// </summary>
    public class UserDefault : UserBase
    {
        private bool is_visible = true;

        public bool IsVisible
        {
            get => is_visible;
            set => SetProperty(ref is_visible, value);
        }

        public UserDefault(CommonUser user) : base(user)
        {
        }
    }
}

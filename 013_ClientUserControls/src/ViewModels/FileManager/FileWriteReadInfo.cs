/*
 * Pairs a user with an icon showing that user's access to a file. `VFSFileAccess` is reduced to
 * either write or read-only through `IOClass.IsWriteAccess`, and the user is converted to
 * `UserDefault` through `UserHelper`.
 */
using ClientExtensions.Types;
using ClientUserControls.Helpers;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;

namespace ClientUserControls.ViewModels.FileManager
{
    public sealed class FileWriteReadInfo
    {
        private IconType access_icon;
        private UserDefault user;

        public IconType AccessIcon { get => access_icon; private set => access_icon = value; }
        public UserDefault User { get => user; private set => user = value; }

        public FileWriteReadInfo(VFSFileAccess access, CommonUser user)
        {
            User = UserHelper.ToUserDefault(user);

            AccessIcon = IOClass.IsWriteAccess(access) ? IconType.WriteAccess : IconType.ReadOnlyAccess;
        }
    }
}

/*
 * Converts CommonUser records into UserDefault objects and loads users by id through the general
 * info logic taken from CoreLogicFactory, disposing that logic when each call finishes.
 */
using CoreLogicC;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace ClientUserControls.Helpers
{
    public static class UserHelper
    {
        public static UserDefault[] ToUserDefault(this IEnumerable<CommonUser> common_users)
        {
            if (common_users == null) throw new ArgumentNullException(nameof(common_users));

            return common_users.Select(cu => new UserDefault(cu)).ToArray();
        }

        public static UserDefault ToUserDefault(this CommonUser common_user)
        {
            if (common_user == null) throw new ArgumentNullException(nameof(common_user));

            return new UserDefault(common_user);
        }

        public static async Task<CommonUser> GetUserByIdAsync(this int id_user, CancellationToken cancellation_token)
        {
            // The logic object is taken from the factory for each call and disposed when the
            // method completes, after the awaited lookup.
            using var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
            return await general_info_logic.GetUserByIdAsync(id_user, cancellation_token);
        }

        public static async Task<IEnumerable<CommonUser>> GetUsersByIdAsync(this IEnumerable<int> id_users, CancellationToken cancellation_token)
        {
            List<CommonUser> users = new List<CommonUser>();
            using var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
            
            // Lookups run one after another in input order, each awaited before the next starts,
            // all through the one logic object; duplicate ids are fetched again, and an empty
            // sequence returns an empty list.
            foreach (var id_user in id_users)
                users.Add(await general_info_logic.GetUserByIdAsync(id_user, cancellation_token));

            return users;
        }
    }
}

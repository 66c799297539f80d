/*
 * Holds a metric's current and previous values together with two lists of users paired with
 * scores, exposed through Prism's BindableBase. The constructor stores the values, sets the
 * direction flag from them and creates both collections empty. It then starts an asynchronous load
 * that looks up each user id through the general-info service and appends the results. The lists
 * can therefore fill after the constructor returns: current users first, then old ones.
 */
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile.PropertyClasses.LastMonth
{
    public class Mentorship : BindableBase
    {
        /// <summary>
        /// Null when the two values differ by less than 0.1, true when current is larger, false
        /// otherwise; set once in the constructor.
        /// </summary>
        private readonly bool? is_up_position;
        private ObservableCollection<RValueBeginnerUsers> current_value_beginner_users;
        private ObservableCollection<RValueBeginnerUsers> old_value_beginner_users;

        public double Current { get; }
        public double Old { get; }
        public bool? IsUpPosition => is_up_position;
        
        public ObservableCollection<RValueBeginnerUsers> CurrentValueBeginnerUsers
        {
            get => current_value_beginner_users;
            private set
            {
                if (current_value_beginner_users == value)
                    return;
                current_value_beginner_users = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<RValueBeginnerUsers> OldValueBeginnerUsers
        {
            get => old_value_beginner_users;
            private set
            {
                if (old_value_beginner_users == value)
                    return;
                old_value_beginner_users = value;
                RaisePropertyChanged();
            }
        }

        public Mentorship
        (
            double current,
            double old,
            CommonPrivateProfileInfo.RValueBeginnerUser[] value_beginner_users,
            CommonPrivateProfileInfo.RValueBeginnerUser[] old_value_beginner_users
        )
        {
            Current = current;
            Old = old;

            // The tolerance is 0.1, not exact equality. For example, current 4.05 and old 4.0
            // differ by 0.05, giving null, while current 4.2 gives true.
            if (Math.Abs(current - old) < 0.1)
            {
                is_up_position = null;
            }
            else if (current > old)
            {
                is_up_position = true;
            }
            else
            {
                is_up_position = false;
            }

            // Both collections exist before the load starts, so the async method only adds to them
            // and binders get item notifications rather than a replaced list.
            CurrentValueBeginnerUsers = new ObservableCollection<RValueBeginnerUsers>();
            // This assigns the field through its property; the constructor parameter with the same
            // name is the raw array handed to the loader below.
            OldValueBeginnerUsers = new ObservableCollection<RValueBeginnerUsers>();

            GeneralClass.ForgetSafely(InitValueBeginnerUsersAsync(value_beginner_users,
                old_value_beginner_users));
        }

        /// <summary>
        /// Awaits one lookup per id in turn, so users appear in array order. The service from the
        /// using declaration is disposed only after both loops finish.
        /// </summary>
        private async Task InitValueBeginnerUsersAsync
            (
           CommonPrivateProfileInfo.RValueBeginnerUser[] value_beginner_users,
                CommonPrivateProfileInfo.RValueBeginnerUser[] old_value_beginner_users)
        {
            using IGeneralInfoLogic service = CoreLogicC.CoreLogicFactory.Instance.GeneralInfoLogic;
            foreach ((int id, double score) in value_beginner_users)
            {
                CommonUser user = await service.GetUserByIdAsync(id, CancellationToken.None);
                CurrentValueBeginnerUsers.Add(new RValueBeginnerUsers(user, score));
            }

            foreach ((int id, double score) in old_value_beginner_users)
            {
                CommonUser user = await service.GetUserByIdAsync(id, CancellationToken.None);
                OldValueBeginnerUsers.Add(new RValueBeginnerUsers(user, score));
            }
        }

        public record RValueBeginnerUsers(CommonUser User, double Score);
    }
}

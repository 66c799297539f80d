/*
 * Turns user connect, status change and disconnect events from the general info logic into one
 * Prism UserStatusChangedEvent. The event carries a tuple of user id, online flag and idle flag.
 * It is published on the event aggregator resolved from the container when the mediator is built.
 */
using ClientLogic.Events.User;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Events;
using Prism.Ioc;

namespace ClientLogic
{
    internal sealed class ServerEventsMediator
    {
        private readonly IEventAggregator event_aggregator;

        public ServerEventsMediator(IGeneralInfoLogic general_info_logic)
        {
            event_aggregator = ContainerLocator.Current.Resolve<IEventAggregator>();

            // Connect and disconnect pass the user's own IsOnline and Idle values rather than
            // fixed flags.
            general_info_logic.OnUserConnected += delegate (object sender, CommonEventArgs<CommonUser> args)
            {
                Notify(args.UserObject.Id, args.UserObject.IsOnline, args.UserObject.Idle);
            };

            general_info_logic.OnUserStatusChanged += delegate (object sender, CommonEventArgs<int, bool> args)
            {
                // A status change carries only the user id and the idle flag, so the user is
                // published as online.
                Notify(args.UserObject, true, args.UserObject2);
            };

            general_info_logic.OnUserDisconnected += delegate (object sender, CommonEventArgs<CommonUser> args)
            {
                Notify(args.UserObject.Id, args.UserObject.IsOnline, args.UserObject.Idle);
            };
        }

        private void Notify(int id_user, bool is_online, bool is_idle)
        {
            event_aggregator.GetEvent<UserStatusChangedEvent>().Publish((id_user, is_online, is_idle));
        }
    }
}

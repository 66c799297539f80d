using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic.MainServer;

namespace Client.Tests.Analytics
{
    /// <summary>Sample users and projects for the analytics tests, and a general-info logic answering GetUserByIdAsync only.</summary>
    internal static class AnalyticsData
    {
        /// <summary>
        /// The first name is always "Иван", so reports show names such as "Иванов Иван".
        /// </summary>
        public static CommonUser User(int id, string surname, CommonDepartment department = null, string number = null) =>
            new CommonUser(id, new CommonUser.UserInfo(null, false, null, null, null, null, null, null, null, null, "Иван", null, null,
                DateTime.Now, null, surname, null, false, null, 0, null, 0, null, null, null, null, department, number, null, null,
                TimeSpan.Zero, TimeSpan.Zero));

        public static CommonDepartment Department(int id, string name) =>
            new CommonDepartment(id, name, null, null, false, false, TimeSpan.Zero, TimeSpan.Zero);

        /// <summary>
        /// The full name is "Проект " plus the short name; the order defaults to "З-1" and the
        /// suborder to empty.
        /// </summary>
        public static CommonProject Project(int id, string short_name, string status, int gip, int man_hours, int current, string order = "З-1", string suborder = "") =>
            new CommonProject(id, short_name, "Проект " + short_name, DateTime.Now, "", new CommonProjectStatus(1, status, status, ProjectStatuses.InTheWork),
                null, false, null, false, false, false, new int[0], false, CommonProject.EPendingType.None, false, 0, null, gip, man_hours, order, suborder, current);

        /// <summary>
        /// Only GetUserByIdAsync answers; any other member of the interface throws
        /// NotSupportedException, and an id not passed in throws KeyNotFoundException from the
        /// dictionary lookup.
        /// </summary>
        public static IGeneralInfoLogic Users(params CommonUser[] users) => (IGeneralInfoLogic)new UsersProxy(users).GetTransparentProxy();

        private sealed class UsersProxy : RealProxy
        {
            private readonly Dictionary<int, CommonUser> users = new Dictionary<int, CommonUser>();

            public UsersProxy(CommonUser[] users) : base(typeof(IGeneralInfoLogic))
            {
                // A repeated id keeps the last user given.
                foreach (var user in users) this.users[user.Id] = user;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                if (call.MethodName != nameof(IGeneralInfoLogic.GetUserByIdAsync)) throw new NotSupportedException(call.MethodName);
                // The task is already complete, so awaiting code continues at once with the stored
                // user.
                return new ReturnMessage(Task.FromResult(users[(int)call.Args[0]]), null, 0, call.LogicalCallContext, call);
            }
        }
    }
}

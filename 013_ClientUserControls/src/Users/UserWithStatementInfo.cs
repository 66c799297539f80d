/*
 * Builds the text shown next to a user about their online state and their nearest absence
 * statement: business trip, day off, vacation or sick leave. InitStatementInfoAsync fetches the
 * last visit and the nearest statement in one call, stores both raw values, then derives
 * LastVisitInfo and StatementInfo from them. GetStatementInfoAsyncCommand runs that method for the
 * wrapped user's id. Each property has a private setter and raises a change notification only when
 * the value actually differs.
 */
using ClientCommand;
using ClientLogic.AbstractClasses;
using CoreLogicC;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic.MainServer;
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic.Additional;
using ClientUserControls.ViewModels.Profiles;
using System;
using System.Threading;
using System.Threading.Tasks;
using Humanizer;

namespace ClientUserControls.Users
{
    public class UserWithStatementInfo : UserBase
    {
        private string last_visit_info;
        private string statement_info;
        private CommonStatement nearest_statement;
        private DateTime? last_visit_date;

        public string LastVisitInfo
        {
            get => last_visit_info;
            private set
            {
                if (last_visit_info == value) return;
                last_visit_info = value;
                RaisePropertyChanged("LastVisitInfo");
            }
        }
        public string StatementInfo
        {
            get => statement_info;
            private set
            {
                if (statement_info == value) return;
                statement_info = value;
                RaisePropertyChanged("StatementInfo");
            }
        }
        public CommonStatement NearestStatement
        {
            get => nearest_statement;
            private set
            {
                if (nearest_statement == value) return;
                nearest_statement = value;
                RaisePropertyChanged("NearestStatement");
            }
        }
        public DateTime? LastVisitDate
        {
            get => last_visit_date;
            private set
            {
                if (last_visit_date == value) return;
                last_visit_date = value;
                RaisePropertyChanged("LastVisitDate");
            }
        }

        public AsyncCommand GetStatementInfoAsyncCommand { get; }

        /// <summary>
        /// The command captures the user passed here, so it always reloads data for that user's Id.
        /// </summary>
        public UserWithStatementInfo(CommonUser user) : base(user)
        {
            GetStatementInfoAsyncCommand = new AsyncCommand(async o =>
            {
                await InitStatementInfoAsync(user.Id);
            });
        }

        private void ProcessOnlineInfo(DateTime? last_visit)
        {
            // Offline text uses User.LastVisitDate converted to local time in the "g" short
            // date-and-time format, not the last_visit argument.
            LastVisitInfo = User.IsOnline
                   ? "Сейчас онлайн"
                   : string.Format("Последний онлайн {0:g}", User.LastVisitDate?.ToLocalTime());
            // The idle case overrides both the online and the offline text. It needs a fetched
            // last_visit, which is then humanized relative to now.
            if (User.Idle && last_visit.HasValue)
            {
                //если сотрудник отошел от ПК, время отсутствия будет указано
                LastVisitInfo = "Последняя активность пользователя - " + last_visit.Value.Humanize();
            }
        }

        private async Task ProcessStatementInfoAsync(CommonStatement nearest_statement)
        {
            //если вообще нет заявки, инфу надо стереть
            if (nearest_statement == null || nearest_statement.StatementType == StatementType.None)
            {
                StatementInfo = null;
                return;
            }

            // The total is computed for every non-empty statement, including future ones whose
            // text is not updated.
            var total_time =
                await ApplicationBase.CalculateTotalSelectedTimeAsync(nearest_statement.StartPeriod,
                    nearest_statement.EndPeriod, nearest_statement.StatementType, false);

            //если в будущем, лучше вообще ничего не писать!
            if (nearest_statement.StartPeriod <= DateTime.Now)
            {
                string declension_statement_type = null;
                switch (nearest_statement.StatementType)
                {
                    case StatementType.BusinessTrip:
                        declension_statement_type = "Командировка";
                        break;
                    case StatementType.DayOff:
                        declension_statement_type = "Отгул";
                        break;
                    case StatementType.Vacation:
                        declension_statement_type = "Отпуск";
                        break;
                    case StatementType.SickLeave:
                        declension_statement_type = "Больничный";
                        break;
                    case StatementType.None:
                        break;
                }

                var final_string =
                    $"{declension_statement_type} до {nearest_statement.EndPeriod:g} (всего {total_time})";

                // Statement types outside the four cases above give an empty string, not null. For
                // a vacation the text reads "Отпуск до" followed by EndPeriod in "g" format and
                // the total in parentheses. When StartPeriod is still in the future, StatementInfo
                // keeps its previous value.
                StatementInfo = declension_statement_type == null ? string.Empty : final_string;
            }
        }

        public async Task InitStatementInfoAsync(int id_user)
        {
            // The profile logic object is disposed as soon as the status and both texts have been
            // processed.
            using (IProfileLogic profile_logic = CoreLogicFactory.Instance.GetProfileLogic(id_user))
            {
                (DateTime? last_visit, CommonStatement nearest_statement) pending_status =
                    await profile_logic.GetPendingStatusAsync(id_user, CancellationToken.None);

                // Raw values are stored before the texts are derived, so bindings on
                // NearestStatement and LastVisitDate update first.
                NearestStatement = pending_status.nearest_statement;
                LastVisitDate = pending_status.last_visit;

                ProcessOnlineInfo(pending_status.last_visit);
                await ProcessStatementInfoAsync(pending_status.nearest_statement);
            }

        }
    }
}

/*
 * Holds an application statement's status and a brush colour that shows it. Both properties skip
 * assignments of an equal value and otherwise raise change notification. The colour is chosen from
 * the status during construction. Accepted gives green, Rejected red, Created dark gray and
 * InTheProcessOfApproval dark orange. A status of None, or any other value, throws
 * `ArgumentOutOfRangeException`, so such an object cannot be constructed.
 */
using System;
using Extensions;
using Extensions.Enums.BackEnd;
using System.Windows.Media;
using Prism.Mvvm;
using static Extensions.CommonTypes.Analytics.CommonStatement;

namespace ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic.Additional
{
    public sealed class ApplicationState : BindableBase
    {
        private StatementStatus statement_status;
        private SolidColorBrush status_color;

        public StatementStatus StatementStatus
        {
            get => statement_status;
            set
            {
                if (statement_status == value)
                    return;

                statement_status = value;

                RaisePropertyChanged();
            }
        }

        public SolidColorBrush StatusColor
        {
            get => status_color;
            private set
            {
                if (status_color == value)
                    return;

                status_color = value;

                RaisePropertyChanged();
            }
        }

        public ApplicationState(AcceptingUser[] accepting_users, StatementStatus statement_status)
        {
            // The status must be assigned first because `SetApplicationStateAndColor` reads the
            // property rather than the parameter.
            StatementStatus = statement_status;

            SetApplicationStateAndColor();
        }

        /// <summary>
        /// Each call creates a new `SolidColorBrush`, so the equality check in the `StatusColor`
        /// setter compares brush references, not colours.
        /// </summary>
        private void SetApplicationStateAndColor()
        {
            switch (StatementStatus)
            {
                case StatementStatus.Accepted:
                    StatusColor = new SolidColorBrush(Colors.Green);
                break;
                case StatementStatus.Rejected:
                    StatusColor = new SolidColorBrush(Colors.Red);
                break;
                case StatementStatus.Created:
                    StatusColor = new SolidColorBrush(Colors.DarkGray);
                break;
                case StatementStatus.InTheProcessOfApproval:
                    StatusColor = new SolidColorBrush(Colors.DarkOrange);
                break;
                case StatementStatus.None:
                    throw new ArgumentOutOfRangeException();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}

/*
 * A WPF control that holds one user's id, name parts, department, avatar size, presence flags and
 * click commands as dependency properties, so they can be bound. Setting FullName splits it on
 * spaces into surname, name and patronymic whenever any of those three is blank. A left mouse
 * press, caught in the tunnelling preview phase, runs whichever click commands are set, passing
 * ClickCommandParameter. The constructor subscribes to that press and Dispose removes the
 * subscription.
 */
using ClientCommand;
using CoreLogicC;
using Extensions.CommonTypes;
using GeneralType = Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ClientUserControls.Controls
{
    public class UserItemControl : Control, IDisposable
    {
        /// <summary>
        /// Taken from the CoreLogicFactory singleton once, in the constructor.
        /// </summary>
        IGeneralInfoLogic general_info_logic;

        #region DependencyProperty

        /// <summary>
        /// Defaults to 0 until a value is set or bound.
        /// </summary>
        public static readonly DependencyProperty UserIdProperty = DependencyProperty.Register(
       ("UserId"), typeof(int), typeof(UserItemControl), new PropertyMetadata(0));

        public int UserId
        {
            get { return (int)GetValue(UserIdProperty); }
            set { SetValue(UserIdProperty, value); }
        }

        public static readonly DependencyProperty UserNameProperty = DependencyProperty.Register(
        ("UserName"), typeof(string), typeof(UserItemControl), new PropertyMetadata(null));

        public string UserName
        {
            get { return (string)GetValue(UserNameProperty); }
            set { SetValue(UserNameProperty, value); }
        }

        public static readonly DependencyProperty UserSurnameProperty = DependencyProperty.Register(
        ("UserSurname"), typeof(string), typeof(UserItemControl), new PropertyMetadata(null));

        public string UserSurname
        {
            get { return (string)GetValue(UserSurnameProperty); }
            set { SetValue(UserSurnameProperty, value); }
        }

        public static readonly DependencyProperty UserPatronymicProperty = DependencyProperty.Register(
        ("UserPatronymic"), typeof(string), typeof(UserItemControl), new PropertyMetadata(null));

        public string UserPatronymic
        {
            get { return (string)GetValue(UserPatronymicProperty); }
            set { SetValue(UserPatronymicProperty, value); }
        }

        public static readonly DependencyProperty FullNameProperty = DependencyProperty.Register(
        ("FullName"), typeof(string), typeof(UserItemControl), new PropertyMetadata(null, new PropertyChangedCallback((o, args) => {
            var current = o as UserItemControl;
            // A null FullName is ignored, so clearing it leaves the name parts as they were.
            if (current is not null && args.NewValue != null)
            {
                // If all three parts already hold text, FullName does not touch them. If any one
                // is blank, the split below overwrites the parts it fills, including ones that
                // were not blank.
                if (string.IsNullOrWhiteSpace(current.UserSurname) ||
                    string.IsNullOrWhiteSpace(current.UserName) ||
                    string.IsNullOrWhiteSpace(current.UserPatronymic))
                {
                    // Splits on each single space, so two spaces in a row produce an empty piece:
                    // "Aa  Bb" gives three pieces, setting name to an empty string and patronymic
                    // to "Bb".
                    string[] arr = ((string)args.NewValue).Split(new char[] { ' ' });
                    switch (arr.Length)
                    {
                        // With one piece only the surname is set; name and patronymic keep their
                        // previous values.
                        case 1:
                            current.UserSurname = arr[0];
                            break;
                        case 2:
                            current.UserSurname = arr[0];
                            current.UserName = arr[1];
                            break;
                        case 3:
                            current.UserSurname = arr[0];
                            current.UserName = arr[1];
                            current.UserPatronymic = arr[2];
                            break;
                        // Split never returns an empty array, so this branch is reached only for
                        // four or more pieces.
                        default:
                            if (arr.Length > 3)
                            {
                                current.UserSurname = arr[0];
                                current.UserName = arr[1];
                                // The patronymic takes the rest of the original string after the
                                // surname, the name and the two spaces between them. For "Aa Bb Cc
                                // Dd" the offset is 2 + 2 + 2 = 6, giving "Cc Dd".
                                current.UserPatronymic = ((string)args.NewValue).Substring(current.UserSurname.Length + current.UserName.Length + 2);
                            }
                            break;
                    }
                }
            }
        })));

        public string FullName
        {
            get { return (string)GetValue(FullNameProperty); }
            set { SetValue(FullNameProperty, value); }
        }

        public static readonly DependencyProperty DepartmentProperty = DependencyProperty.Register(
        ("Department"), typeof(GeneralType.CommonDepartment), typeof(UserItemControl), new PropertyMetadata(null));

        public GeneralType.CommonDepartment Department
        {
            get { return (GeneralType.CommonDepartment)GetValue(DepartmentProperty); }
            set { SetValue(DepartmentProperty, value); }
        }

        /// <summary>
        /// Defaults to 0.0; the cast makes the default a double, matching the registered type.
        /// </summary>
        public static readonly DependencyProperty AvatarSizeProperty = DependencyProperty.Register(
       ("AvatarSize"), typeof(double), typeof(UserItemControl), new PropertyMetadata((double)0));

        public double AvatarSize
        {
            get { return (double)GetValue(AvatarSizeProperty); }
            set { SetValue(AvatarSizeProperty, value); }
        }

        public static readonly DependencyProperty IsOnlineProperty = DependencyProperty.Register(
      ("IsOnline"), typeof(bool), typeof(UserItemControl), new PropertyMetadata(false));

        public bool IsOnline
        {
            get { return (bool)GetValue(IsOnlineProperty); }
            set { SetValue(IsOnlineProperty, value); }
        }

        public static readonly DependencyProperty IsIdleProperty = DependencyProperty.Register(
        ("IsIdle"), typeof(bool), typeof(UserItemControl), new PropertyMetadata(false));

        public bool IsIdle
        {
            get { return (bool)GetValue(IsIdleProperty); }
            set { SetValue(IsIdleProperty, value); }
        }

        public static readonly DependencyProperty ClickCommandProperty = DependencyProperty.Register(
        ("ClickCommand"), typeof(SyncCommand<int>), typeof(UserItemControl), new PropertyMetadata(null));

        public SyncCommand<int> ClickCommand
        {
            get { return (SyncCommand<int>)GetValue(ClickCommandProperty); }
            set { SetValue(ClickCommandProperty, value); }
        }

        public static readonly DependencyProperty ClickAsyncCommandProperty = DependencyProperty.Register(
       ("ClickAsyncCommand"), typeof(AsyncCommand<object>), typeof(UserItemControl), new PropertyMetadata(null));

        public AsyncCommand<object> ClickAsyncCommand
        {
            get { return (AsyncCommand<object>)GetValue(ClickAsyncCommandProperty); }
            set { SetValue(ClickAsyncCommandProperty, value); }
        }

        /// <summary>
        /// The same object is passed to both the sync and the async click command.
        /// </summary>
        public static readonly DependencyProperty ClickCommandParameterProperty = DependencyProperty.Register(
        ("ClickCommandParameter"), typeof(object), typeof(UserItemControl), new PropertyMetadata(null));

        public object ClickCommandParameter
        {
            get { return GetValue(ClickCommandParameterProperty); }
            set { SetValue(ClickCommandParameterProperty, value); }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static readonly DependencyProperty HighlightOnMouseOverProperty = DependencyProperty.Register(
            ("HighlightOnMouseOver"), typeof(bool), typeof(UserItemControl), new PropertyMetadata(false));

        public bool HighlightOnMouseOver
        {
            get { return (bool)GetValue(HighlightOnMouseOverProperty); }
            set { SetValue(HighlightOnMouseOverProperty, value); }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static readonly DependencyProperty DoNotLoadAvatarImageProperty = DependencyProperty.Register(
       ("DoNotLoadAvatarImage"), typeof(bool), typeof(UserItemControl), new PropertyMetadata(false));

        public bool DoNotLoadAvatarImage
        {
            get { return (bool)GetValue(DoNotLoadAvatarImageProperty); }
            set { SetValue(DoNotLoadAvatarImageProperty, value); }
        }

        #endregion

        public UserItemControl()
        {
            general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;

            // The preview event tunnels from this control down to its children, so this handler
            // runs before any child handles the press, and clicks on inner elements still trigger
            // the commands.
            PreviewMouseLeftButtonDown += UserItemControl_PreviewMouseLeftButtonDown;

        }

        private void UserItemControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // If both commands are set, both run: the sync one first, then the async one is
            // started. The async call is not awaited, so the handler returns without waiting for
            // it.
            ClickCommand?.Execute(ClickCommandParameter);
            ClickAsyncCommand?.ExecuteAsync(ClickCommandParameter);

        }



        /// <summary>
        /// Only detaches the mouse handler; after this call, presses no longer run either command.
        /// </summary>
        public void Dispose()
        {
            PreviewMouseLeftButtonDown -= UserItemControl_PreviewMouseLeftButtonDown;
        }
    }
}

/*
 * A WPF control that only holds display state as dependency properties: a user id, online and idle
 * flags, and a size, defaulting to 0, false, false and 0.0. No code here reacts to their changes,
 * and ToString identifies the instance by user id.
 */
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.Controls
{
    public class UserOnlineStatusDotControl : Control
    {
        public static readonly DependencyProperty UserIdProperty =
            DependencyProperty.Register("UserId", typeof(int), typeof(UserOnlineStatusDotControl), new PropertyMetadata(0));
        public int UserId
        {
            get { return (int)GetValue(UserIdProperty); }
            set { SetValue(UserIdProperty, value); }
        }

        public static readonly DependencyProperty IsOnlineProperty =
            DependencyProperty.Register("IsOnline", typeof(bool), typeof(UserOnlineStatusDotControl), new PropertyMetadata(false));
        public bool IsOnline
        {
            get { return (bool)GetValue(IsOnlineProperty); }
            set { SetValue(IsOnlineProperty, value); }
        }

        public static readonly DependencyProperty IsIdleProperty =
            DependencyProperty.Register("IsIdle", typeof(bool), typeof(UserOnlineStatusDotControl), new PropertyMetadata(false));
        public bool IsIdle
        {
            get { return (bool)GetValue(IsIdleProperty); }
            set { SetValue(IsIdleProperty, value); }
        }

        public static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register("Size", typeof(double), typeof(UserOnlineStatusDotControl), new PropertyMetadata(0.0));
        public double Size
        {
            get { return (double)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        /// <summary>
        /// Identifies the control by its user id; for example, UserId 42 gives "id_user: 42".
        /// </summary>
        public override string ToString()
        {
            return string.Format("id_user: {0}", UserId);
        }
    }
}

/*
 * Adds one bindable string, StatementInfo, to UserItemControl. It is a dependency property whose
 * default is null, so no statement text exists until one is set.
 */
using System.Windows;

namespace ClientUserControls.Controls.User;

internal class UserWithStatementControl : UserItemControl
{

    public static readonly DependencyProperty StatementInfoProperty = DependencyProperty.Register(nameof(StatementInfo), typeof(string), typeof(UserWithStatementControl), new PropertyMetadata(null));

    public string StatementInfo
    {
        get => (string)GetValue(StatementInfoProperty);
        set => SetValue(StatementInfoProperty, value);
    }
}

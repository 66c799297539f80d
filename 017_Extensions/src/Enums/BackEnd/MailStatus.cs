/*
 * Combinable bit flags for a letter's state, e.g. ReadOnly | Hide = 1 + 4 = 5.
 */
using System;

namespace Extensions.Enums.BackEnd
{
    /// <summary>
    /// Статусы письма
    /// </summary>
    [Flags]
    public enum MailStatus
    {
        None = 0,
        ReadOnly = 1,
        Edit = 2,
        Hide = 4,
        Visible = 8
    }
}

/*
 * Bit flags for feature sets, marked Obsolete, so any use warns.
 */
using System;

namespace Extensions.Enums.BackEnd
{
    [Flags, Obsolete]
    public enum Functionality
    {
        None = 0,
        Base = 1,
        GipTable = 2,
        Experimental = 4
    }
}

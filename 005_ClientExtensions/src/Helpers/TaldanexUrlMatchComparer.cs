/*
 * Treats two regex matches as equal when their matched text is equal, ignoring position and
 * groups, so duplicate hits can be removed with Distinct or a HashSet. Both Equals and GetHashCode
 * need non-null matches.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ClientExtensions.Helpers
{
  public class TaldanexUrlMatchComparer : IEqualityComparer<Match>
  {
    #region Implementation of IEqualityComparer<in Match>

    public bool Equals(Match x, Match y)
    {
      if (x == null || y == null) throw new ArgumentNullException("TaldanexUrlMatchComparer");
      return x.Value == y.Value;
    }

    public int GetHashCode(Match match)
    {
      return match.Value.GetHashCode();
    }

    #endregion
  }
}

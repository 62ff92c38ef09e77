/*
 * Splits a string on a multi-character separator, returning null when either input is empty.
 */
using System;
using System.Collections.Generic;

namespace Cybelor.EvraRen.Utility
{
  public static class StringHelper
  {
    /// <summary>
    /// Splits a string into sections based on separator.
    /// </summary>
    public static string[] Split(this string str, string separator)
    {
      if ((string.IsNullOrEmpty(separator)) || (string.IsNullOrEmpty(str)))
      {
        return null;
      }

      List<string> output = new List<string>();
      // The loop stops once the remainder is empty, so "a,b," split on "," gives ["a","b"] with no
      // trailing empty entry, while ",a" gives ["","a"].
      while (!string.IsNullOrEmpty(str))
      {
        int sepPos = str.IndexOf(separator, StringComparison.InvariantCulture);
        if (sepPos < 0)
        {
          output.Add(str);
          break;
        }
        string grabbed = str.Substring(0, sepPos);
        output.Add(grabbed);
        str = str.Substring(sepPos + separator.Length);
      }

      return output.ToArray();
    }
  }
}

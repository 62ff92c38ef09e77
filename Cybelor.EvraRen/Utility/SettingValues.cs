/*
 * Loads name/value pairs from the child nodes of an XML node into a dictionary. It returns them as
 * bool, int or string, using the caller's default when a name is absent or its value does not
 * parse.
 */
using System.Collections.Generic;
using System.Xml;

namespace Cybelor.EvraRen.Utility
{
  public class SettingValues
  {
    private readonly Dictionary<string, string> _values;

    public SettingValues(XmlNode xEl)
    {
			_values = new Dictionary<string, string>(xEl.ChildNodes.Count);
      foreach (XmlNode kid in xEl.ChildNodes)
      {
        // Each child must contain Name and Value elements. Names are lowercased, so lookups ignore
        // case, and two names differing only in case make Add throw.
        _values.Add(kid["Name"].InnerText.ToLower(), kid["Value"].InnerText);
      }
    }

    public bool GetBool(string name, bool valueIfNot)
    {
      string output;
      if (_values.TryGetValue(name.ToLower(), out output))
      {
				return Parse.IfPossible(output.ToLower(), valueIfNot);
      }
      return valueIfNot;
    }

    public int GetInt(string name, int valueIfNot)
    {
      string output;
      if (_values.TryGetValue(name.ToLower(), out output))
      {
        return Parse.IfPossible(output, valueIfNot);
      }
      return valueIfNot;
    }

    public string GetString(string name, string valueIfNot)
    {
      string output;
      if (_values.TryGetValue(name.ToLower(), out output))
      {
				return Parse.IfPossible(output, valueIfNot);
      }
      return valueIfNot;
    }
  }
}

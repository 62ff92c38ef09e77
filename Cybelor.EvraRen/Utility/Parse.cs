/*
 * Converts loosely formatted text, XML attributes and node contents into ints, bools, decimals,
 * doubles and strings, and falls back to a caller-supplied default instead of throwing for most
 * bad input. The XML and object overloads pull out the text and pass it to the string-based
 * overloads. The generic overload picks the int or bool version based on its type argument.
 * TranslateCString is separate and expands backslash escapes.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Cybelor.EvraRen.Utility
{
  public static class Parse
  {
    public static bool IsTrue(string value)
    {
      if (string.IsNullOrEmpty(value))
        return false;
      // Only the first character matters: "Yes", "true" and "1" give true, while "0", "no" or "2x"
      // give false.
      return ((((value[0] == 'T') || (value[0] == 't')) || ((value[0] == 'Y') || (value[0] == 'y'))) || (value[0] == '1'));
    }
		public static int IfPossible(XmlDocument xDoc, string xPath, int valueIfNot)
		{
			XmlNode xEl = xDoc.SelectSingleNode(xPath);
			if (xEl == null)
				return valueIfNot;
			return IfPossible(xEl.InnerText, valueIfNot);
		}
		public static string IfPossible(XmlAttribute xAttribute, string valueIfNot)
		{
			if (xAttribute == null)
				return valueIfNot;
			return IfPossible(xAttribute.InnerText, valueIfNot);
		}
		public static bool IfPossible(XmlAttribute xAttribute, bool valueIfNot)
		{
			if (xAttribute == null)
				return valueIfNot;
			return IfPossible(xAttribute.InnerText, valueIfNot);
		}
		public static int IfPossible(XmlAttribute xAttribute, int valueIfNot)
		{
			if (xAttribute == null)
				return valueIfNot;
			return IfPossible(xAttribute.InnerText, valueIfNot);
		}
		public static string IfPossible(object value, string valueIfNot)
		{
			if (value == null)
				return valueIfNot;
      // Any non-null object returns its ToString(), even an empty string, rather than the default.
      return value.ToString();
		}
		public static int IfPossible(object value, int valueIfNot)
		{
			if (value == null)
				return valueIfNot;
			return Parse.IfPossible(value.ToString(), valueIfNot);
		}
		public static decimal IfPossible(object value, decimal valueIfNot)
		{
			if (value == null)
				return valueIfNot;
			return Parse.IfPossible(value.ToString(), valueIfNot);
		}
		public static int IfPossible(string value, int valueIfNot)
		{
			if (string.IsNullOrEmpty(value))
				return valueIfNot;
      int output;
			// A leading '+' makes the value an offset from the default: "+5" with default 10 gives
			// 15, whereas "5" gives 5 and "abc" gives 10.
			if (value[0] == '+')
			{
				try
				{
					output = int.Parse(value.Substring(1));
					output += valueIfNot;
				}
				catch (FormatException)
				{
					output = valueIfNot;
				}
			}
			else
			{
				try
				{
					output = int.Parse(value.Substring(0));
				}
				catch (FormatException)
				{
					output = valueIfNot;
				}
			}
			return output;
		}
		public static bool IfPossible(object o, bool valueIfNot)
		{
			if (o == null)
				return valueIfNot;
			try
			{
				// Trimming and lowercasing let " True" and "YES" match. An empty or blank string
				// makes checkString[0] throw, and the catch turns that into the default.
				string checkString = o.ToString().Trim().ToLower();
				if (checkString[0] == 't' || checkString[0] == '1' || checkString[0] == 'y')
					return true;
				if (checkString[0] == 'f' || checkString[0] == '0' || checkString[0] == 'n')
					return false;
        return valueIfNot;
			}
      catch (Exception)
			{
        return valueIfNot;
      }
		}
		public static T IfPossible<T>(object value, T valueIfNot)
		{
			XmlAttribute xAttribute = value as XmlAttribute;
			if (xAttribute != null)
				value = xAttribute.InnerText;
			// Casting through object lets the generic value reach the non-generic overloads. Any T
			// other than int or bool throws NotSupportedException.
			if (typeof(T) == typeof(int))
				return (T)(object)IfPossible(value, (int)(object)valueIfNot);
			if (typeof(T) == typeof(bool))
				return (T)(object)IfPossible(value, (bool)(object)valueIfNot);
			throw new NotSupportedException(typeof(T).Name);
		}
		public static double IfPossible(string value, double valueIfNot)
		{
			try
			{
				return double.Parse(value);
			}
			catch
			{
				return valueIfNot;
			}
		}
		public static decimal IfPossible(string value, decimal valueIfNot)
		{
			try
			{
				return decimal.Parse(value);
			}
			catch
			{
				return valueIfNot;
			}
		}
		public static string TranslateCString(this string s)
		{
			StringBuilder builder = new StringBuilder();

			char[] chars = s.ToCharArray();
			for (int i = 0; i <= chars.GetUpperBound(0); i++)
			{
				char c = chars[i];

				if (c == '\\')
				{
					// The character after the backslash picks the replacement. An unlisted escape
					// appends that character itself, so backslash-q yields q and two backslashes
					// yield one.
					c = chars[++i];
					switch (c)
					{
						case '0':
							c = '\0';
							break;
						case 'a':
							c = '\a';
							break;
						case 'b':
							c = '\b';
							break;
						case 'r':
							c = '\r';
							break;
						case 'n':
							c = '\n';
							break;
						case 't':
							c = '\t';
							break;
						case 'v':
							c = '\v';
							break;
						case 'f':
							c = '\f';
							break;
						case 'x':
							// Exactly two hex digits follow the x, so backslash-x-4-1 gives the
							// character with code 0x41, and i then skips past both digits.
							string str = s.Substring(i + 1, 2);
							c = (char)int.Parse(str, NumberStyles.HexNumber);
							i += 2;
							break;
						case 'u':
							break;
						case 's':
							break;
					}
				}

				builder.Append(c);
			}

			return builder.ToString();
		}
  }
}

/*
 * Provides null-tolerant lookups of child elements, a small element factory, and caches of
 * XmlSerializer instances. XmlHelper.GetSerializer keeps its own per-type dictionary in front of
 * XmlSerializerHelper, which keeps one dictionary by type and one by type plus extra types. The
 * Tuple class is the key of that second dictionary. Because Tuple compares by reference, lookups
 * there go through a linear scan.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Cybelor.EvraRen.Utility
{
  public static class XmlHelper
  {
    public static string SafeGet(this XmlElement element, string nodeName)
    {
      if (element == null)
        return null;

      // The indexer returns the first child element with that name, so only the first match's text
      // is returned.
      XmlElement node = element[nodeName];
      if (node != null)
      {
        return node.InnerText;
      }
      return null;
    }

    public static XmlElement[] SafeGetAll(this XmlElement element, string nodeName)
    {
      if (element == null)
        return null;

      List<XmlElement> nodes = new List<XmlElement>();

      // The "./" prefix limits the XPath to direct children of element, and each match is cast to
      // XmlElement.
      XmlNodeList workNodes = element.SelectNodes("./" + nodeName);
      if (workNodes == null)
        return null;

      foreach (object node in workNodes)
        nodes.Add((XmlElement)node);
      return nodes.ToArray();
    }

    /// <summary>
    /// An XmlSerialzer Cache.
    /// </summary>
    private static readonly Dictionary<System.Type, XmlSerializer> Serializers = new Dictionary<System.Type, XmlSerializer>();

    public static XmlElement CreateSimpleElement(XmlDocument xDoc, string name, string value)
    {
      XmlElement newNode = xDoc.CreateElement(name);
      newNode.InnerText = value;
      return newNode;
    }

    /// <summary>
    /// A cache of XmlSerializers
    /// </summary>
    public static XmlSerializer GetSerializer(System.Type type)
    {
      if (!Serializers.ContainsKey(type))
      {
        XmlSerializer serializer = XmlSerializerHelper.GetSerializer(type);
        Serializers.Add(type, serializer);
      }
      return Serializers[type];
    }
  }

	public class Tuple<T1, T2>
		where T1 : class
		where T2 : class
	{
		/// <summary>
		/// First Item.
		/// </summary>
		public T1 Item1 { get; set; }

		/// <summary>
		/// Second Item.
		/// </summary>
		public T2 Item2 { get; set; }

		/// <summary>
		/// Constructor
		/// </summary>
		public Tuple(T1 item1, T2 item2)
		{
			Item1 = item1;
			Item2 = item2;
		}

		/// <summary>
		/// Compares both items by reference.
		/// </summary>
		public override bool Equals(object obj)
		{
			Tuple<T1, T2> work = obj as Tuple<T1, T2>;
			if (work == null)
			{
				return false;
			}
			// Both type parameters are constrained to class, so == compares references, and two
			// different arrays with identical contents are not equal.
			return (Item1 == work.Item1) && (Item2 == work.Item2);
		}

		/// <summary>
		/// Combines the hash codes of both items.
		/// </summary>
		public override int GetHashCode()
		{
			// Null items contribute 0, and XOR gives the same hash whichever item holds which
			// value.
			return (Item1 == null ? 0 : Item1.GetHashCode()) ^ (Item2 == null ? 0 : Item2.GetHashCode());
		}
	}

	public class XmlSerializerHelper
	{
		/// <summary>
		/// A cache of XmlSerializers
		/// </summary>
		private static readonly Dictionary<System.Type, XmlSerializer> Serializers = new Dictionary<System.Type, XmlSerializer>();

		/// <summary>
		/// A cache of XmlSerializers
		/// </summary>
		private static readonly Dictionary<Tuple<System.Type, System.Type[]>, XmlSerializer> SerializersComposed = new Dictionary<Tuple<System.Type, System.Type[]>, XmlSerializer>();

		/// <summary>
		/// A cache of XmlSerializers
		/// </summary>
		public static XmlSerializer GetSerializer(System.Type type)
		{
			if (!Serializers.ContainsKey(type))
			{
				XmlSerializer serializer = new XmlSerializer(type);
				Serializers.Add(type, serializer);
			}
			return Serializers[type];
		}

		/// <summary>
		/// A cache of XmlSerializers
		/// </summary>
		public static XmlSerializer GetSerializer(System.Type type, System.Type[] extraTypes)
    {
      Tuple<System.Type, System.Type[]> composed = new Tuple<System.Type, System.Type[]>(type, extraTypes);

			// Tuple equality cannot match a new array holding the same types, so FindComposed
			// compares each cached key's type by reference and its array by contents.
			XmlSerializer cachedSerializer = FindComposed(type, extraTypes);
			if (cachedSerializer == null)
			{
				XmlSerializer serializer = new XmlSerializer(type, extraTypes);
				SerializersComposed.Add(composed, serializer);
				return serializer;
			}
			return cachedSerializer;
		}

		private static XmlSerializer FindComposed(System.Type type, System.Type[] extraTypes)
		{
			foreach (KeyValuePair<Tuple<System.Type, System.Type[]>, XmlSerializer> entry in SerializersComposed)
			{
				System.Type[] cached = entry.Key.Item2;
				// Arrays match when they are the same reference (including both null) or both
				// non-null with equal elements in order. One null and one empty array do not
				// match.
				if (entry.Key.Item1 == type && (cached == extraTypes || cached != null && extraTypes != null && cached.SequenceEqual(extraTypes)))
					return entry.Value;
			}
			return null;
		}
	}
}

/*
 * Reads one list entry's Code, Label and SortOrder from attributes; ToString returns the Code.
 */
using System;
using System.Xml;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
     public class TypeListEntry
     {
          public string Code { get; set; }
          public string Label { get; set; }
          public int SortOrder { get; set; }

          public TypeListEntry(XmlElement xEntry)
          {
               if (xEntry == null) throw new ArgumentNullException("xEntry");
               Code = xEntry.GetAttribute("Code");
               Label = xEntry.GetAttribute("Label");
               // SortOrder is required: an absent attribute gives an empty string and Parse throws
               // FormatException.
               SortOrder = Int32.Parse(xEntry.GetAttribute("SortOrder"));
          }

          public override string ToString()
          {
               return Code;
          }
     }
}

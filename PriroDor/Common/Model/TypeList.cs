/*
 * Loads a numbered, named list from an XML element, turning each Item child into a TypeListEntry;
 * ToString returns the list name.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
     public class TypeList
     {
          private IList<TypeListEntry> entries;
          public int TypeListID { get; set; }
          public string Name { get; set; }
          /// <summary>
          /// Creates the list on first access, so Entries is never null.
          /// </summary>
          public IList<TypeListEntry> Entries
          {
               get
               {
                    if (entries == null)
                    {
                         entries = new List<TypeListEntry>();
                    }
                    return entries;
               }
          }

          public TypeList(XmlElement xTypeList)
          {
               if (xTypeList == null) throw new ArgumentNullException("xTypeList");
               // A missing attribute reads as an empty string, so Int32.Parse throws if TypeListID
               // is absent or not a number.
               TypeListID = Int32.Parse(xTypeList.GetAttribute("TypeListID"));
               Name = xTypeList.GetAttribute("Name");
               entries = new List<TypeListEntry>();

               // Only direct Item children are read, and they are kept in document order.
               var xEntries = xTypeList.SelectNodes("Item");
               if (xEntries != null)
               {
                    foreach (XmlElement entry in xEntries)
                    {
                         entries.Add(new TypeListEntry(entry));
                    }
               }
          }

          public override string ToString()
          {
               return Name;
          }
     }
}

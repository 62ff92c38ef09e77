/*
 * Reads a switchboard state's name, screen title and comma-separated item IDs from an XML
 * element's attributes.
 */
using System;
using System.Xml;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
     public class SwitchboardState
     {
          public SwitchboardState(XmlElement xSwitchBoardState)
          {
               if (xSwitchBoardState == null) throw new ArgumentNullException("xSwitchBoardState");

               Name = xSwitchBoardState.GetAttribute("name");
               ScreenTitle = xSwitchBoardState.GetAttribute("screen_title");
               var items = xSwitchBoardState.GetAttribute("items");
               // A missing or empty attribute gives an empty array. Values are not trimmed, so "a,
               // b" yields "a" and " b".
               ScreenIDs = !String.IsNullOrEmpty(items) ? items.Split(',') : new string[0];
          }

          public string Name { get; set; }
          public string ScreenTitle { get; set; }
          public string[] ScreenIDs { get; set; }
     }

}

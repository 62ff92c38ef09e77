/*
 * Action model filled from an XML document. The constructor scans the Actions elements under the
 * Scofflaw_Actions root and copies the attributes of the element whose ActionID matches the
 * requested id.
 */
using System;
using System.Xml;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
  public class Action
  {
    public Guid? ActionID
    {
      get;
      set;
    }

    public string Name
    {
      get;
      set;
    }

    public string Description
    {
      get;
      set;
    }

    public int RowStatus
    {
      get;
      set;
    }

    public string OrgUnitID {
      get;
      set;
    }

    public Action(XmlDocument xDoc, Guid actionId)
    {
      if (xDoc == null) {
        throw new ArgumentNullException("xDoc");
      }

      // If the root element is missing, src is null and the SelectNodes call throws.
      XmlElement src = xDoc["Scofflaw_Actions"];

      XmlNodeList nodeList = src.SelectNodes("Actions");

      foreach (XmlElement xPackage in nodeList) {
        string actionIDStr = xPackage.GetAttribute("ActionID");

        // Elements with no ActionID are skipped. An ActionID that is not a well-formed GUID makes
        // the Guid constructor throw FormatException.
        if (string.IsNullOrEmpty(actionIDStr) || 
           (new Guid(actionIDStr) != actionId)) {
          continue;
        }

        // If several elements match, the last one wins. If none match, ActionID stays null and the
        // other properties keep their defaults.
        ActionID = new Guid(actionIDStr);
        Name = xPackage.GetAttribute("Name");
        Description = xPackage.GetAttribute("Description");
        // A missing or empty RowStatus becomes 0; a non-numeric value makes int.Parse throw.
        RowStatus = !string.IsNullOrEmpty(xPackage.GetAttribute("RowStatus")) ? int.Parse(xPackage.GetAttribute("RowStatus")) : 0;
        OrgUnitID = xPackage.GetAttribute("OrgUnitID");
      }
    }
  }
}

/*
 * Area model built from an AreaPackage XML element. ToString returns Name, so anything that
 * formats an Area shows its name.
 */
using System;
using System.Xml;
using Cybelor.EvraRen.Utility;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
  public class Area
  {
    public Guid AreaID;
    public Guid LocationID;
    public string Name;

    //This constructor is used when creating a single Area.
    public Area(XmlElement xPackage) {
      if (xPackage == null) {
        throw new ArgumentNullException("xPackage");
      }
      // Any other element name throws, so callers must pass the package element itself and not its
      // Area child.
      if (xPackage.Name != "AreaPackage") {
        throw new InvalidOperationException("<AreaPackage> element is incorrect or missing");
      }

      XmlElement xArea = xPackage["Area"];
      Name = XmlHelper.SafeGet(xArea, "Name");
      // An AreaID or LocationID that is not a well-formed GUID makes the constructor throw.
      AreaID = new Guid(XmlHelper.SafeGet(xArea, "AreaID"));
      LocationID = new Guid(XmlHelper.SafeGet(xArea, "LocationID"));
    }

    public override string ToString() {
      return Name;
    }
  }
}

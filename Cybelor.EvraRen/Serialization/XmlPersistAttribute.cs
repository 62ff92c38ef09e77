using System;
using System.Reflection;
using System.Xml;

namespace Cybelor.EvraRen.Serialization
{
  /// <summary>
  /// Inherited lets a derived class pick up its base class's attribute. AllowMultiple false means a
  /// member carries at most one.
  /// </summary>
  [AttributeUsageAttribute(AttributeTargets.Class | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
  public sealed class XmlPersistAttribute : Attribute
  {
    #region Member Variables
    /// <summary>
    /// Save over given name if not empty.
    /// </summary>
    string _nodeName;

    /// <summary>
    /// Set automatically when using the GetFrom methods.
    /// </summary>
    MemberInfo _memberInfo;

    /// <summary>
    /// Default access.
    /// </summary>
    XmlPersistAccess _access = XmlPersistAccess.ReadWrite;

    /// <summary>
    /// Default node type.
    /// </summary>
    XmlNodeType _nodeType = XmlNodeType.Element;
    #endregion // Member Variables

    #region Public Methods
    /// <summary>
    /// Default constructor.
    /// </summary>
    public XmlPersistAttribute()
    {
    }
    #endregion // Public Methods

    #region Public Properties
    /// <summary>
    /// Gets or sets the node name, defaulting to the member name.
    /// </summary>
    public string NodeName
    {
      get
      {
        // An empty explicit name counts as unset, so the member name is used instead.
        if (!string.IsNullOrEmpty(_nodeName))
        {
          return _nodeName;
        }
        else if (_memberInfo != null)
        {
          return _memberInfo.Name;
        }
        // Null only when no name was given and MemberInfo was never set.
        return null;
      }
      set
      {
        _nodeName = value;
      }
    }

    /// <summary>
    /// Gets or sets the highest access allowed.
    /// </summary>
    public XmlPersistAccess Access
    {
      get
      {
        return _access;
      }
      set
      {
        _access = value;
      }
    }

    /// <summary>
    /// Gets or sets the member node type.
    /// </summary>
    public XmlNodeType NodeType
    {
      get
      {
        return _nodeType;
      }
      set
      {
        _nodeType = value;
      }
    }

    /// <summary>
    /// Gets or sets the member info.
    /// </summary>
    public MemberInfo MemberInfo
    {
      get
      {
        return _memberInfo;
      }
      set
      {
        _memberInfo = value;
      }
    }

    /// <summary>
    /// Gets the query selecting the member node.
    /// </summary>
    public string NodeQuery
    {
      get
      {
        // With NodeName "id", an attribute gives "@id" and an element gives "id", matching XPath
        // attribute and child selection.
        if (_nodeType == XmlNodeType.Attribute)
        {
          return "@" + NodeName;
        }
        return NodeName;
      }
    }
    #endregion // Public Properties

    #region Public Methods
    /// <summary>
    /// Gets the XmlPersist information from the type.
    /// </summary>
    public static XmlPersistAttribute GetFromType(Type type)
    {
      XmlPersistAttribute xPersist = (XmlPersistAttribute)Attribute.GetCustomAttribute(type, typeof(XmlPersistAttribute));
      if (xPersist != null)
      {
        // Binding the type here lets NodeName fall back to the type name.
        xPersist.MemberInfo = type;
      }
      return xPersist;
    }

    /// <summary>
    /// Gets the XmlPersist information from the member info.
    /// </summary>
    public static XmlPersistAttribute GetFromMember(MemberInfo mi)
    {
      XmlPersistAttribute xPersist = (XmlPersistAttribute)Attribute.GetCustomAttribute(mi, typeof(XmlPersistAttribute));
      if (xPersist != null)
      {
        // Binding the member here lets NodeName fall back to the member name.
        xPersist.MemberInfo = mi;
      }
      return xPersist;
    }

    /// <summary>
    /// Gets the XmlPersistAttribute when one is already not declared.
    /// </summary>
    public static XmlPersistAttribute CreateDefault(Type type)
    {
      return new XmlPersistAttribute()
      {
       MemberInfo = type, 
      };
    }

    /// <summary>
    /// Gets the XmlPersistAttribute when one is already not declared.
    /// </summary>
    public static XmlPersistAttribute CreateDefault(MemberInfo mi)
    {
      // The first recognised System.Xml.Serialization attribute ends the search. Unrecognised
      // attributes are passed over.
      foreach (Attribute attr in Attribute.GetCustomAttributes(mi))
      {
        if (attr is System.Xml.Serialization.XmlIgnoreAttribute)
        {
          // XmlIgnore maps to no access, so the member is neither read nor written.
          return
            new XmlPersistAttribute()
            {
             MemberInfo = mi, 
             Access = XmlPersistAccess.None,
            };
        }
        else if (attr is System.Xml.Serialization.XmlAttributeAttribute)
        {
          // An XmlAttribute without a name leaves AttributeName empty, so NodeName falls back to
          // the member name.
          return
            new XmlPersistAttribute()
            {
              MemberInfo = mi, 
              NodeType = XmlNodeType.Attribute, 
              NodeName = ((System.Xml.Serialization.XmlAttributeAttribute)attr).AttributeName,
            };
        }
        else if (attr is System.Xml.Serialization.XmlElementAttribute)
        {
          return new XmlPersistAttribute()
            {
              MemberInfo = mi, 
              NodeType = XmlNodeType.Element, 
              NodeName = ((System.Xml.Serialization.XmlElementAttribute)attr).ElementName
            };
        }
      }
      // Without a recognised attribute, the member is a read-write element named after itself.
      return new XmlPersistAttribute()
      {
        MemberInfo = mi
      };
    }
    #endregion // Public Methods
  }
}

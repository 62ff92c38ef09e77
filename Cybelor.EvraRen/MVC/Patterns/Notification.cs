using System.Collections;
using System.Reflection;
using Cybelor.EvraRen.MVC.Interfaces;

namespace Cybelor.EvraRen.MVC.Patterns
{
  public class Notification : INotification
  {
    public Notification(string name)
      : this(name, null)
    {
    }

    public Notification(string name, object body)
    {
      Name = name;
      Body = body;
    }

    public string Name { get; private set; }

    public object Body { get; set; }

    /// <summary>
    /// A named value of the body, null when the body has none: the entry of a dictionary body, otherwise the
    /// public property or field of that name (e.g. of an anonymous object or a KeyValuePair).
    /// </summary>
    public object this[string key]
    {
      get
      {
        var body = Body;
        if (body == null || key == null)
        {
          return null;
        }

        var dictionary = body as IDictionary;
        if (dictionary != null)
        {
          return dictionary.Contains(key) ? dictionary[key] : null;
        }

        var type = body.GetType();
        var property = type.GetProperty(key, BindingFlags.Public | BindingFlags.Instance);
        if (property != null && property.GetIndexParameters().Length == 0)
        {
          return property.GetValue(body, null);
        }

        var field = type.GetField(key, BindingFlags.Public | BindingFlags.Instance);
        return field != null ? field.GetValue(body) : null;
      }
    }
  }
}

using Cybelor.EvraRen.MVC.Interfaces;

namespace Cybelor.EvraRen.MVC.Patterns
{
  /// <summary>
  /// A model object, registered under the full name of its type.
  /// </summary>
  public class Proxy : Notifier, IProxy
  {
    public const string NAME = "Proxy";

    public Proxy()
    {
      ProxyName = GetType().FullName;
    }

    public string ProxyName { get; private set; }

    /// <summary>
    /// Called by the model once the proxy is registered.
    /// </summary>
    public virtual void OnRegister()
    {
    }

    /// <summary>
    /// Called by the model once the proxy is removed.
    /// </summary>
    public virtual void OnRemove()
    {
    }
  }
}

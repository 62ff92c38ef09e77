namespace Cybelor.EvraRen.MVC.Interfaces
{
  public interface IProxy
  {
    /// <summary>
    /// The name the proxy is registered under.
    /// </summary>
    string ProxyName { get; }

    void OnRegister();

    void OnRemove();
  }
}

using Cybelor.EvraRen.MVC.Interfaces;

namespace Cybelor.EvraRen.MVC.Patterns
{
  /// <summary>
  /// The common base of proxies, mediators and commands: the facade and the SendNotification overloads.
  /// </summary>
  public abstract class Notifier : INotifier
  {
    /// <summary>
    /// The current facade (Facade.Instance).
    /// </summary>
    protected IFacade Facade
    {
      get { return MVC.Patterns.Facade.Instance; }
    }

    public void SendNotification(INotification notification)
    {
      Facade.SendNotification(notification);
    }

    public void SendNotification(string notificationName)
    {
      Facade.SendNotification(notificationName);
    }

    public void SendNotification(string notificationName, object body)
    {
      Facade.SendNotification(notificationName, body);
    }
  }
}

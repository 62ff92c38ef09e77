namespace Cybelor.EvraRen.MVC.Interfaces
{
  public interface INotifier
  {
    void SendNotification(INotification notification);

    void SendNotification(string notificationName);

    void SendNotification(string notificationName, object body);
  }
}

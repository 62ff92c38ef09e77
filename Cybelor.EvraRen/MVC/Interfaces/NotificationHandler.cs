namespace Cybelor.EvraRen.MVC.Interfaces
{
  /// <summary>
  /// A mediator's handler for one notification name.
  /// </summary>
  public delegate void NotificationHandler(INotification notification);
}

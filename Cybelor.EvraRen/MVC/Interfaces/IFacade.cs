using System;

namespace Cybelor.EvraRen.MVC.Interfaces
{
  /// <summary>
  /// The single point of access to the model (proxies), the controller (commands) and the view (mediators).
  /// </summary>
  public interface IFacade : INotifier
  {
    /// <summary>
    /// Adds a command type to those run for a notification name; each runs, in registration order, as a new instance.
    /// </summary>
    void RegisterCommand(string notificationName, Type commandType);

    void RegisterProxy(IProxy proxy);

    IProxy RetrieveProxy(string proxyName);

    /// <summary>
    /// The registered proxy of type T: one of exactly that type if any, otherwise the first one assignable to T.
    /// </summary>
    T RetrieveProxy<T>() where T : class;

    IProxy RemoveProxy(string proxyName);

    T RemoveProxy<T>() where T : class;

    void RegisterMediator(IMediator mediator);

    IMediator RetrieveMediator(string mediatorName);

    T RetrieveMediator<T>() where T : class;

    T RetrieveMediator<T>(string mediatorName) where T : class;

    bool HasMediator(string mediatorName);

    IMediator RemoveMediator(string mediatorName);

    /// <summary>
    /// Notifies the observers of the notification on a background thread.
    /// </summary>
    void NotifyObserversAsync(INotification notification);
  }
}

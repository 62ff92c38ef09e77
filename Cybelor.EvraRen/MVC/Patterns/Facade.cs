using System;
using System.Threading;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Core;
using Cybelor.EvraRen.MVC.Interfaces;

namespace Cybelor.EvraRen.MVC.Patterns
{
  /// <summary>
  /// The application's facade over the Model, Controller and View singletons. A subclass overrides
  /// InitializeModel/Controller/View, calling the base first, to register its proxies, commands and mediators.
  /// </summary>
  public class Facade : IFacade
  {
    protected static volatile IFacade m_instance;

    private Model _model;
    private Controller _controller;
    private View _view;

    /// <summary>
    /// Makes this the current facade, then initialises the model, the controller and the view, in that order.
    /// </summary>
    protected Facade()
    {
      m_instance = this;

      InitializeModel();
      InitializeController();
      InitializeView();
    }

    public static IFacade Instance
    {
      get { return m_instance; }
    }

    protected virtual void InitializeModel()
    {
      _model = Model.Instance;
    }

    protected virtual void InitializeController()
    {
      _controller = Controller.Instance;
    }

    protected virtual void InitializeView()
    {
      _view = View.Instance;
    }

    public void RegisterCommand(string notificationName, Type commandType)
    {
      _controller.RegisterCommand(notificationName, commandType);
    }

    public void RegisterProxy(IProxy proxy)
    {
      _model.RegisterProxy(proxy);
    }

    public IProxy RetrieveProxy(string proxyName)
    {
      return _model.RetrieveProxy(proxyName);
    }

    public T RetrieveProxy<T>() where T : class
    {
      return _model.RetrieveProxy<T>();
    }

    public IProxy RemoveProxy(string proxyName)
    {
      return _model.RemoveProxy(proxyName);
    }

    public T RemoveProxy<T>() where T : class
    {
      return _model.RemoveProxy<T>();
    }

    public void RegisterMediator(IMediator mediator)
    {
      _view.RegisterMediator(mediator);
    }

    public IMediator RetrieveMediator(string mediatorName)
    {
      return _view.RetrieveMediator(mediatorName);
    }

    public T RetrieveMediator<T>() where T : class
    {
      return _view.RetrieveMediator<T>();
    }

    public T RetrieveMediator<T>(string mediatorName) where T : class
    {
      return _view.RetrieveMediator(mediatorName) as T;
    }

    public bool HasMediator(string mediatorName)
    {
      return _view.HasMediator(mediatorName);
    }

    public IMediator RemoveMediator(string mediatorName)
    {
      return _view.RemoveMediator(mediatorName);
    }

    public void SendNotification(INotification notification)
    {
      NotifyObservers(notification);
    }

    public void SendNotification(string notificationName)
    {
      NotifyObservers(new Notification(notificationName));
    }

    public void SendNotification(string notificationName, object body)
    {
      NotifyObservers(new Notification(notificationName, body));
    }

    /// <summary>
    /// Runs the commands and mediator handlers of the notification's name on the calling thread.
    /// </summary>
    public void NotifyObservers(INotification notification)
    {
      _view.NotifyObservers(notification);
    }

    /// <summary>
    /// Runs the notification on a background thread. An exception there is written to the DebugLog.
    /// </summary>
    public void NotifyObserversAsync(INotification notification)
    {
      ThreadPool.QueueUserWorkItem(state =>
      {
        try
        {
          NotifyObservers(notification);
        }
        catch (Exception ex)
        {
          DebugLog.WriteException(ex);
        }
      });
    }
  }
}

using System.Collections.Generic;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.EvraRen.MVC.Core
{
  /// <summary>
  /// The registry of mediators and of the observers of each notification name.
  /// </summary>
  public class View
  {
    private static readonly object _staticLock = new object();
    private static volatile View _instance;

    private readonly object _lock = new object();
    private readonly List<IMediator> _mediators = new List<IMediator>();
    private readonly Dictionary<string, List<Observer>> _observers = new Dictionary<string, List<Observer>>();

    private View()
    {
    }

    internal static View Instance
    {
      get
      {
        if (_instance == null)
        {
          lock (_staticLock)
          {
            if (_instance == null)
            {
              _instance = new View();
            }
          }
        }

        return _instance;
      }
    }

    /// <summary>
    /// Drops the view; the next facade starts with no mediators and no observers.
    /// </summary>
    public static void Reset()
    {
      lock (_staticLock)
      {
        _instance = null;
      }
    }

    internal void RegisterObserver(string notificationName, NotificationHandler handler, object context)
    {
      lock (_lock)
      {
        List<Observer> observers;
        if (!_observers.TryGetValue(notificationName, out observers))
        {
          observers = new List<Observer>();
          _observers.Add(notificationName, observers);
        }

        observers.Add(new Observer(handler, context));
      }
    }

    /// <summary>
    /// Calls each observer of the notification's name, in the order they were registered.
    /// </summary>
    internal void NotifyObservers(INotification notification)
    {
      Observer[] observers;

      lock (_lock)
      {
        List<Observer> list;
        if (!_observers.TryGetValue(notification.Name, out list))
        {
          return;
        }

        observers = list.ToArray();
      }

      foreach (var observer in observers)
      {
        observer.Handler(notification);
      }
    }

    internal void RegisterMediator(IMediator mediator)
    {
      lock (_lock)
      {
        if (IndexOf(mediator.MediatorName) >= 0)
        {
          return;
        }

        _mediators.Add(mediator);
      }

      var withHandlers = mediator as Mediator;
      if (withHandlers != null)
      {
        foreach (var pair in withHandlers.CollectHandlers())
        {
          RegisterObserver(pair.Key, pair.Value, mediator);
        }
      }

      mediator.OnRegister();
    }

    internal IMediator RetrieveMediator(string mediatorName)
    {
      lock (_lock)
      {
        var index = IndexOf(mediatorName);
        return index < 0 ? null : _mediators[index];
      }
    }

    // A mediator of exactly type T first, then the first one assignable to T.
    internal T RetrieveMediator<T>() where T : class
    {
      lock (_lock)
      {
        var index = _mediators.FindIndex(m => m.GetType() == typeof(T));
        if (index < 0)
        {
          index = _mediators.FindIndex(m => m is T);
        }

        return index < 0 ? null : (T)_mediators[index];
      }
    }

    internal bool HasMediator(string mediatorName)
    {
      lock (_lock)
      {
        return IndexOf(mediatorName) >= 0;
      }
    }

    internal IMediator RemoveMediator(string mediatorName)
    {
      IMediator mediator;

      lock (_lock)
      {
        var index = IndexOf(mediatorName);
        if (index < 0)
        {
          return null;
        }

        mediator = _mediators[index];
        _mediators.RemoveAt(index);

        foreach (var observers in _observers.Values)
        {
          observers.RemoveAll(o => ReferenceEquals(o.Context, mediator));
        }
      }

      mediator.OnRemove();
      return mediator;
    }

    private int IndexOf(string mediatorName)
    {
      return _mediators.FindIndex(m => m.MediatorName == mediatorName);
    }

    private struct Observer
    {
      public readonly NotificationHandler Handler;
      public readonly object Context;

      public Observer(NotificationHandler handler, object context)
      {
        Handler = handler;
        Context = context;
      }
    }
  }
}

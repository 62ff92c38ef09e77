using System;
using System.Collections.Generic;
using System.Linq;
using Cybelor.EvraRen.MVC.Interfaces;

namespace Cybelor.EvraRen.MVC.Patterns
{
  /// <summary>
  /// Mediates between a view and the rest of the application. The handlers it adds to Handlers in
  /// RegisterForNotifications observe their notifications from RegisterMediator until RemoveMediator.
  /// </summary>
  public class Mediator : Notifier, IMediator
  {
    public const string MEDIATOR_NAME = "Mediator";

    private readonly Type _viewType;

    /// <param name="mediatorName">The name to register under; null for the full name of the mediator's type.</param>
    public Mediator(string mediatorName)
      : this(mediatorName, null)
    {
    }

    public Mediator(object viewComponent)
      : this(null, viewComponent)
    {
    }

    /// <param name="viewType">The type of the view the mediator shows, created later.</param>
    public Mediator(Type viewType)
      : this(viewType, null)
    {
    }

    public Mediator(string mediatorName, object viewComponent)
    {
      MediatorName = mediatorName ?? GetType().FullName;
      ViewComponent = viewComponent;
      Handlers = new Dictionary<string, NotificationHandler>();
    }

    public Mediator(Type viewType, string mediatorName)
      : this(mediatorName, null)
    {
      _viewType = viewType;
    }

    public string MediatorName { get; private set; }

    public object ViewComponent { get; set; }

    /// <summary>
    /// The type of the view: the one given to the constructor, else the type of ViewComponent.
    /// </summary>
    public Type ViewType
    {
      get { return _viewType ?? (ViewComponent != null ? ViewComponent.GetType() : null); }
    }

    /// <summary>
    /// True once OnViewCreated has run.
    /// </summary>
    public bool ViewCreated { get; private set; }

    /// <summary>
    /// The notification handlers, by notification name, filled in RegisterForNotifications.
    /// </summary>
    protected Dictionary<string, NotificationHandler> Handlers { get; private set; }

    /// <summary>
    /// Adds the mediator's handlers to Handlers; called when the mediator is registered.
    /// </summary>
    protected virtual void RegisterForNotifications()
    {
    }

    /// <summary>
    /// Called by the view once it has been created for this mediator.
    /// </summary>
    public virtual void OnViewCreated()
    {
      ViewCreated = true;
    }

    /// <summary>
    /// Called once the mediator is registered and its handlers observe their notifications.
    /// </summary>
    public virtual void OnRegister()
    {
    }

    /// <summary>
    /// Called once the mediator is removed and its handlers no longer observe.
    /// </summary>
    public virtual void OnRemove()
    {
    }

    internal IList<KeyValuePair<string, NotificationHandler>> CollectHandlers()
    {
      Handlers.Clear();
      RegisterForNotifications();
      return Handlers.ToList();
    }
  }
}

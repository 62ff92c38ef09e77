using System;
using System.Collections.Generic;
using Cybelor.EvraRen.MVC.Interfaces;

namespace Cybelor.EvraRen.MVC.Core
{
  /// <summary>
  /// The command map. Every command type registered under a notification name runs for it, in registration
  /// order, each as a new instance.
  /// </summary>
  public class Controller
  {
    private static readonly object _staticLock = new object();
    private static volatile Controller _instance;

    private readonly object _lock = new object();
    private readonly View _view;
    private readonly Dictionary<string, List<Type>> _commands = new Dictionary<string, List<Type>>();

    private Controller(View view)
    {
      _view = view;
    }

    internal static Controller Instance
    {
      get
      {
        if (_instance == null)
        {
          lock (_staticLock)
          {
            if (_instance == null)
            {
              _instance = new Controller(View.Instance);
            }
          }
        }

        return _instance;
      }
    }

    /// <summary>
    /// Drops the controller; the next facade starts with no commands.
    /// </summary>
    public static void Reset()
    {
      lock (_staticLock)
      {
        _instance = null;
      }
    }

    /// <summary>
    /// Adds commandType to the commands of notificationName. A type already there is not added twice.
    /// </summary>
    internal void RegisterCommand(string notificationName, Type commandType)
    {
      if (!typeof(ICommand).IsAssignableFrom(commandType))
      {
        throw new ArgumentException(commandType + " is not a command.", "commandType");
      }

      bool firstForName = false;

      lock (_lock)
      {
        List<Type> commandTypes;
        if (!_commands.TryGetValue(notificationName, out commandTypes))
        {
          commandTypes = new List<Type>();
          _commands.Add(notificationName, commandTypes);
          firstForName = true;
        }

        if (!commandTypes.Contains(commandType))
        {
          commandTypes.Add(commandType);
        }
      }

      if (firstForName)
      {
        _view.RegisterObserver(notificationName, ExecuteCommands, this);
      }
    }

    private void ExecuteCommands(INotification notification)
    {
      Type[] commandTypes;

      lock (_lock)
      {
        List<Type> list;
        if (!_commands.TryGetValue(notification.Name, out list))
        {
          return;
        }

        commandTypes = list.ToArray();
      }

      foreach (var commandType in commandTypes)
      {
        var command = (ICommand)Activator.CreateInstance(commandType, true);
        command.Execute(notification);
      }
    }
  }
}

using System;
using System.Collections.Generic;
using Cybelor.EvraRen.MVC.Interfaces;

namespace Cybelor.EvraRen.MVC.Patterns
{
  /// <summary>
  /// A command that runs its sub-commands, each as a new instance, in the order they were added.
  /// </summary>
  public class MacroCommand : Notifier, ICommand
  {
    private readonly List<Type> _subCommands = new List<Type>();

    public MacroCommand()
    {
      InitializeMacroCommand();
    }

    /// <summary>
    /// Adds the sub-commands (AddSubCommand); called by the constructor.
    /// </summary>
    protected virtual void InitializeMacroCommand()
    {
    }

    protected void AddSubCommand(Type commandType)
    {
      _subCommands.Add(commandType);
    }

    public void Execute(INotification notification)
    {
      foreach (var commandType in _subCommands)
      {
        var command = (ICommand)Activator.CreateInstance(commandType, true);
        command.Execute(notification);
      }
    }
  }
}

using Cybelor.EvraRen.MVC.Interfaces;

namespace Cybelor.EvraRen.MVC.Patterns
{
  /// <summary>
  /// A command the controller creates and runs for each notification it is registered under.
  /// </summary>
  public class SimpleCommand : Notifier, ICommand
  {
    public virtual void Execute(INotification notification)
    {
    }
  }
}

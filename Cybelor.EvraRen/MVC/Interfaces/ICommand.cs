namespace Cybelor.EvraRen.MVC.Interfaces
{
  /// <summary>
  /// What the controller runs for a notification: SimpleCommand and MacroCommand.
  /// </summary>
  internal interface ICommand
  {
    void Execute(INotification notification);
  }
}

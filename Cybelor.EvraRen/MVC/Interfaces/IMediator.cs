namespace Cybelor.EvraRen.MVC.Interfaces
{
  public interface IMediator
  {
    /// <summary>
    /// The name the mediator is registered under.
    /// </summary>
    string MediatorName { get; }

    object ViewComponent { get; }

    void OnRegister();

    void OnRemove();
  }
}

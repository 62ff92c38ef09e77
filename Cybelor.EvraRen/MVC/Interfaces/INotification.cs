namespace Cybelor.EvraRen.MVC.Interfaces
{
  /// <summary>
  /// A named message carrying an optional body.
  /// </summary>
  public interface INotification
  {
    string Name { get; }

    object Body { get; }

    /// <summary>
    /// A named value of the body: a property or field of the body object, or an entry of a dictionary body.
    /// </summary>
    object this[string key] { get; }
  }
}

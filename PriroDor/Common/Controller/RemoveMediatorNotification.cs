/*
 * Notification whose Body holds the name of the mediator to remove; RemoveMediatorCommand reads it
 * through MediatorName.
 */
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.MVC.Interfaces;

namespace Cybelor.PriroDor.Mobile.Common.Controller {
  public class RemoveMediatorNotification : Notification {
    public const string NAME = "Application/Remove_Mediator";

    public RemoveMediatorNotification(string mediatorName) : base(NAME, mediatorName) { }
    /// <summary>
    /// The name is read once, at construction. A null mediator throws NullReferenceException here.
    /// </summary>
    public RemoveMediatorNotification(IMediator mediator) : base(NAME, mediator.MediatorName) { }
    public string MediatorName {
      get { return (string)Body; }
      set { Body = value; }
    }
  }
}

using System;
using Cybelor.EvraRen.MVC.Interfaces;

namespace Cybelor.EvraRen.MVC.Patterns
{
  /// <summary>
  /// A module loaded into the application: it registers its proxies, commands and mediators with the facade.
  /// </summary>
  public abstract class ApplicationModule : IDisposable
  {
    protected ApplicationModule(IFacade facade)
    {
      Facade = facade;
    }

    protected IFacade Facade { get; private set; }

    public virtual void InitializeModel()
    {
    }

    public virtual void InitializeController()
    {
    }

    public virtual void InitializeView()
    {
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }
  }
}

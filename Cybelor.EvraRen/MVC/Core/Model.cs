using System.Collections.Generic;
using Cybelor.EvraRen.MVC.Interfaces;

namespace Cybelor.EvraRen.MVC.Core
{
  /// <summary>
  /// The registry of proxies, in the order they were registered.
  /// </summary>
  public class Model
  {
    private static readonly object _staticLock = new object();
    private static volatile Model _instance;

    private readonly object _lock = new object();
    private readonly List<IProxy> _proxies = new List<IProxy>();

    private Model()
    {
    }

    internal static Model Instance
    {
      get
      {
        if (_instance == null)
        {
          lock (_staticLock)
          {
            if (_instance == null)
            {
              _instance = new Model();
            }
          }
        }

        return _instance;
      }
    }

    /// <summary>
    /// Drops the model; the next facade starts with no proxies.
    /// </summary>
    public static void Reset()
    {
      lock (_staticLock)
      {
        _instance = null;
      }
    }

    internal void RegisterProxy(IProxy proxy)
    {
      IProxy replaced = null;

      lock (_lock)
      {
        var index = IndexOf(proxy.ProxyName);
        if (index < 0)
        {
          _proxies.Add(proxy);
        }
        else
        {
          replaced = _proxies[index];
          if (ReferenceEquals(replaced, proxy))
          {
            return;
          }

          _proxies[index] = proxy;
        }
      }

      if (replaced != null)
      {
        replaced.OnRemove();
      }

      proxy.OnRegister();
    }

    internal IProxy RetrieveProxy(string proxyName)
    {
      lock (_lock)
      {
        var index = IndexOf(proxyName);
        return index < 0 ? null : _proxies[index];
      }
    }

    internal T RetrieveProxy<T>() where T : class
    {
      lock (_lock)
      {
        var index = IndexOf<T>();
        return index < 0 ? null : (T)_proxies[index];
      }
    }

    internal IProxy RemoveProxy(string proxyName)
    {
      IProxy proxy;

      lock (_lock)
      {
        var index = IndexOf(proxyName);
        if (index < 0)
        {
          return null;
        }

        proxy = _proxies[index];
        _proxies.RemoveAt(index);
      }

      proxy.OnRemove();
      return proxy;
    }

    internal T RemoveProxy<T>() where T : class
    {
      IProxy proxy;

      lock (_lock)
      {
        var index = IndexOf<T>();
        if (index < 0)
        {
          return null;
        }

        proxy = _proxies[index];
        _proxies.RemoveAt(index);
      }

      proxy.OnRemove();
      return (T)proxy;
    }

    private int IndexOf(string proxyName)
    {
      return _proxies.FindIndex(p => p.ProxyName == proxyName);
    }

    // A proxy of exactly type T first, then the first one assignable to T.
    private int IndexOf<T>()
    {
      var index = _proxies.FindIndex(p => p.GetType() == typeof(T));
      return index >= 0 ? index : _proxies.FindIndex(p => p is T);
    }
  }
}

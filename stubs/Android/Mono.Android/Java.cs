// Stand-in for Xamarin's Mono.Android: Java.Lang, Java.IO, Java.Util, Java.Net and Org.Apache.Http.Conn.Util.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        internal readonly object Value;

        public Object()
        {
        }

        internal Object(object value)
        {
            Value = value;
        }

        public static implicit operator Object(string value) => value == null ? null : new Object(value);

        public static explicit operator string(Object value) => value?.ToString();

        public override bool Equals(object obj)
        {
            if (Value != null && obj is Object other)
                return Value.Equals(other.Value);
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode() => Value?.GetHashCode() ?? base.GetHashCode();

        public override string ToString() => Value?.ToString() ?? GetType().FullName;

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public sealed class Boolean : Object
    {
        public static readonly Boolean True = new Boolean(true);
        public static readonly Boolean False = new Boolean(false);

        Boolean(bool value) : base(value)
        {
        }
    }

    public sealed class Integer : Object
    {
        public Integer(int value) : base(value)
        {
        }
    }

    public class Throwable : Exception
    {
        public Throwable(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public class Thread : Object
    {
        public interface IUncaughtExceptionHandler
        {
            void UncaughtException(Thread thread, Throwable ex);
        }

        public static IUncaughtExceptionHandler DefaultUncaughtExceptionHandler { get; set; }
    }

    public static class JavaSystem
    {
        public static void Exit(int status)
        {
            if (Android.Host.Device.Current != null)
                Android.Host.Device.Current.Exit(status);
            else
                System.Environment.Exit(status);
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
    }
}

namespace Java.Util
{
    public interface IEnumeration
    {
        bool HasMoreElements { get; }

        Java.Lang.Object NextElement();
    }

    internal class Enumeration : IEnumeration
    {
        readonly Queue<Java.Lang.Object> _items;

        public Enumeration(IEnumerable<Java.Lang.Object> items)
        {
            _items = new Queue<Java.Lang.Object>(items);
        }

        public bool HasMoreElements => _items.Count > 0;

        public Java.Lang.Object NextElement() => _items.Dequeue();
    }

    public sealed class UUID : Java.Lang.Object
    {
        UUID(Guid value) : base(value)
        {
        }

        public static UUID FromString(string uuid) => new UUID(Guid.Parse(uuid));
    }

    public class HashSet : Java.Lang.Object
    {
        readonly HashSet<Java.Lang.Object> _items = new HashSet<Java.Lang.Object>();

        public bool Add(Java.Lang.Object item) => _items.Add(item);

        public bool Contains(Java.Lang.Object item) => _items.Contains(item);

        public void Clear() => _items.Clear();
    }
}

namespace Java.Net
{
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using Java.Util;

    public class NetworkInterface : Java.Lang.Object
    {
        readonly System.Net.NetworkInformation.NetworkInterface _nic;

        NetworkInterface(System.Net.NetworkInformation.NetworkInterface nic)
        {
            _nic = nic;
        }

        public static IEnumeration NetworkInterfaces =>
            new Enumeration(System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Select(n => new NetworkInterface(n)));

        public IEnumeration InetAddresses =>
            new Enumeration(_nic.GetIPProperties().UnicastAddresses.Select(a => new InetAddress(a.Address)));
    }

    public class InetAddress : Java.Lang.Object
    {
        readonly System.Net.IPAddress _address;

        internal InetAddress(System.Net.IPAddress address)
        {
            _address = address;
        }

        public bool IsLoopbackAddress => System.Net.IPAddress.IsLoopback(_address);

        public string HostAddress => _address.ToString();
    }

    public class URI : Java.Lang.Object
    {
    }
}

namespace Org.Apache.Http.Conn.Util
{
    public static class InetAddressUtils
    {
        public static bool IsIPv4Address(string input) =>
            System.Net.IPAddress.TryParse(input, out var address) && address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork
            && input.Count(c => c == '.') == 3;
    }
}

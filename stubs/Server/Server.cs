// Stands in for the PriroDor back end and licence server: the HttpListener host and the router over its services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PriroDorServer
{
    public class Server
    {
        public const string DefaultPrefix = "http://127.0.0.1:8580/opdvc/";

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Action<Exchange>> _routes = new Dictionary<string, Action<Exchange>>(StringComparer.OrdinalIgnoreCase);
        private readonly object _dataLock = new object();
        private Thread _thread;

        public Server(string prefix, string dataDir)
        {
            Prefix = prefix.EndsWith("/") ? prefix : prefix + "/";
            DataDir = Path.GetFullPath(dataDir);
            Port = new Uri(Prefix).Port;
            _listener.Prefixes.Add(Prefix);

            new LoaderServices(this).Register();
            new CommonServices(this).Register();
            new ParkerServices(this).Register();
            new InventoryServices(this).Register();
            new NoticeServices(this).Register();
            new LprService(this).Register();
        }

        /// <summary>The base URI the client uses as <c>server@baseUri</c>, ending in "/".</summary>
        public string Prefix { get; private set; }
        public int Port { get; private set; }
        public string DataDir { get; private set; }

        /// <summary>Serialises the services' reads and writes of the data folder.</summary>
        public object DataLock { get { return _dataLock; } }

        /// <summary>A prefix on 127.0.0.1 with a port nobody listens on now.</summary>
        public static string FreePrefix()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return "http://127.0.0.1:" + port + "/opdvc/";
        }

        public void Route(string path, Action<Exchange> handler)
        {
            _routes[path] = handler;
        }

        public string DataPath(params string[] parts)
        {
            return Path.Combine(DataDir, Path.Combine(parts));
        }

        /// <summary>Writes an upload under the data folder and returns its path.</summary>
        public string Store(string folder, string name, byte[] data)
        {
            var dir = DataPath(folder);
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, name);
            File.WriteAllBytes(path, data ?? new byte[0]);
            return path;
        }

        public string UploadName(string extension)
        {
            return DateTime.UtcNow.ToString("yyyyMMdd-HHmmss-fffffff") + extension;
        }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true, Name = "PriroDorServer" };
            _thread.Start();
        }

        public void Stop()
        {
            try
            {
                _listener.Stop();
                _listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            string basePath = new Uri(Prefix).AbsolutePath;
            path = path.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) ? path.Substring(basePath.Length) : path.TrimStart('/');
            Exchange exchange = null;
            try
            {
                exchange = new Exchange(context, path);
                Action<Exchange> handler;
                if (!_routes.TryGetValue(path.TrimEnd('/'), out handler))
                {
                    Log(context, 404);
                    exchange.Answer(404, "text/plain", "Not Found");
                    return;
                }
                // Every *ProxyService.ashx call runs as a licensed device: no Basic credentials, no service.
                if (path.IndexOf("ProxyService.ashx", StringComparison.OrdinalIgnoreCase) >= 0 && !exchange.HasCredentials)
                {
                    Log(context, 401);
                    exchange.Unauthorized();
                    return;
                }
                handler(exchange);
                Log(context, context.Response.StatusCode);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("{0} {1}: {2}", context.Request.HttpMethod, path, ex);
                try
                {
                    if (exchange != null)
                        exchange.Answer(500, "text/plain", ex.Message);
                    else
                        context.Response.Abort();
                }
                catch (Exception)
                {
                }
            }
        }

        private static void Log(HttpListenerContext context, int status)
        {
            Console.WriteLine("{0} {1} {2}", context.Request.HttpMethod, context.Request.Url.PathAndQuery, status);
        }
    }
}

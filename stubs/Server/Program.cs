// Stands in for the PriroDor back end and licence server: the command line that starts it.
using System;
using System.IO;
using System.Threading;

namespace PriroDorServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefix = Server.DefaultPrefix;
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--prefix")
                    prefix = args[i + 1];
                else if (args[i] == "--data")
                    data = args[i + 1];
                else
                {
                    Console.Error.WriteLine("usage: mono PriroDorServer.exe [--prefix {0}] [--data <folder>]", Server.DefaultPrefix);
                    return 2;
                }
            }

            var server = new Server(prefix, data);
            server.Start();
            Console.WriteLine("PriroDorServer listening on {0}, data {1}", server.Prefix, server.DataDir);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}

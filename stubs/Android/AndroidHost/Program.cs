// Stand-in for the Android device: runs a Xamarin.Android app assembly headless, driven by commands on standard input.
using System;
using System.IO;
using System.Reflection;
using Android.Host;

namespace AndroidHost
{
    public static class Program
    {
        /// <summary>mono AndroidHost.exe APP.dll: starts the app's launcher activity, then runs one command per input line.</summary>
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono AndroidHost.exe APP.dll < commands");
                return 2;
            }
            var appPath = Path.GetFullPath(args[0]);
            var folder = Path.GetDirectoryName(appPath);
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                var candidate = Path.Combine(folder, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(candidate) ? Assembly.LoadFrom(candidate) : null;
            };
            var device = Device.Start(Assembly.LoadFrom(appPath));
            device.ExitProcess = true;
            string line;
            while (!device.HasExited && (line = Console.ReadLine()) != null)
            {
                device.Run(line);
                if (line.Trim() == "quit")
                    break;
            }
            device.Stop();
            return device.ExitCode ?? 0;
        }
    }
}

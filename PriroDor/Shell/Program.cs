/*
 * Holds process-wide values: the running assembly's file name, taken from its code base location,
 * and a string-keyed table of loaded application modules.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;


using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Shell.Controller;

namespace Cybelor.PriroDor.Mobile.Shell
{
    static class Program
    {
        public static string ApplicationName
        {
            get { return Path.GetFileName(Assembly.GetExecutingAssembly().GetName().CodeBase); }
        }
        /// <summary>
        /// Shared mutable static table; nothing here synchronizes access to it.
        /// </summary>
        public static Dictionary<string, ApplicationModule> LoadedModules = new Dictionary<string, ApplicationModule>();
    }
}

/*
 * Resolves a type from a comma-separated name. It tries the runtime's own lookup first, then
 * assemblies already loaded through this class, then loads the named assembly and caches it by
 * name. CreateInstance uses that lookup to instantiate the type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Cybelor.EvraRen.Utility
{
  public static class TypeHelper
  {
    #region Member Variables
    private static readonly Dictionary<string, Assembly> _assemblyCache = new Dictionary<string, Assembly>();
    #endregion // Member Variables

    #region Public Methods
    public static Type GetType(string qualifiedTypeName)
    {
      if (string.IsNullOrEmpty(qualifiedTypeName))
      {
        return null;
      }

      // Only the first two comma parts are used: for "Ns.Widget, WidgetLib, Culture=neutral" the
      // type name is "Ns.Widget" and the assembly is "WidgetLib".
      string[] split = qualifiedTypeName.Split(',');
      // have at least type name
      string typeName = split[0].Trim();

      // getting type
      Type output = Type.GetType(typeName, false, true);
      if (output == null) // check in loaded assemblies
      {
        // The cached assemblies are searched even when no assembly name was given, so a bare type
        // name can resolve from an earlier load.
        foreach (Assembly a in _assemblyCache.Values)
        {
          output = a.GetType(typeName, false);
          if (output != null)
          {
            return output;
          }
        }
      }

      // loading assembly
      if ((output == null) && (split.Length > 1))
      {
        string assemblyDLL = split[1].Trim(); // and have assembly name
        Assembly loadedAssembly;
        if (!_assemblyCache.ContainsKey(assemblyDLL))
        {
          Cybelor.EvraRen.Diagnostics.DebugLog.WriteLine(Diagnostics.DebugLevel.Info, "Loading Assembly: {0}", assemblyDLL);
          // Assembly.Load throws if the assembly cannot be found, and that exception is not caught
          // here.
          loadedAssembly = Assembly.Load(assemblyDLL);
          _assemblyCache.Add(assemblyDLL, loadedAssembly);
        }
        else
        {
          loadedAssembly = _assemblyCache[assemblyDLL];
        }

        output = loadedAssembly.GetType(typeName, false);
        if (output == null)
        {
          Cybelor.EvraRen.Diagnostics.DebugLog.WriteLine(Diagnostics.DebugLevel.Error, "Unable To Load Type: {0}", qualifiedTypeName);
        }
      }

      return output;
    } // GetType


    public static T CreateInstance<T>(string qualifiedTypeName) where T : class
    {
      Type objType = GetType(qualifiedTypeName);
      if (objType == null)
      {
        return null;
      }
      // Activator needs a public parameterless constructor. If the created object is not a T, the
      // as cast returns null.
      return Activator.CreateInstance(objType) as T;
    }

		public static bool TryParse(this string str, out int value)
		{
			try
			{
				value = int.Parse(str);
			}
			catch(Exception)
			{
				value = 0;
				return false;
			}
			return true;
		}
    #endregion // Public Methods
  }
}

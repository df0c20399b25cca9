using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DradeLin.Common.Util
{
    /// <summary>
    /// Creates objects of classes in assemblies loaded by file; each file is loaded once.
    /// </summary>
    public static class AssemblyLoader
    {
        private static readonly ConcurrentDictionary<string, Assembly> assemblies = new ConcurrentDictionary<string, Assembly>();

        /// <summary>
        /// Creates an object of a class in an assembly in the folder of the calling assembly.
        /// </summary>
        /// <param name="dllName">file name of the assembly</param>
        /// <param name="className">full name of a class with a public parameterless constructor</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object Load(string dllName, string className)
        {
            return Create(Path.GetDirectoryName(Assembly.GetCallingAssembly().Location), dllName, className);
        }

        /// <summary>
        /// Creates an object of a class in an assembly in the folder that an app setting names
        /// (LIBRARY_PATH).
        /// </summary>
        public static object Load(string settingKey, string dllName, string className)
        {
            return Create(AppSettingsUtil.GetValue(settingKey), dllName, className);
        }

        private static object Create(string dir, string dllName, string className)
        {
            Assembly assembly = assemblies.GetOrAdd(Path.GetFullPath(Path.Combine(dir, dllName)), Assembly.LoadFrom);
            return Activator.CreateInstance(assembly.GetType(className, true));
        }
    }
}

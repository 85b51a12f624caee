/*
 * On first use, the static constructor scans DLLs in the application base folder whose path
 * contains "Solradex". It loads each one and records every public non-abstract type that
 * implements a listed interface, grouped by interface name. CreatePluginInstance looks up the
 * group and asks it for a match by name. It returns null when the interface has no group or
 * nothing matches. AddPluginTypes is public, so more assemblies can be registered later, and each
 * call only appends entries.
 */
using Directory = System.IO.Directory;
using PelreLin.DranoVel.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace PelreLin.DranoVel.Solradex.Plugin
{
    public class SolradexPluginService
    {
        static private Dictionary<string, SolradexPluginCollection> pluginTypes;
        private static readonly string[] PluginInterfaceNames;

        static SolradexPluginService()
        {
            pluginTypes = new Dictionary<string, SolradexPluginCollection>();
            // The key for each group is the interface's simple name, which is what callers pass to
            // CreatePluginInstance.
            PluginInterfaceNames = new string[]
                {
                    typeof(ISolradexPluginView).Name
                };
            AddPluginTypes();
        }

        public static ISolradexPlugin CreatePluginInstance(string interfaceName, string pluginName)
        {
            ISolradexPlugin instance = null;
            if (pluginTypes.ContainsKey(interfaceName))
            {
                pluginTypes[interfaceName].Find(pluginName, out instance);
            }
            return instance;
        }

        private static List<string> GetAllSolradexAssemblies()
        {
            // GetFiles searches only the top folder, so DLLs in subfolders are not scanned.
            string[] files = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll");
            List<string> result = new List<string>();

            foreach (var assemblyFile in files)
            {
                // Only DLLs whose path contains "Solradex" are scanned, ignoring case. The check is on
                // the whole path, so a folder name can match too.
                if (assemblyFile.IndexOf("Solradex", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    result.Add(assemblyFile);
                }
            }
            return result;
        }

        private static void AddPluginTypes()
        {
            foreach (var file in GetAllSolradexAssemblies())
            {
                AddPluginTypes(file, PluginInterfaceNames);
            }
        }

        /// <summary>
        /// Loading the same file twice adds duplicate entries, and Find then returns the first one.
        /// </summary>
        public static void AddPluginTypes(string assemblyFileName, params string[] interfaceNames)
        {
            try
            {
                Assembly assembly = Assembly.LoadFrom(assemblyFileName);
                foreach (var type in assembly.GetTypes())
                {
                    if (type.IsPublic && !type.IsAbstract)
                    {
                        foreach (var interfaceName in interfaceNames)
                        {
                            // The second argument makes the interface name match ignore case.
                            if (type.GetInterface(interfaceName, true) != null)
                            {
                                SolradexPluginCollection pluginCollection = null;
                                if(pluginTypes.ContainsKey(interfaceName))
                                {
                                    pluginCollection = pluginTypes[interfaceName];
                                }
                                else
                                {
                                    pluginCollection = new SolradexPluginCollection();
                                    pluginTypes.Add(interfaceName, pluginCollection);
                                }
                                pluginCollection.Add(new SolradexPlugin(interfaceName, type));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a file that is not a loadable assembly or types that cannot
                // be loaded, is logged. The rest of that file is skipped, but entries already
                // added from it stay registered.
                LogService.Error(e.Message, e);
            }
        }
    }
}

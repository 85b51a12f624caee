/*
 * Scans a folder for DLL files, loads each as an assembly, collects every concrete class that
 * implements a given interface, and returns one new instance of each. The two public methods run
 * the same three passes (load assemblies, find types, instantiate) and differ only in the
 * interface they look for: IPlugin or IProjectFile. They share no state. A folder that does not
 * exist yields an empty list rather than an error.
 */
using System;
using SolsaVel.Common.Interface.ProjectFile;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SolsaVel.Common.Interface.Plugin;
//209 using SolsaVel.ProjectFile.Setting;

using static HWCONFIG.Project.UserProject;

namespace HWCONFIG.Plugin
{
    public static class DllLoader
    {
        /// <summary>
        /// Returns an empty list for a missing folder. An exception from a type's constructor, or
        /// from a type without a public parameterless constructor, propagates out of
        /// Activator.CreateInstance and stops the whole load.
        /// </summary>
        public static ICollection<IPlugin> LoadPlugins(string path)
        {
            if (!Directory.Exists(path))
                return new List<IPlugin>();

            var files = Directory.GetFiles(path, "*.dll");
            // Capacity is only a hint, since files that are not managed assemblies are dropped
            // before they are added.
            ICollection<Assembly> assemblies = new List<Assembly>(files.Length);
            foreach (var file in files)
            {
                // Loading by assembly name rather than by path, so a file whose identity matches
                // an already loaded assembly resolves to that one; a file that is not a managed
                // assembly is skipped.
                Assembly assembly;
                try
                {
                    assembly = Assembly.Load(AssemblyName.GetAssemblyName(file));
                }
                catch (BadImageFormatException)
                {
                    continue;
                }
                assemblies.Add(assembly);
            }
            var pluginType = typeof(IPlugin);
            ICollection<Type> pluginTypes = new List<Type>();
            foreach (var assembly in assemblies)
            {
                if (assembly == null) continue;

                // If any type in the assembly cannot be resolved, only the types that did
                // load are scanned.
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    // The partial array keeps null entries where types failed to load, which is
                    // why the loop below checks for null.
                    types = e.Types;
                }

                foreach (var type in types)
                {
                    // Interfaces and abstract classes cannot be instantiated, so they are skipped
                    // before the interface test.
                    if (type == null || type.IsInterface || type.IsAbstract)
                        continue;
                    else
                    {
                        // The match is made by the interface's full name rather than by type
                        // identity, so a type implementing a same-named interface from another
                        // assembly also passes this test.
                        if (type.GetInterface(pluginType.FullName) != null)
                            pluginTypes.Add(type);
                    }
                }
            }
            ICollection<IPlugin> plugins = new List<IPlugin>(pluginTypes.Count);
            foreach (var type in pluginTypes)
            {
                // Each matching type yields exactly one instance. The cast assumes the type
                // implements the IPlugin loaded in this process.
                IPlugin plugin = (IPlugin)Activator.CreateInstance(type);
                plugins.Add(plugin);
            }
            return plugins;
        }

        /// <summary>
        /// Runs the same load, scan and instantiate passes as LoadPlugins, but selects IProjectFile
        /// implementations.
        /// </summary>
        public static ICollection<IProjectFile> LoadProjectFiles(string path)
        {
            if (!Directory.Exists(path))
                return new List<IProjectFile>();

            var files = Directory.GetFiles(path, "*.dll");
            ICollection<Assembly> assemblies = new List<Assembly>(files.Length);
            foreach (var file in files)
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.Load(AssemblyName.GetAssemblyName(file));
                }
                catch (BadImageFormatException)
                {
                    continue;
                }
                assemblies.Add(assembly);
            }
            var pluginType = typeof(IProjectFile);
            ICollection<Type> pluginTypes = new List<Type>();
            foreach (var assembly in assemblies)
            {
                if (assembly == null) continue;

                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }

                foreach (var type in types)
                {
                    if (type == null || type.IsInterface || type.IsAbstract)
                        continue;
                    else
                    {
                        // Matched by full name, as in LoadPlugins.
                        if (type.GetInterface(pluginType.FullName) != null)
                            pluginTypes.Add(type);
                    }
                }
            }
            ICollection<IProjectFile> plugins = new List<IProjectFile>(pluginTypes.Count);
            foreach (var type in pluginTypes)
            {
                IProjectFile plugin = (IProjectFile)Activator.CreateInstance(type);
                plugins.Add(plugin);
            }
            return plugins;
        }
    }
}

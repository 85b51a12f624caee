/*
 * Loads into the current AppDomain each managed DLL under the application base directory and its
 * subfolders that is not already loaded, and returns only the newly loaded assemblies.
 * GetBinFolders yields just the base directory. PreLoadAssembliesFromPath reads each file's
 * assembly name without loading it, skips files that are not managed assemblies, and compares the
 * name against the loaded assemblies before calling Assembly.Load.
 */
namespace PelreLin.DranoVel.UIFramework.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    public class AssemblyHelper
    {
        private static IEnumerable<string> GetBinFolders()
        {
            // deployed path
            var deployed = new List<string>
            {
                AppDomain.CurrentDomain.BaseDirectory
            };

            return deployed;
        }

        public static IEnumerable<Assembly> PreLoadDeployedAssemblies()
        {
            List<Assembly> assemblies = new List<Assembly>();

            foreach (string f in GetBinFolders())
            {
                var assems = PreLoadAssembliesFromPath(f);

                assemblies.AddRange(assems);
            }

            return assemblies;
        }

        private static IEnumerable<Assembly> PreLoadAssembliesFromPath(string p)
        {
            var dir = new DirectoryInfo(p);

            // AllDirectories also scans every subfolder of the base directory.
            var files = dir.GetFiles("*.dll", SearchOption.AllDirectories);

            AssemblyName definition = null;

            List<Assembly> assemblies = new List<Assembly>();

            string assemblyFilePath = null;

            foreach (var file in files)
            {
                assemblyFilePath = file.FullName;

                // This throws BadImageFormatException for a DLL that is not a managed assembly,
                // which is then skipped.
                try
                {
                    definition = AssemblyName.GetAssemblyName(assemblyFilePath);
                }
                catch (BadImageFormatException)
                {
                    continue;
                }

                // The loaded set is re-queried for every file, so an assembly loaded earlier in
                // this loop, or pulled in as a dependency, is not loaded again.
                if (!AppDomain.CurrentDomain.GetAssemblies()
                    .Any(assembly => AssemblyName.ReferenceMatchesDefinition(definition, assembly.GetName())))
                {
                    // Loads by assembly name, not by file path.
                    var assem = Assembly.Load(definition);

                    assemblies.Add(assem);
                }
            }

            return assemblies;
        }
    }
}

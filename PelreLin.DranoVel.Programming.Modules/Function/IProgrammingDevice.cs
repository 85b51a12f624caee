using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Compilation.Function.Resource;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Device;

namespace PelreLin.DranoVel.Programming.Function
{
    /// <summary>
    /// A device that holds a program: it can be the project's active controller, reports a successful compile,
    /// writes its symbol (tag) configuration file, and gives its device information, its programming project
    /// function and the import of CSV nodes into its project tree. It names 131's Node and 145's
    /// ProgrammingProjectFunction, so it is built into 131.
    /// </summary>
    public interface IProgrammingDevice
    {
        string Name { get; }

        bool IsActiveControllerFucntion { get; }

        /// <summary>True once the device's program has compiled without errors.</summary>
        bool IsCompiled { get; }

        /// <summary>The controller's resource usage rows (program steps, memory ...) of the last compile.</summary>
        IEnumerable<ProgResourceItem> ProgResourceList { get; }

        /// <summary>Raised after the device's program has compiled without errors.</summary>
        event EventHandler IsCompiledSuccess;

        /// <summary>Name and ID of the device shown in the import lists.</summary>
        DeviceInfoObject DeviceInfoObject { get; }

        /// <summary>The device's programming project and its managers.</summary>
        ProgrammingProjectFunction ProgrammingProjectFunction { get; }

        /// <summary>The device type index written as "devType" in the tag device list.</summary>
        string GetTagDeviceTypeIdx();

        void GenerateSymbolConfigFile(string filePath, string projectName, string extFileName, bool saveFileNameAsID = false);

        /// <summary>Imports the chosen nodes of the CSV file at filePath into the device's project tree.</summary>
        void ImportCsvToProjectTree(string filePath, IEnumerable<Node> importList);

        /// <summary>Imports the chosen nodes of an exported (.export) document into the device's project tree (182's import).</summary>
        void ImportToProjectTree(System.Xml.Linq.XDocument doc, IEnumerable<Node> importList);

        // Members the shell (182) calls on every programming device (123, 117 and 163 have them).
        /// <summary>False while the device's program may not be compiled.</summary>
        bool CanCompile { get; }

        /// <summary>Compiles the device's whole program.</summary>
        void ProjectCompile();

        /// <summary>The controller's error code; 0 when it reports none.</summary>
        ushort ErrInfor { get; }

        /// <summary>The controller's average scan time as shown (ms), empty while unknown.</summary>
        string AvgScanTime { get; }

        /// <summary>The device's function-block library.</summary>
        PelreLin.DranoVel.Programming.Library.Function.LibraryFunction LibraryFunction { get; }
    }
}

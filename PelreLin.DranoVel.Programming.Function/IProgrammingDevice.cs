using System;

namespace PelreLin.DranoVel.Programming.Function
{
    /// <summary>
    /// A device that holds a program: it can be the project's active controller, reports a
    /// successful compile, and writes its symbol (tag) configuration file.
    /// </summary>
    public interface IProgrammingDevice
    {
        string Name { get; }

        bool IsActiveControllerFucntion { get; }

        /// <summary>Raised after the device's program has compiled without errors.</summary>
        event EventHandler IsCompiledSuccess;

        /// <summary>The device type index written as "devType" in the tag device list.</summary>
        string GetTagDeviceTypeIdx();

        void GenerateSymbolConfigFile(string filePath, string projectName, string extFileName, bool saveFileNameAsID = false);
    }
}

/*
 * Holds two replaceable delegates that callers assign: one imports a user-defined library from a
 * file path, the other exports a sequence of library items.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Library.Device
{
    public class DeviceLibraryUtility
    {
        public delegate void ImportToUserDefinedLibraryOperation(string filePath);
        public delegate void ExportFileInUserDefinedLibraryOperation(IEnumerable<PelreLin.DranoVel.Programming.Library.LibraryManager.PLCLibraryItem> exportList);

        public ImportToUserDefinedLibraryOperation ImportOperation { get; set; }
        public ExportFileInUserDefinedLibraryOperation EmportOperation { get; set; }
    }
}

using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Library.LibraryManager;

namespace PelreLin.DranoVel.IspProgramming.Function
{
    /// <summary>
    /// The device's import and export of its user-defined library, to which ProgrammingProjectBase
    /// forwards the library utility's operations.
    /// </summary>
    public interface IImportOperations
    {
        void ImportFileToUserDefinedLibrary(string filePath);

        void ExportFileInUserDefinedLibrary(IEnumerable<PLCLibraryItem> exportList);
    }
}

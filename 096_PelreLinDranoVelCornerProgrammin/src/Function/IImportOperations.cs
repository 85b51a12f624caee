/*
 * Declares import and export operations: nodes go into the project tree from an XML document or a
 * CSV file path, into the user-defined library from nodes or a file, and library items are
 * exported out of it.
 */
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Modules.General;

using System.Collections.Generic;
using System.Xml.Linq;

namespace PelreLin.DranoVel.CornerProgramming.Function
{
    /// <summary>
    /// 負責匯入與匯出的介面
    /// </summary>
    public interface IImportOperations
    {
        void ImportToProjectTree(XDocument doc, IEnumerable<Node> importList);

        void ImportCsvToProjectTree(string filePath, IEnumerable<Node> importList);

        void ImportToUserDefinedLibrary(IEnumerable<Node> importList, string fileName);

        void ImportFileToUserDefinedLibrary(string filePath);

        void ExportFileInUserDefinedLibrary(IEnumerable<Programming.Library.LibraryManager.PLCLibraryItem> exportList);
    }
}

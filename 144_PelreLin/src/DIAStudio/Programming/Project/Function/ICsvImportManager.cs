using PelreLin.DIAStudio.Programming.Project.Type;
using PelreLin.DIAStudio.Programming.Project.VariableWorkSheet;

namespace PelreLin.DIAStudio.Programming.Project.Function
{
    /// <summary>
    /// Imports variables from a CSV file into the global table or a POU table.
    /// </summary>
    public interface ICsvImportManager
    {
        void ReadCsvFileToGlobalVariableTable(string filePath, GlobalVarWorkSheet global);       
        void ReadCsvFileToPouVariableTable(string filePath, POU pou);
    }
}

/*
 * Contract for loading variables from a CSV file at a given path into either the global variable
 * worksheet or one POU's variable table.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;

namespace PelreLin.DranoVel.Programming.Project.Function
{
    public interface ICsvImportManager
    {
        void ReadCsvFileToGlobalVariableTable(string filePath, GlobalVarWorkSheet global);       
        void ReadCsvFileToPouVariableTable(string filePath, POU pou);
    }
}

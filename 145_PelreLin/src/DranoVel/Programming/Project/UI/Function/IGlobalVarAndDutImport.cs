/*
 * Declares the operations for adding imported global variable worksheets, data types and POUs to
 * the project tree.
 */
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
namespace PelreLin.DranoVel.Programming.Project.UI.Function
{
    public interface IGlobalVarAndDutImport
    {
        void AddVarWorkSheetToProjectTree(GlobalVarWorkSheet varWorkSheet);

        void AddDutToProjectTree(DataType dut);

        /// <summary>
        /// Callers that omit IsLibraryPou get false.
        /// </summary>
        void AddPouToProjectTree(XDocument doc, POU pou2, bool IsLibraryPou=false);

        void SetApplyToFollowing(bool bApply);

        void SetApplyToFollowingVariableName(bool bApply);
    }
}

using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig
{
    /// <summary>
    /// Gives out and takes back names of system variables on global variable sheets.
    /// </summary>
    public interface IVarNameAllocator
    {
        /// <summary>
        /// 用來取得 變數物件 使用. IVar
        /// </summary>
        /// <param name="varName"></param>
        /// <param name="varTypeName"></param>
        /// <param name="sheetType"></param>
        /// <returns></returns>
        Variable GetVarName(string varName, string varTypeName, VariableWorkSheet.GlobalVarSheetType sheetType);

        /// <summary>
        /// 移除系統變數名稱, 讓他可以提供其他的使用者
        /// </summary>
        /// <param name="varName"></param>
        void RemoveVarName(string varName);

        /// <summary>
        /// 檢查這個變數是否存在於變數表中
        /// </summary>
        /// <param name="varName"></param>
        /// <param name="varType"></param>
        void CheckVarNameInGlobalVariable(string varName, string varType);
    }
}

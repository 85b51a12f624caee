namespace PelreLin.DranoVel.UIFramework.Modules.Option.Interface
{
    /// <summary>
    /// 實現Option "Refactoring Rename變數前是否詢問" 功能
    /// </summary>
    public interface IVarRefactoringRenameFunc
    {
        /// <summary>
        /// 取得或設定重新命名變數時是否詢問 Refactoring。
        /// </summary>
        VarRefactoringRenameState DoNotAskRefactoringRename { get; set; }
        /// <summary>
        /// 顯示Option
        /// </summary>
        /// <param name="sender">呼叫者。</param>
        void ShowOptionView(object sender);
    }

    /// <summary>
    /// Rename要不要 Refactoring
    /// </summary>
    public enum VarRefactoringRenameState
    {
        /// <summary>
        /// 詢問
        /// </summary>
        AskEveryTime = 0,
        /// <summary>
        /// 不問 且 不更動
        /// </summary>
        DonotAskAndDonotRefactoring =1,
        /// <summary>
        /// 不問 且 就Refactoring
        /// </summary>
        DonotAskAndAutoRefactoring = 2
    }
}

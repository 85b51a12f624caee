namespace PelreLin.DranoVel.CornerProgramming.View
{
    /// <summary>
    /// Decides which variables take part when a variable is renamed.
    /// </summary>
    public enum RenameVarRange
    {
        /// <summary>
        /// 程式內所有區段中的區域變數(含文字區段)
        /// </summary>
        Local,
        /// <summary>
        /// 所有變異名稱相同者
        /// </summary>
        Global
    }
}

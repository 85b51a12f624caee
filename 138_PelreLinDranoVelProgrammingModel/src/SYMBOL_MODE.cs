namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 親列表示類型
    /// </summary>
    public enum SYMBOL_MODE
    {
        /// <summary>
        /// 符號+變數 模式
        /// </summary>
        SM_SYMBOL_ADDRESS = 1,

        /// <summary>
        /// 符號 模式
        /// </summary>
        SM_SYMBOL = 2,

        /// <summary>
        /// 變數 模式
        /// </summary>
        SM_ADDRESS = 4,
    }
}

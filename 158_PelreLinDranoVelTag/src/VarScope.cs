namespace PelreLin.DranoVel.Tag
{
    /// <summary>
    /// 變數宣告區塊
    /// </summary>
    public enum VarScope : byte
    {
        /// <summary>
        /// VAR
        /// </summary>
        VAR,

        /// <summary>
        /// VAR_INPUT
        /// </summary>
        VAR_INPUT,

        /// <summary>
        /// VAR_OUTPUT
        /// </summary>
        VAR_OUTPUT,

        /// <summary>
        /// VAR_IN_OUT
        /// </summary>
        VAR_IN_OUT,

        /// <summary>
        /// VAR_EXTERNAL
        /// </summary>
        VAR_EXTERNAL,

        /// <summary>
        /// VAR_TEMP
        /// </summary>
        VAR_TEMP,

        /// <summary>
        /// VAR_ACCESS
        /// </summary>
        VAR_ACCESS,

        /// <summary>
        /// VAR_GLOBAL
        /// </summary>
        VAR_GLOBAL,

        /// <summary>
        /// VAR_CONFIG
        /// </summary>
        VAR_CONFIG
    }
}

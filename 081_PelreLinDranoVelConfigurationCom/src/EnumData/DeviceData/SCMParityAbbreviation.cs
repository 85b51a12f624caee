namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData
{
    /// <summary>
    /// Parity在參數中的值
    /// </summary>
    public enum SCMParityAbbreviation
    {
        /// <summary>
        /// 偶檢查
        /// </summary>
        E,

        /// <summary>
        /// 無檢查
        /// </summary>
        N,

        /// <summary>
        ///  奇檢查
        /// </summary>
        O,
    }
}

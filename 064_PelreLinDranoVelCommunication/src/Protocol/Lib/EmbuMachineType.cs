namespace PelreLin.DranoVel.Communication.Protocol.Lib
{
    /// <summary>
    /// 控制器类型枚举值
    /// </summary>
    public enum EmbuMachineType : short
    {
        /// <summary>
        /// T32D=9
        /// </summary>
        VFD = 0,

        /// <summary>
        /// T3226 BCBC
        /// </summary>
        PLC,

        /// <summary>
        /// T32D=10
        /// </summary>
        TP,

        /// <summary>
        /// T32D=12
        /// </summary>
        SLAVE_CONTROL,

        /// <summary>
        /// T32D=13 将PC和TP统一为HMI
        /// </summary>
        HMI,

        /// <summary>
        /// 伺服
        /// </summary>
        SOLRADEX,
    }


}

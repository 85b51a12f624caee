using System.ComponentModel;

namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// Specifies the working mode type.
    /// </summary>
    public enum WorkingMode
    {
        /// <summary>
        /// Master is 0, so a default-initialized value reads as Master.
        /// </summary>
        [Description("Master")]
        Master = 0,
        [Description("Slave")]
        Slave = 1,
        /// <summary>
        /// Used for RTU(write optimized).
        /// </summary>
        [Description("RTU")]
        RtuSlave = 2,
        /// <summary>
        /// Unknown is 99 rather than -1 as in the other enums here.
        /// </summary>
        [Description("Unknown")]
        Unknown = 99,
        // used by the network topology (094)
        [Description("OnBoardMaster")]
        OnBoardMaster = 3,
        [Description("SendData")]
        SendData = 4
    }
}

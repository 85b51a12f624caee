namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// Rx / Tx
    /// </summary>
    public enum BehaviorType : int
    {
        /// <summary>
        /// Rx/Tx 行為預設為 None
        /// </summary>
        NONE = 0,

        OP = 1,

        INIT = 2,

        PreOp = 3,

        SafeOp = 4,

        SafeOpNoSync = 5
    }
}

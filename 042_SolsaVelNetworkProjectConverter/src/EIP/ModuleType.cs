namespace SolsaVel.Network.ProjectConverter.EIP
{
    /// <summary>
    /// Kinds of module a slot can hold, with CPU being the slot 0 module.
    /// </summary>
    [System.Serializable]
    internal enum ModuleType
    {
        /// <summary>
        /// 空模組
        /// </summary>
        UNUSED,
        /// <summary>
        /// 一般模組
        /// </summary>
        NORMAL,
        /// <summary>
        /// Slot0模組
        /// </summary>
        CPU,
        /// <summary>
        /// 電源模組
        /// </summary>
        POWER,
        /// <summary>
        /// 待定義模組
        /// </summary>
        OTHER
    }
}

namespace PelreLin.DranoVel.Network.Configuration
{
    /// <summary>
    /// Keys of a PLC device's function nodes (FunctionNode dictionary); the name is the key string.
    /// </summary>
    public enum PLCFunctionKeys
    {
        /// <summary>Hardware configuration node (HardwareConfiguration.NODE_NAME).</summary>
        HWCONFIG
    }
}

namespace SolsaVel.Common.Communication.ConnectorSource
{
    /// <summary>
    /// The kind of link a connector source describes.
    /// </summary>
    public enum ConnectorType
    {
        COMMGR,
        TCP,
        UART,
    }
}

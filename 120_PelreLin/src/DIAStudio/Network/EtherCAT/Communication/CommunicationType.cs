namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    /// <summary>
    /// Type of communication that is running or being stopped.
    /// </summary>
    public enum CommunicationType
    {
        None,
        Scan,
        ObjectDictionary
    }
}

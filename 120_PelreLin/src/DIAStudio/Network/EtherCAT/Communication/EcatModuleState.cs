namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    /// <summary>
    /// Offline is explicitly zero, so it is the default value.
    /// </summary>
    public enum EcatModuleState
    {
        Offline = 0,
        Online
    }
}

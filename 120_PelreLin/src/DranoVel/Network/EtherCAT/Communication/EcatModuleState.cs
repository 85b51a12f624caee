namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    /// <summary>
    /// Offline is explicitly zero, so it is the default value.
    /// </summary>
    public enum EcatModuleState
    {
        Offline = 0,
        Online,
        // The module states the main application's network view (098) shows a state icon for.
        Fail,
        Normal
    }
}

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    /// <summary>
    /// Turns controller addresses back into register names for the manager.
    /// </summary>
    public class AddressToRegName
    {
    }
}

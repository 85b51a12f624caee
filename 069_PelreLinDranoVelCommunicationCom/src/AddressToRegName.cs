namespace PelreLin.DranoVel.Communication.CommProcessUtility
{
    /// <summary>
    /// Turns controller addresses back into register names for the Corner manager.
    /// </summary>
    public class AddressToRegName
    {
    }
}

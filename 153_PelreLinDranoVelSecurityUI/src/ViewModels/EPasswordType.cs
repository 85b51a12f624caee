namespace PelreLin.DranoVel.Security.UI.ViewModels
{
    /// <summary>
    /// The implicit values 0 and 1 follow declaration order.
    /// </summary>
    public enum EPasswordType
    {
        Set,
        Check,
        // An entered password with its confirmation (PasswordViewModel's default).
        Password,
        // used by the PLC devices (123): the project export password
        ExportPassword
    }
}

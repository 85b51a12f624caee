namespace PelreLin.DranoVel.Product.Function
{
    /// <summary>
    /// Password page kinds, with fixed values 0 and 1.
    /// </summary>
    public enum PasswordPageType
    {
        PWD_PAGE_PROG = 0, // programing
        PWD_PAGE_NORMAL = 1, // normal operation
        // added for 117 (motion controller)
        None,
        // used by the PLC devices (123) download and upload password pages
        Enable
    }
}

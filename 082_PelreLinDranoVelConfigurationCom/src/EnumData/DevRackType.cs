namespace PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData
{
    /// <summary>
    /// Rack type
    /// </summary>
    public enum DevRackType
    {
        /// <summary>
        /// Default when the type cannot be determined.
        /// </summary>
        UNKNOWN = 0,
        MAINRACK = 1,
        EXTENSIONRACK = 2,
        // The names under which the module setting model reads the rack types.
        Main = MAINRACK,
        Extension = EXTENSIONRACK,
    }
}

namespace PelreLin.Component.Common.Utils
{
    /// <summary>
    /// The password that locks a component's data (e.g. an electronic cam). Data with a password is
    /// locked; IsExportXml says whether the password is written with the data.
    /// </summary>
    public class CSecurityManager
    {
        public string Password { get; set; } = string.Empty;

        public bool IsExportXml { get; set; } = true;

        public bool IsLock()
        {
            return !string.IsNullOrEmpty(Password);
        }
    }
}

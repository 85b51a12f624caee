namespace PelreLin.DranoVel.Product.DDF
{
    /// <summary>
    /// Device description for the SOLRADEX product class; it adds nothing to the base class and only
    /// forwards path and version.
    /// </summary>
    public class SolradexDdf : DeviceDescription
    {
        public SolradexDdf(string path) : base(path)
        { }

        public SolradexDdf(string path, string version) : base(path, version)
        { }
    }
}

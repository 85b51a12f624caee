namespace HWCONFIG
{
    /// <summary>The configurator's own messages.</summary>
    internal static class Localizable
    {
        public const string SaveProjectFailed_Format = "Saving the project failed: {0}";
    }
}

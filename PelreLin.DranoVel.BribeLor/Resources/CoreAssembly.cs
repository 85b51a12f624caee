using System.Diagnostics;
using System.Reflection;

namespace PelreLin.DranoVel.BribeLor.Resources
{
    /// <summary>The application's assembly (the program started), whose product version a saved project file carries.</summary>
    public static class CoreAssembly
    {
        public static readonly Assembly Reference = Assembly.GetEntryAssembly() ?? typeof(CoreAssembly).Assembly;

        public static string ProductVersionString => FileVersionInfo.GetVersionInfo(Reference.Location).ProductVersion;
    }
}

using System.Globalization;
using System.Resources;

namespace PelreLin.DranoVel.Communication.Eip
{
    /// <summary>
    /// The texts of the EtherNet/IP parameter actions, looked up by name.
    /// </summary>
    internal static class Language
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("PelreLin.DranoVel.Communication.Eip.Language", typeof(Language).Assembly)); }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string Clear => ResourceManager.GetString("Clear", Culture);

        internal static string ClearRapidFaults => ResourceManager.GetString("ClearRapidFaults", Culture);
    }
}

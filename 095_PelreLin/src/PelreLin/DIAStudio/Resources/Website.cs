using System.Diagnostics;
using System.Globalization;

namespace PelreLin.DIAStudio.Resources
{
    /// <summary>Opens the company's web pages in the default browser (the shell's help menu and the about page, 182).</summary>
    public static class Website
    {
        /// <summary>Opens the given address (the about page passes the link it shows).</summary>
        public static void OpenDeltaWebsite(string url)
        {
            Process.Start(string.IsNullOrEmpty(url) ? CompanyInfo.CompanyURL : url);
        }

        /// <summary>Opens the company's service page in the culture's language.</summary>
        public static void OpenOfficialService(CultureInfo culture)
        {
            Process.Start(CompanyInfo.CompanyURL + (culture ?? CultureInfo.CurrentUICulture).Name.ToLowerInvariant() + "/service");
        }
    }
}

/*
 * Holds the company name and URL as constants; because they are const, callers compile in copies
 * of the values, so a change needs those callers rebuilt.
 */
using System.Security;
using System.Security.Policy;
using System.Runtime;

namespace PelreLin.DIAStudio.Resources
{
    public static class CompanyInfo
    {
        /// <summary>
        /// Company Name
        /// </summary>
        public const string CompanyName = "Example Automation Corp.";
        /// <summary>
        /// Company URL
        /// </summary>
        public const string CompanyURL = "https://www.automation-vendor.example/";
    }
}

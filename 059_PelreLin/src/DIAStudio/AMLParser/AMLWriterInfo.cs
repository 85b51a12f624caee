/*
 * Holds writer and project metadata as public static members, so one set of values is shared
 * process-wide and any code can reassign it.
 */
using System.Security.AccessControl;

namespace PelreLin.DIAStudio.AMLParser
{
    public class AMLWriterInfo
    {
        public static string WriterName = "DIAStudio";
        public static string WriterID = "PriteRix";
        public static string WriterVendor = "Example Automation Vendor";
        public static string WriterVendorURL = "http://www.vendor.example/";
        public static string WriterVersion = "1.0.0.0";
        public static string WriterRelease = "1.0.0";
        public static string WritingDateTime = "";
        public static string ProjectTitle = "DIAStudio";
        /// <summary>
        /// Unlike the fields above, these two start as null until assigned.
        /// </summary>
        public static string ProjectID { get; set; }
        public static string Region { get; set; }
    }
}

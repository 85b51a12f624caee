/*
 * Holds the descriptive fields of one CAN device description entry, filled either from an XML
 * element's attributes or from an EDS file read as INI. The XML path copies each attribute as-is,
 * so a missing attribute leaves null. The file path reads only the file name and product name and
 * blanks the remaining fields.
 */
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile.Eds.Models
{
    public class EdsCANModel : EdsBase
    {
        public EdsCANModel(EdsDbModel edsDb, int parentId) : base(edsDb, parentId) { }

        /// <summary>
        /// Boolean view over the Incomplete string: reading converts it through TypeHelper, and
        /// setting writes the converted string back to Incomplete.
        /// </summary>
        public bool IsIncomplete
        {
            get => TypeHelper.ConvertToBool(Incomplete);
            internal set => Incomplete = TypeHelper.ConvertToString(value);
        }

        public string Version { get; internal set; }

        public string VendorID { get; internal set; }

        public string DeviceType { get; internal set; }

        public string ProductCode { get; internal set; }

        public string RevisionNumber { get; internal set; }

        public string Incomplete { get; internal set; }

        internal void SetValue(XElement elemEds)
        {
            FileName = elemEds.Attribute("FileName")?.Value;
            ProdName = elemEds.Attribute("ProdName")?.Value;
            Version = elemEds.Attribute("Version")?.Value;
            VendorID = elemEds.Attribute("VendorID")?.Value;
            DeviceType = elemEds.Attribute("DeviceType")?.Value;
            ProductCode = elemEds.Attribute("ProductCode")?.Value;
            RevisionNumber = elemEds.Attribute("RevisionNumber")?.Value;
            Incomplete = elemEds.Attribute("Incomplete")?.Value;
            UserImport = elemEds.Attribute("UserImport")?.Value;
        }

        /// <summary>
        /// Reads the product name from DeviceInfo/ProductName. UserImport is left unchanged by this
        /// overload.
        /// </summary>
        internal void SetValue(string edsFilePath)
        {
            IniParser ini = new IniParser(edsFilePath);

            // Drops both the directory and the extension, so dir/drive.eds gives drive.
            FileName = System.IO.Path.GetFileNameWithoutExtension(edsFilePath);
            ProdName = ini.GetValue("DeviceInfo", "ProductName");
            Version = string.Empty;
            VendorID = string.Empty;
            DeviceType = string.Empty;
            ProductCode = string.Empty;
            RevisionNumber = string.Empty;
            Incomplete = string.Empty;
        }
    }
}

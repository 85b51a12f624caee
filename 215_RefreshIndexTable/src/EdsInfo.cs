using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PelreLin.DranoVel.Core.IO;

namespace RefreshIndexTable
{
    /// <summary>
    /// What the index table records of one EDS file, read from the file.
    /// </summary>
    public abstract class EdsInfo
    {
        protected EdsInfo(string filePath, bool isUser)
        {
            FilePath = filePath;
            FileName = Path.GetFileNameWithoutExtension(filePath);
            UserImport = isUser.ToString();
        }

        public string FilePath { get; }

        public string FileName { get; }

        public string UserImport { get; }

        public string ProdName { get; protected set; }

        /// <summary>
        /// The vendor id as decimal text.
        /// </summary>
        public string VendorNumber { get; protected set; }

        public string VendorName { get; protected set; }

        public string ClassName { get; protected set; }

        /// <summary>
        /// A file without vendor id or product name is left out of the index.
        /// </summary>
        public bool IsSupportedFile => !string.IsNullOrEmpty(VendorNumber) && !string.IsNullOrEmpty(ProdName);

        /// <summary>
        /// The value of a key, without quotes and the closing ';'; empty when there is none.
        /// </summary>
        protected string Read(string section, string key)
        {
            EdsParser.GetInstance().ReadString(FilePath, section, key, string.Empty, out string value);
            return value.Trim().TrimEnd(';').Trim().Trim('"');
        }

        /// <summary>
        /// Decimal text of a number written in decimal or with "0x" in hexadecimal.
        /// </summary>
        protected static string ToDecimal(string number, bool isHex = false)
        {
            if (number.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                number = number.Substring(2);
                isHex = true;
            }
            return int.TryParse(number, isHex ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out int value)
                ? value.ToString() : string.Empty;
        }
    }

    /// <summary>
    /// A CANopen EDS: the category is Master for a master, else Slave; the class is the product.
    /// </summary>
    public class CANEdsInfo : EdsInfo
    {
        public CANEdsInfo(string filePath, bool isUser) : base(filePath, isUser)
        {
            var sections = new List<string> { "DeviceInfo", "DeviceInfo", "DeviceInfo", "DeviceInfo", "DeviceInfo", "1000", "1018sub3" };
            var keys = new List<string> { "VendorName", "VendorNumber", "ProductName", "ProductNumber", "RevisionNumber", "DefaultValue", "DefaultValue" };
            var values = new List<string>();
            if (!EdsParser.GetInstance().ReadMultiKeyInCANopen(filePath, ref sections, ref keys, ref values))
            {
                return;
            }
            VendorName = values[0];
            // CANopen writes the vendor number in hexadecimal, with or without "0x".
            VendorNumber = ToDecimal(values[1], true);
            VendorID = values[1];
            ProdName = values[2];
            ProductCode = values[3];
            RevisionNumber = values[4];
            DeviceType = values[5];
            Version = values[6];
            Incomplete = filePath.Contains("IncompleteFile").ToString();
            CategoryName = ProdName.IndexOf("master", StringComparison.OrdinalIgnoreCase) >= 0 ? "Master" : "Slave";
            ClassName = ProdName;
        }

        public string CategoryName { get; }

        public string Version { get; }

        public string VendorID { get; }

        public string DeviceType { get; }

        public string ProductCode { get; }

        public string RevisionNumber { get; }

        public string Incomplete { get; }
    }

    /// <summary>
    /// An EtherNet/IP EDS: the class is its CIP product type.
    /// </summary>
    public class EIPEdsInfo : EdsInfo
    {
        public EIPEdsInfo(string filePath, bool isUser) : base(filePath, isUser)
        {
            VendorNumber = ToDecimal(Read("Device", "VendCode"));
            VendorName = Read("Device", "VendName");
            ProdName = Read("Device", "ProdName");
            ProdClassCode = ToDecimal(Read("Device", "ProdType"));
            ClassName = Read("Device", "ProdTypeStr");
            ProdCode = Read("Device", "ProdCode");
            MajRev = Read("Device", "MajRev");
            MinRev = Read("Device", "MinRev");
            DefineSlotsInRack = Read("Modular", "DefineSlotsInRack");
            Width = Read("Modular", "Width");
        }

        public string ProdClassCode { get; }

        public string ProdCode { get; }

        public string MajRev { get; }

        public string MinRev { get; }

        public string DefineSlotsInRack { get; }

        public string Width { get; }
    }

    /// <summary>
    /// A vendor of the index: its categories (CANopen) or its product classes (EtherNet/IP).
    /// </summary>
    public class ProdVendor
    {
        public string ProdVendorCode { get; set; }
        public string VendorName { get; set; }
        public List<Category> CategoryList { get; set; }
        public List<ProdClass> ProdClassList { get; set; }

        public ProdVendor(string prodVendorCode, string vendorName)
        {
            ProdVendorCode = prodVendorCode;
            VendorName = vendorName;
            CategoryList = new List<Category>();
            ProdClassList = new List<ProdClass>();
        }
    }
}

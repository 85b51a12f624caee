/*
 * Holds the fields of one EIP device description entry, filled either from an XML element's
 * attributes or from an EDS file read as INI. The XML path copies each attribute directly, so a
 * missing attribute leaves null.
 */
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile.Eds.Models
{
    public class EdsEIPModel: EdsBase
    {
        public EdsEIPModel(EdsDbModel edsDb, int parentId) : base(edsDb, parentId) { }
        
        public string ProdCode { get; internal set; }
        public string MajRev { get; internal set; }
        public string MinRev { get; internal set; }
        public string DefineSlotsInRack { get; internal set; }

        public string Width { get; internal set; }
        
        internal void SetValue(XElement elemEds)
        {
            FileName = elemEds.Attribute("FileName")?.Value;
            ProdName = elemEds.Attribute("ProdName")?.Value;
            ProdCode = elemEds.Attribute("ProdCode")?.Value;
            MajRev = elemEds.Attribute("MajRev")?.Value;
            MinRev = elemEds.Attribute("MinRev")?.Value;
            DefineSlotsInRack = elemEds.Attribute("DefineSlotsInRack")?.Value;
            Width = elemEds.Attribute("Width")?.Value;
            UserImport = elemEds.Attribute("UserImport")?.Value;
        }

        /// <summary>
        /// Takes ProdName, ProdCode, MajRev and MinRev from the Device section. UserImport is left
        /// unchanged by this overload.
        /// </summary>
        internal void SetValue(string edsFilePath)
        {
            IniParser ini = new IniParser(edsFilePath);

            FileName = System.IO.Path.GetFileNameWithoutExtension(edsFilePath);
            ProdName = ini.GetValue("Device", "ProdName");
            ProdCode = ini.GetValue("Device", "ProdCode");
            MajRev = ini.GetValue("Device", "MajRev");
            MinRev = ini.GetValue("Device", "MinRev");
            MinRev = ini.GetValue("Device", "MinRev");

            // These fields are not read from the file in this overload, so they are set to empty
            // strings rather than null.
            DefineSlotsInRack = string.Empty;
            Width = string.Empty;
        }
    }
}

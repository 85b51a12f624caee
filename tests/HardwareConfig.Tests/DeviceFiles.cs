using System;
using System.IO;
using PelreLin.DranoVel.Product.DescriptionFile;

namespace HardwareConfig.Tests
{
    /// <summary>
    /// Description files of a small controller and its modules, installed into the device data
    /// folder beside the tests, as the program finds them.
    /// </summary>
    internal static class DeviceFiles
    {
        public const string Version = "1.00";

        private static bool installed;

        /// <summary>Product code, product type, function, slots, axes, current consumption.</summary>
        private static readonly (string Code, string Type, string Func, int Slots, int Axes, int Current)[] Devices =
        {
            ("0x0A01", "QC-CPU", "CPU", 1, 8, 0),
            ("0x0A02", "QC-PLM", "PW", 1, 0, 100),
            ("0x0A03", "QC-SD4", "AXIS", 2, 4, 40),
            ("0x0A04", "QC-SD5", "AXIS", 2, 5, 70),
        };

        public static void Install()
        {
            if (installed)
            {
                return;
            }
            string folder = Path.Combine(DdfManager.GetDdfFolder(), "0001");
            Directory.CreateDirectory(folder);
            foreach (var device in Devices)
            {
                File.WriteAllText(Path.Combine(folder, DdfManager.GetDdfName(PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode.Plc, device.Code) + ".xml"), Ddf(device));
            }
            DdfManager.RefreshDeviceDbAndXml(DdfManager.GetDeviceXmlPath(), "1.0");
            installed = true;
        }

        private static string Ddf((string Code, string Type, string Func, int Slots, int Axes, int Current) d)
        {
            return $@"<DDF>
  <File><Content><BuilderDescr DDFContentVer=""1"" /></Content></File>
  <Product><OrigVersion FWVer=""{Version}"">
    <ProdIdent VendorCode=""0x01"" ProdCate=""Controller"" ProdClass=""PLC"" ProdSeries=""QC"" ProdType=""{d.Type}"" ProdCode=""{d.Code}"" />
    <ProdDescr ProdFuncName=""{d.Func}"" ProdDescrName=""{d.Type} module"" ProdDescrName_CHS="""" ProdDescrName_CHT="""" ProdAxisNum=""{d.Axes}"" SlotNumber=""{d.Slots}"" />
    <ProdAppear ProdWidth=""1"" CurrentConsumption=""{d.Current}"" />
  </OrigVersion></Product>
  <Parameter><OrigVersion FWVer=""{Version}""><Group /></OrigVersion></Parameter>
  <Communication><OrigVersion FWVer=""{Version}""><Port /></OrigVersion></Communication>
  <Register><OrigVersion FWVer=""{Version}"" /></Register>
  <Exception><OrigVersion FWVer=""{Version}"" /></Exception>
</DDF>";
        }
    }
}

using System;
using System.Linq;
using PelreLin.DranoVel.Product.DescriptionFile;
using DDF = PelreLin.DranoVel.Product.DDF;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// Creates hardware modules from their description files.
    /// </summary>
    public static class AddModuleManager
    {
        /// <summary>
        /// Returns null when no description file matches.
        /// </summary>
        public static IControllerModuleBase CreateModuleByDDFinfo(string productClassCode, string productCode, string version)
        {
            DDF.DeviceDescription ddf = DDF.DeviceDescription.CreateDDFByFullProductCode(productClassCode, productCode, version) as DDF.DeviceDescription;
            return ddf == null ? null : new ControllerModule(ddf);
        }

        public static IControllerModuleBase CreateModuleByPartNumber(string partNumber)
        {
            DDF.DeviceDescription ddf = CreateDDFByPartNumber(partNumber);
            return ddf == null ? null : new ControllerModule(ddf);
        }

        /// <summary>
        /// The module of the description file version a saved configuration names; the latest
        /// version when none is named.
        /// </summary>
        public static ControllerModule CreateModuleByPartNumber(string partNumber, string version)
        {
            Product.DescriptionFile.Models.DeviceModel device;
            DDF.DeviceDescription ddf = DdfManager.TryGetDeviceByProdType(partNumber, out device)
                ? DDF.DeviceDescription.CreateDDFByFullProductCode(device.ProdClassCode, device.ProdCode, string.IsNullOrEmpty(version) ? device.LatestVer : version) as DDF.DeviceDescription : null;
            return ddf == null ? null : new ControllerModule(ddf);
        }

        public static IFunctionCardBase CreateFunctionCardByPartNumber(string partNumber, bool isInRemoteRack)
        {
            DDF.DeviceDescription ddf = CreateDDFByPartNumber(partNumber);
            return ddf == null ? null : new FunctionCard(ddf);
        }

        /// <summary>
        /// The module of a module ID as the controller reports it ("0x001A"): the device whose
        /// product code is that number (used by the PLC device, 123). Null when none matches.
        /// </summary>
        public static ControllerModule CreateModuleByModuleID(string moduleID)
        {
            int id;
            if (!TryParseHex(moduleID, out id))
                return null;
            int code;
            Product.DescriptionFile.Models.DeviceModel device = DdfManager.GetDevices().FirstOrDefault(d => TryParseHex(d.ProdCode, out code) && code == id);
            DDF.DeviceDescription ddf = device == null ? null
                : DDF.DeviceDescription.CreateDDFByFullProductCode(device.ProdClassCode, device.ProdCode, device.LatestVer) as DDF.DeviceDescription;
            return ddf == null ? null : new ControllerModule(ddf);
        }

        /// <summary>
        /// Compares a module's firmware with the range its description file supports (used by the
        /// PLC device, 123): -1 when the target is older than the base version, 2 when it is newer
        /// than the current version, else 0. A version that is not given counts as in range.
        /// </summary>
        public static int CheckFirmwareVersionIsEqual(string fwBase, string fwCurrent, string fwTarget)
        {
            if (string.IsNullOrEmpty(fwTarget))
                return 0;
            if (!string.IsNullOrEmpty(fwBase) && CompareVersion(fwTarget, fwBase) < 0)
                return -1;
            if (!string.IsNullOrEmpty(fwCurrent) && CompareVersion(fwTarget, fwCurrent) > 0)
                return 2;
            return 0;
        }

        private static int CompareVersion(string a, string b)
        {
            string[] x = a.Trim().TrimStart('V', 'v').Split('.'), y = b.Trim().TrimStart('V', 'v').Split('.');
            for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                int p, q;
                int.TryParse(i < x.Length ? x[i] : "0", out p);
                int.TryParse(i < y.Length ? y[i] : "0", out q);
                if (p != q)
                    return p.CompareTo(q);
            }
            return 0;
        }

        private static bool TryParseHex(string text, out int value)
        {
            value = 0;
            if (string.IsNullOrEmpty(text))
                return false;
            string t = text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? text.Substring(2) : text;
            return int.TryParse(t, System.Globalization.NumberStyles.HexNumber, null, out value);
        }

        private static DDF.DeviceDescription CreateDDFByPartNumber(string partNumber)
        {
            Product.DescriptionFile.Models.DeviceModel device;
            return DdfManager.TryGetDeviceByProdType(partNumber, out device)
                ? DDF.DeviceDescription.CreateDDFByFullProductCode(device.ProdClassCode, device.ProdCode, device.LatestVer) as DDF.DeviceDescription : null;
        }
    }
}

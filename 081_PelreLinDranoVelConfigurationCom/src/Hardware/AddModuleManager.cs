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

        private static DDF.DeviceDescription CreateDDFByPartNumber(string partNumber)
        {
            Product.DescriptionFile.Models.DeviceModel device;
            return DdfManager.TryGetDeviceByProdType(partNumber, out device)
                ? DDF.DeviceDescription.CreateDDFByFullProductCode(device.ProdClassCode, device.ProdCode, device.LatestVer) as DDF.DeviceDescription : null;
        }
    }
}

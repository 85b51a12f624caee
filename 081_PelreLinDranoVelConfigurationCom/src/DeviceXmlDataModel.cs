/*
 * Copies a DeviceModel's product class code, product code, latest version, type, catalog and
 * function name into settable string properties. The device is read only once, in the constructor,
 * and a null device throws there.
 */
using PelreLin.DranoVel.Product.DescriptionFile.Models;

namespace PelreLin.DranoVel.Configuration.CommonModel
{
    public class DeviceXmlDataModel
    {
        public DeviceXmlDataModel(DeviceModel device)
        {
            this.ProductClassCode = device.ProdClassCode;
            this.ProductCode = device.ProdCode;
            this.LatestVersion = device.LatestVer;
            this.ProductType = device.ProdType;
            this.ProdCatalog = device.ProdCate;
            this.ProdFunction = device.ProdFuncName;
        }
        #region Properties

        public string ProductClassCode { get; set; }

        public string ProductCode { get; set; }

        public string LatestVersion { get; set; }

        public string ProductType { get; set; }

        public string ProdCatalog { get; set; }

        public string ProdFunction { get; set; }

        #endregion Properties
    }
}

/*
 * Builds VfdHWCard instances from a part number or from a product class, code and description
 * version. A part number is first resolved to a device model through DdfManager, whose latest
 * version is then used to load the card description. The special "None" part number gives a
 * placeholder card.
 */
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD;
using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;

namespace PelreLin.DranoVel.Vfd.Function.HWConfig
{
    public static class VfdHWCardFactory
    {
        /// <summary>
        /// Returns null for a null part number, for a part number DdfManager does not know, or when
        /// creation throws.
        /// </summary>
        public static VfdHWCard CreateVfdCardByPartNumber(string partNumber, IDeviceDescription vfdDeviceDDF)
        {
            VfdHWCard rtHWCard = null;

            if(partNumber != null)
            {
                if(partNumber == VfdHWCard.CARD_MODEL_NAME_NONE)
                {
                    rtHWCard = new VfdHWCard(null, vfdDeviceDDF);
                }
                else
                {
                    try
                    {
                        DeviceModel deviceModel;
                        if(DdfManager.TryGetDeviceByProdType(partNumber, out deviceModel))
                        {
                            rtHWCard = CreateVfdCardByDDFinfo(deviceModel.ProdClassCode, deviceModel.ProdCode, deviceModel.LatestVer, vfdDeviceDDF);
                        }
                    }
                    catch
                    {
                        // Any exception from the lookup or from loading the description is logged,
                        // and null is returned instead of being thrown.
                        rtHWCard = null;
                        VfdHWMsg.WriteToLog("Fail to create the VFD function card name = " + partNumber, null);
                    }
                }
            }

            return rtHWCard;
        }

        public static VfdHWCard CreateVfdCardByDDFinfo(string productClass, string productCode, string ddfVersion, IDeviceDescription VfdDeviceDDF)
        {
            // If the created description is not a DeviceDescription, the cast gives null and the
            // card becomes a "None" placeholder.
            return new VfdHWCard(retModuleDDFByProductCode(productClass, productCode, ddfVersion), VfdDeviceDDF);
        }

        private static DeviceDescription retModuleDDFByProductCode(string productClass, string productCode, string ddfVersion)
        {
            return DeviceDescription.CreateDDFByFullProductCode(productClass, productCode, ddfVersion) as DeviceDescription;
        }
    }
}

using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;

namespace PelreLin.DranoVel.Product.Device
{
    public abstract partial class DeviceBase
    {
        /// <summary>
        /// The family the device is modelled on: the series and sub-series of its product in the description
        /// database (used by 119); null when the product is not in it.
        /// </summary>
        public ModelingFamily ModelingFamily
        {
            get
            {
                return DeviceDescription != null && DdfManager.TryGetDeviceByProdType(DeviceDescription.ProductType, out DeviceModel device)
                    ? new ModelingFamily(string.IsNullOrEmpty(device.ProdSubseries) ? device.ProdSeries : device.ProdSubseries)
                    : null;
            }
        }
    }

    public class ModelingFamily
    {
        public ModelingFamily(string subFamily)
        {
            SubFamily = subFamily;
        }

        public string SubFamily { get; }
    }

    /// <summary>
    /// The family of a device whose family is not known (used by 119).
    /// </summary>
    public enum FamilySeriesType
    {
        Undefined
    }
}

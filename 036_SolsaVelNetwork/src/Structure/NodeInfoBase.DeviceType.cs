using SolsaVel.Define.Enum;

namespace SolsaVel.Network.Structure
{
    public abstract partial class NodeInfoBase
    {
        /// <summary>
        /// The device type a hardware file names for a main module of this product series.
        /// </summary>
        public static DeviceType RoughProductSeriesToDeviceTypeConverter(RoughProductSeries roughProductSeries)
        {
            switch (roughProductSeries)
            {
                case RoughProductSeries.AS:
                case RoughProductSeries.AS200:
                case RoughProductSeries.AS300_AH300:
                    return DeviceType.AS;
                case RoughProductSeries.AH:
                case RoughProductSeries.AH500:
                    return DeviceType.AH500;
                case RoughProductSeries.IFD:
                    return DeviceType.IFD_Series;
                default:
                    return DeviceType.Unknown;
            }
        }
    }
}

/*
 * Ethernet device built from a device description. Construction records the description and its
 * product type, derives an Ethernet spec from that description, and wraps the spec in a
 * communication object. The two-argument constructor then sets the IP address and connects at
 * once, but only when the IP is non-empty. The one-argument form leaves the connection unopened.
 */
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Communication;
using System;

namespace PelreLin.DranoVel.Product.Device.Ethernet
{
    /// <summary>
    /// EthernetDeviceBase
    /// </summary>
    public class EthernetDeviceBase : IEthernetDevice
    {
        #region Fields

        /// <summary>
        /// Each instance starts with a fresh Guid as its ID, boxed as object.
        /// </summary>
        private object id = Guid.NewGuid();

        #endregion Fields

        #region Properties

        public object ID
        {
            get { return this.id; }
            private set
            {
                // Operator != on two object operands compares references, so a second boxed Guid
                // with the same value still counts as different.
                if (this.id != value)
                {
                    this.id = value;
                }
            }
        }

        public string Type { get; protected set; }

        public IDeviceDescription DeviceDescription { get; protected set; }

        public IEthernetDeviceCommunucation Communication { get; protected set; }

        #endregion Properties

        #region Constructors

        public EthernetDeviceBase(DeviceDescription ddf)
        {
            Initial(ddf);
        }

        public EthernetDeviceBase(DeviceDescription ddf, string ip)
        {
            Initial(ddf);
            if (!string.IsNullOrEmpty(ip))
            {
                Communication.SetIpAddress(ip);
                Communication.Connect();
            }
        }

        #endregion Constructors

        #region Methods

        private void Initial(DeviceDescription ddf)
        {
            DeviceDescription = ddf;
            // ddf must be non-null, since its Product is read before anything else.
            Type = ddf.Product.ProdType;
            EthernetDeviceSpec deviceSpec = EthernetDeviceSpec.CreateWithDDF(DeviceDescription as DeviceDescription);

            if (Communication == null)
            {
                Communication = new EthernetDeviceCommunucation(deviceSpec);
            }
        }

        #endregion Methods
    }
}

/*
 * Exposes the device's EIP NS and MS LED states as properties that raise DataChanged only when
 * their value actually changes. It also supplies the device's communication ports, built lazily
 * from a DDF device description and then cached. Two defaults are left for subclasses to override:
 * backup/restore (off) and the parameter-setting station number.
 */
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;

namespace PelreLin.DranoVel.Product.Device
{
    /// <summary>
    /// 增加对EIP LED 状态属性的支持。
    /// </summary>
    public abstract partial class DeviceBase
    {
        /// <summary>
        /// Subclasses set this state; a DataChanged event with message "EIPNSLedStatus" and source
        /// Device fires only on a real change, so repeated identical updates stay silent.
        /// </summary>
        public EIPNSLedStatus EIPNSLedStatus
        {
            get
            {
                return this.eipNSLedStatus;
            }
            protected set
            {
                if (this.eipNSLedStatus != value)
                {
                    this.eipNSLedStatus = value;
                    this.OnDataChanged("EIPNSLedStatus", SourceId.Device);
                }
            }
        }

        /// <summary>
        /// Same change-only notification as the NS LED property, with message "EIPMSLedStatus".
        /// </summary>
        public EIPMSLedStatus EIPMSLedStatus
        {
            get
            {
                return this.eipMSLedStatus;
            }
            protected set
            {
                if (this.eipMSLedStatus != value)
                {
                    this.eipMSLedStatus = value;
                    this.OnDataChanged("EIPMSLedStatus", SourceId.Device);
                }
            }
        }

        /// <summary>
        /// The ports object is built only when DeviceDescription is the DDF DeviceDescription type,
        /// and it is reused after the first build. For other description types this returns
        /// whatever a subclass assigned, or null if nothing was assigned.
        /// </summary>
        public virtual IDeviceCommunicationPorts DeviceCommunicationPort { get { 
                if(this.DeviceDescription is PelreLin.DranoVel.Product.DDF.DeviceDescription)
                {
                    if (deviceCommunicationPort == null)
                    {
                       deviceCommunicationPort = new DeviceCommunicationPorts(this.DeviceDescription as PelreLin.DranoVel.Product.DDF.DeviceDescription);
                    }
                }

                return deviceCommunicationPort;
            } protected set { deviceCommunicationPort = value; } }

        /// <summary>
        /// Subclasses override this to return true and enable backup/restore.
        /// </summary>
        public virtual bool EnableBackupRestore => false;

        public virtual string ParameterSettingStationNumber { get; protected set; }

    }
}

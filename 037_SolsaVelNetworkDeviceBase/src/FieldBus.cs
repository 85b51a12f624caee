/*
 * Holds the protocol objects of one module: a hardware configuration, an EtherNetIP object and an
 * EtherCAT object. LoadFieldBus creates each one on demand and then keeps it. Loading EtherNetIp
 * after the hardware configuration ties the two together, because an event handler then copies the
 * configuration's label name and port IP addresses into the EtherNetIP object. Reload refreshes
 * the device id from whichever protocols exist, Clone copies each protocol object under a new
 * module id, and GetProtocolTypeList reports what is loaded.
 */
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
namespace SolsaVel.Network.DeviceBase
{
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define;
    using SolsaVel.Network.DeviceBase.Protocols;
    using SolsaVel.Network.EtherCAT.Structure;
    using SolsaVel.Network.EtherNetIP.Structure;
    using SolsaVel.ProjectFile.V0008;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class FieldBus : IClearFieldBus
    {
        private readonly bool _isMainModule;
        private readonly bool _isGroupMaster;
        private readonly bool _isMasterNode;
        private Guid _moduleId;
        private readonly RoughProductSeries _hostDevice;
        private int _deviceId;
        /// <summary>
        /// Set once the hardware-configuration event has been subscribed, so that loading
        /// EtherNetIp again adds no further handler.
        /// </summary>
        private bool _isEtherNetIpLinked;

        public FieldBus(Guid id, int deviceId, bool isMainModule, bool isGroupMaster, bool isMasterNode, RoughProductSeries hostDevice)
        {
            this._moduleId = id;
            this._deviceId = deviceId;
            this._isMainModule = isMainModule;
            this._isGroupMaster = isGroupMaster;
            this._isMasterNode = isMasterNode;
            this._hostDevice = hostDevice;
        }

        /// <summary>
        /// Leaves every field at its default value, with no protocol loaded.
        /// </summary>
        protected FieldBus()
        {

        }

        /// <summary>
        /// Used by Clone: it copies the protocol objects, the flags, the module id and the device id.
        /// </summary>
        private FieldBus(FieldBus fieldBus)
        {
            this.HardwareConfiguration = fieldBus.HardwareConfiguration?.Clone();
            this.EtherNetIp = fieldBus.EtherNetIp?.Clone();
            this.EtherCat = fieldBus.EtherCat?.Clone();

            this._isMainModule = fieldBus._isMainModule;
            this._isGroupMaster = fieldBus._isGroupMaster;
            this._isMasterNode = fieldBus._isMasterNode;
            this._hostDevice = fieldBus._hostDevice;
            this._moduleId = fieldBus._moduleId;
            this._deviceId = fieldBus._deviceId;
        }

        public virtual HardwareConfiguration HardwareConfiguration { get; private set; } = null;

        public EtherNetIP EtherNetIp { get; private set; } = null;

        public EtherCAT EtherCat { get; private set; } = null;

        public bool LoadFieldBus(ProtocolType protocolType)
        {
            switch (protocolType)
            {
                case ProtocolType.ObledexConfig:
                    // Each protocol is created only once; a later call for an already loaded
                    // protocol returns true and changes nothing.
                    if (this.HardwareConfiguration != null)
                    {
                        return true;
                    }

                    // The factory result may be null; the method still returns true, and the
                    // module id is stamped only on a configuration that was created.
                    this.HardwareConfiguration = HardwareConfigurationFactory.CreateHardwareConfiguration(this._deviceId, this._isMainModule, this._isGroupMaster, this._hostDevice);

                    if (this.HardwareConfiguration != null)
                    {
                        this.HardwareConfiguration.Id = this._moduleId;
                    }

                    return true;
                case ProtocolType.EtherNetIp:
                    if (this.EtherNetIp != null)
                        return true;

                    this.EtherNetIp = new EtherNetIP(this._deviceId);

                    // The link forms only if the hardware configuration is already loaded, so load
                    // ObledexConfig first; otherwise no handler is attached, and none is attached
                    // later unless EtherNetIp is cleared and loaded again.
                    if (this.HardwareConfiguration != null)
                    {
                        // This guard covers only the Subscribe call; the flag assignment and the
                        // Trigger below run on every pass through this branch.
                        if (!this._isEtherNetIpLinked)
                        (this.HardwareConfiguration as IEvent).ChangeSpecificParameterEventNotify.Subscribe(this, (SpecificParameterChangedEventArgs args) =>
                        {
                            // The handler reads the field when the event fires, so after
                            // ClearEtherNetIp it does nothing and after a reload it updates the
                            // new object.
                            if (this.EtherNetIp == null)
                                return;

                            // Device name
                            this.EtherNetIp.UserDefineName = args.LabelName;

                            // Ip address
                            args.IpList.ForEach(x =>
                            {
                                // Each pair holds a port id and an IP string; ports with no
                                // matching id are skipped, and the string is converted with
                                // IpAddressStringToUint.
                                PortEtherNetIp portEtherNetIP = this.EtherNetIp.PortList.FirstOrDefault(y => y.Id == x.Item1);

                                if (portEtherNetIP != null)
                                    portEtherNetIP.IpAddress = x.Item2.IpAddressStringToUint();
                            });
                        });

                        // Once the flag is set, the trigger fires at once, so the new EtherNetIP
                        // takes the current label name and addresses without waiting for a change.
                        this._isEtherNetIpLinked = true;

                        (this.HardwareConfiguration as IEvent).ChangeSpecificParameterEventNotify.Trigger();
                    }

                    return true;
                case ProtocolType.EtherCAT:
                    if (this.EtherCat != null)
                        return true;

                    this.EtherCat = new EtherCAT(this._deviceId);

                    return true;
                default:
                    // ModbusTCP and any other type not listed here throw NotImplementedException.
                    throw new NotImplementedException();
            }
        }

        public FieldBus Clone(Guid id)
        {
            FieldBus cloned = new FieldBus(this);
            // The copy carries the old id until this line; the new id goes to the clone and its
            // hardware configuration, while the cloned EtherNetIp and EtherCat keep whatever their
            // own Clone produced.
            cloned._moduleId = id;

            if (cloned.HardwareConfiguration != null)
            {
                cloned.HardwareConfiguration.Id = id;
            }

            return cloned;
        }

        public string GetDeviceName(ProtocolType protocolType)
        {
            // A master node always takes the hardware configuration's product name, whatever
            // protocol is asked for; in every branch the matching protocol object must already be
            // loaded.
            if (this._isMasterNode)
            {
                return this.HardwareConfiguration.ProductInfo.Name;
            }

            switch (protocolType)
            {
                case ProtocolType.ObledexConfig:
                    return this.HardwareConfiguration.ProductInfo.Name;
                case ProtocolType.EtherNetIp:
                    return this.EtherNetIp.ModuleName;
                // For a node that is not a master, EtherCAT and ModbusTCP are not handled and
                // throw.
                default:
                    throw new NotImplementedException();
            }
        }

        public void Reload()
        {
            // Loaded protocols reload in a fixed order and each one overwrites _deviceId, so
            // EtherCat's result wins over EtherNetIp's, which wins over the hardware
            // configuration's; with nothing loaded the id stays unchanged.
            if (this.HardwareConfiguration != null)
                this._deviceId = this.HardwareConfiguration.Reload();

            if (this.EtherNetIp != null)
                this._deviceId = this.EtherNetIp.Reload();

            if (this.EtherCat != null)
                this._deviceId = this.EtherCat.Reload();
        }

        public IEnumerable<ProtocolType> GetProtocolTypeList()
        {
            // Entries come in a fixed order, and an empty list means no protocol is loaded.
            List<ProtocolType> result = new List<ProtocolType>();

            if (this.HardwareConfiguration != null)
            {
                //只要是硬體組態通訊，就至少支援Modbus RTU
                result.Add(ProtocolType.ObledexConfig);
                //如果是AS04SIL不但有RTU，也有Modbus TCP通訊
                if (this.HardwareConfiguration is As04Sil)
                {
                    result.Add(ProtocolType.ModbusTCP);
                }
            }

            if (this.EtherNetIp != null)
            {
                result.Add(ProtocolType.EtherNetIp);
            }

            if (this.EtherCat != null)
            {
                result.Add(ProtocolType.EtherCAT);
            }

            return result;
        }

        /// <summary>
        /// Reachable only through IClearFieldBus; the event handler stays subscribed and
        /// _isEtherNetIpLinked stays true.
        /// </summary>
        void IClearFieldBus.ClearEtherNetIp()
        {
            this.EtherNetIp = null;
        }
    }
}

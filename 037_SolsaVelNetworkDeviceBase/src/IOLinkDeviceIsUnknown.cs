/*
 * Represents a device found on an IO-Link port that has no matching description: it holds only the
 * scanned version, vendor ID, device ID and product ID, plus the editable port configuration.
 * Descriptive members return empty strings, null images or "-". The vendor name and URL are looked
 * up through DiaReader on every read. Each configuration setter stores its value and then raises a
 * property-change notification. Clone goes through the copy constructor, and GetChecksum folds the
 * port number, configuration and identity into a ushort.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.DescriptionFile.Manager;

namespace SolsaVel.Network.DeviceBase
{
    public class IOLinkDeviceIsUnknown: IOLinkDeviceBase, IIOLinkDeviceInformation, IOnlineInfo, IIoddUnique
    {
        #region --- 字段 ---

        private IoddVersion _version;
        private uint _vendorId;
        private uint _deviceId;
        private string _productId;
        /// <summary>
        /// Online state and status text, which the copy constructor does not carry over.
        /// </summary>
        private IOLinkPortOnlineStatus _deviceStatus;
        private string _message;

        private OperatingMode _operatingMode;
        private PortCycle _portCycle;
        private DIDOType _diDoType;
        private InspectionLevel _inspectionLevel;
        private DataStorage _dataStorage;
        private uint _cycleTimeUs;
        private string _comment;

        #endregion




        #region --- IIOLinkDevicInformation ---

        public string Name => string.Empty;

        public string VendorName => GetVendorName().Item1;

        public string VendorURL => GetVendorName().Item2;

        public string SioIsduDs => string.Empty;

        public string Description => string.Empty;

        public Image VendorLogo => null;

        public Image DeviceIcon => null;

        /// <summary>
        /// VendorName and VendorURL both call this, so each read repeats the DiaReader lookup for
        /// _vendorId. Item1 feeds the name and Item2 the URL.
        /// </summary>
        private (string, string) GetVendorName() => DiaReader.GetIoddVendorInfo(_vendorId);

        public string Mode => "-";

        public string Type => "-";

        public string Source => "-";

        public string Instance => "-";

        public IOLinkPortOnlineStatus DeviceStatus
        {
            get => _deviceStatus; 
            set
            {
                _deviceStatus = value;
                OnPropertyChanged( nameof(DeviceStatus) );
            }
        }

        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                OnPropertyChanged( nameof(Message) );
            }
        }

        /// <summary>
        /// Raw process data buffers that nothing in this class sets, so they stay null until
        /// assigned from outside.
        /// </summary>
        public byte[] PdInputArray { get; set; }

        public byte[] PdOutputArray { get; set; }

        public IoddVersion Version => _version;

        public uint DeviceId => _deviceId;

        public uint VendorId => _vendorId;

        public string ProductId => _productId;

        /// <summary>
        /// Returns the same product ID string as ProductId.
        /// </summary>
        public string ProductName => _productId;

        #endregion


        /// <summary>
        /// Builds the device with fixed defaults: DA, Standard_IO_mode_DO, cycle A, TypeCompatible,
        /// no data storage and cycle time 0. portIndex is cast to byte, so in an unchecked context
        /// 257 becomes 1. Comment is set through its property and so fires a notification, while
        /// the other settings go straight to their fields.
        /// </summary>
        public IOLinkDeviceIsUnknown(uint portIndex, IoddVersion ioddVersion, uint vendorId, uint deviceId, string productId)
        {
            Comment = string.Empty;
            PortIndex = (byte)portIndex;
            _version = ioddVersion;
            _vendorId = vendorId;
            _deviceId = deviceId;
            _productId = productId;
            // The device name is the localized unknown-device text wrapped in parentheses, and it
            // cannot change afterwards.
            DeviceName = $"({SolsaVel.Common.Communication.Language.UnknownDevice})";
            _diDoType = DIDOType.DA;
            _operatingMode = OperatingMode.Standard_IO_mode_DO;
            _portCycle = PortCycle.A;
            _inspectionLevel = InspectionLevel.TypeCompatible;
            _dataStorage = DataStorage.None;
            _cycleTimeUs = 0;
            Guid = Guid.NewGuid();
        }

        /// <summary>
        /// Copies identity and configuration from another unknown device. The settings go through
        /// the property setters, so each one raises a notification, and the copy gets a fresh Guid.
        /// DeviceStatus, Message and the PD arrays keep their defaults.
        /// </summary>
        public IOLinkDeviceIsUnknown(IOLinkDeviceIsUnknown deviceIsUnknown)
        {
            Comment = deviceIsUnknown.Comment;
            _productId = deviceIsUnknown.ProductId;
            _version = deviceIsUnknown.Version;
            _vendorId = deviceIsUnknown.VendorId;
            _deviceId = deviceIsUnknown.DeviceId;
            PortIndex = deviceIsUnknown.PortIndex;
            DeviceName = deviceIsUnknown.DeviceName;

            DIDOType = deviceIsUnknown.DIDOType;
            OperatingMode = deviceIsUnknown.OperatingMode;
            PortCycle = deviceIsUnknown.PortCycle;
            InspectionLevel = deviceIsUnknown.InspectionLevel;
            DataStorage = deviceIsUnknown.DataStorage;
            CycleTimeUs = deviceIsUnknown.CycleTimeUs;

            Guid = Guid.NewGuid();
        }


        #region --- IOLinkDeviceBase ---

        public override Guid Guid { get; set; }

        /// <summary>
        /// PortId is one-based, so PortIndex 0 gives PortId 1. PortIndex 255 wraps to 0 in the byte
        /// cast in an unchecked context.
        /// </summary>
        public override byte PortId => (byte)(this.PortIndex + 1);

        public override byte PortIndex { get; }

        public override IoLinkPortType PortType => IoLinkPortType.IOLink;

        public override string DeviceName { get; }

        public override DIDOType DIDOType
        {
            get => _diDoType;
            set
            {
                _diDoType = value;
                OnPropertyChanged( nameof(DIDOType) );
            }
        }

        public override OperatingMode OperatingMode
        {
            get => _operatingMode;
            set
            {
                _operatingMode = value;
                OnPropertyChanged( nameof(OperatingMode) );
            }
        }

        public override PortCycle PortCycle
        {
            get => _portCycle;
            set
            {
                _portCycle = value;
                OnPropertyChanged( nameof(PortCycle) );
            }
        }

        public override InspectionLevel InspectionLevel
        {
            get => _inspectionLevel;
            set
            {
                _inspectionLevel = value;
                OnPropertyChanged( nameof(InspectionLevel) );
            }
        }

        public override DataStorage DataStorage
        {
            get => _dataStorage;
            set
            {
                _dataStorage = value;
                OnPropertyChanged( nameof(DataStorage) );
            }
        }

        public override uint CycleTimeUs
        {
            get => _cycleTimeUs;
            set
            {
                _cycleTimeUs = value;
                OnPropertyChanged( nameof(CycleTimeUs) );
            }
        }

        public override string Comment
        {
            get => _comment;
            set
            {
                _comment = value;
                OnPropertyChanged( nameof(Comment) );
            }
        }

        public override IOLinkDeviceBase Clone()
        {
            var clone = new IOLinkDeviceIsUnknown(this);
            return clone;
        }

        /// <summary>
        /// Weights the settings, version and identity by PortId and adds them up. Guid, Comment,
        /// DeviceName and CycleTimeUs are not part of the sum.
        /// </summary>
        public override ushort GetChecksum()
        {
            // Each product is cut to its low 16 bits before the addition, and the total is cut
            // again, so the result wraps modulo 65536. If PortId is 0, every term is zero.
            var sum = (ushort)(ushort)(0
                + (ushort)(PortId * PortId)
                + (ushort)(PortId * (int)OperatingMode)
                + (ushort)(PortId * (int)PortCycle)
                + (ushort)(PortId * (int)InspectionLevel)
                + (ushort)(PortId * (int)DataStorage)
                + (ushort)(PortId * (int)Version)
                + (ushort)(PortId * (int)DIDOType)
                + (ushort)(PortId * VendorId)
                + (ushort)(PortId * DeviceId)
                );

            // Encoding.Unicode gives UTF-16 little-endian bytes, so "AB" yields
            // 0x41,0x00,0x42,0x00 and sum1 = 65 + 66 = 131; with PortId 2 this adds 262. A null
            // ProductId makes GetBytes throw.
            var bytes = Encoding.Unicode.GetBytes( ProductId );
            var sum1 = bytes.Sum( x => x );

            return (ushort)(sum + (ushort)(PortId * sum1));

        }

        #endregion

    }
}

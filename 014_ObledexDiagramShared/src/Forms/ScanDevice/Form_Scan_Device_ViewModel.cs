/*
 * Lists the machine's active network adapters, reports the IPv4 address of the chosen one, and
 * holds a bindable list of devices found by a network scan. Scan results from two protocols,
 * EzConfig and Qip, are each wrapped in a subclass of one abstract base, so the form sees the same
 * IP, MAC, description, device name and product code properties for both. The EzConfig wrapper
 * reads and writes its values straight from the scan record's raw fields. The Qip wrapper keeps
 * its own IP and MAC, and changing the IP looks the MAC up again from the record's address list.
 * The constructor runs Init, which fills the adapter data that Adapter and AdapterIP rely on.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.EzConfig;
using SolsaVel.Communication.Qip;
using SolsaVel.Define.Enum;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Obledex.Diagram.Shared.Forms.ScanDevice
{
    public class Form_Scan_Device_ViewModel : PropertyObservable
    {
        #region Fields
        /// <summary>
        /// Holds the selected adapter's description, which AdapterIP matches against
        /// NetworkInterface.Description.
        /// </summary>
        private string _adapter;
        /// <summary>
        /// The Where filter is deferred, so it is applied again to the interfaces captured in Init
        /// each time this sequence or AdapaterList is enumerated.
        /// </summary>
        private IEnumerable<System.Net.NetworkInformation.NetworkInterface> _networkInterfaces;
        #endregion

        #region Classes
        public class DeviceInfoEzConfig : DeviceInfoBase
        {
            #region Fields
            /// <summary>
            /// Null when the product id matches no ModuleMachineCode or the lookup throws; Device
            /// and ProdCode then return their fallbacks.
            /// </summary>
            private ModuleMachineCode? _moduleMachineCode;
            #endregion

            #region Constructor
            public DeviceInfoEzConfig(EzConfig.ScanInfo scanInfo)
            {
                this.ScanInfo = scanInfo;
                try
                {
                    // Product_Id is formatted as four uppercase hex digits before the keyword
                    // lookup, so 0x1A2B becomes "1A2B"; any exception leaves the code null.
                    _moduleMachineCode = ScanInfo.Header.Product_Id.ToString("X4").GetEnumValueFromPrimaryKeyword<ModuleMachineCode>();
                }
                catch
                {
                    _moduleMachineCode = null;
                }
                this.Comment = ScanInfo.Comment;
            }
            #endregion

            #region Properties
            public SolsaVel.Communication.EzConfig.EzConfig.ScanInfo ScanInfo { get; private set; }
            public override string IPAddress
            {
                get
                {
                    // The address is stored as a uint in the scan record and converted on every
                    // read, so a value written by the setter shows up at once.
                    return ScanInfo.AppendedFrame_Basic.Dev_Ip_Addr.ToIpAddressString();
                }
                set
                {
                    // Writes back into the shared ScanInfo record, so anything that later uses
                    // ScanInfo sees the edited address.
                    uint ip = value.IpAddressStringToUint();
                    this.ScanInfo.AppendedFrame_Basic.Dev_Ip_Addr = ip;
                    OnPropertyChanged(nameof(IPAddress));
                }
            }
            public override string Description
            {
                get
                {
                    // The Device_Id bytes become hex, then ANSI text; trailing NULs are trimmed
                    // and runs of Unicode "other" characters (controls, format and the like) are
                    // removed, so bytes 41 42 00 00 read as "AB".
                    return Regex.Replace(ScanInfo.AppendedFrame_Basic.Device_Id.ByteArrayToHexString().ConvertHexStringToAnsiString().TrimEnd('\0'), "\\p{C}+", string.Empty);
                }
                set
                {
                    // The trimmed text is encoded with Encoding.Default, the same kind of ANSI
                    // text that the getter decodes.
                    byte[] arrByte = Encoding.Default.GetBytes(value.Trim());
                    // The whole buffer is zeroed before copying so a shorter new description
                    // leaves no bytes of the old one behind. A value whose encoded length exceeds
                    // Device_Id.Length is truncated to fit.
                    Array.Clear(ScanInfo.AppendedFrame_Basic.Device_Id, 0, ScanInfo.AppendedFrame_Basic.Device_Id.Length);
                    Buffer.BlockCopy(arrByte, 0, ScanInfo.AppendedFrame_Basic.Device_Id, 0, Math.Min(arrByte.Length, ScanInfo.AppendedFrame_Basic.Device_Id.Length));
                    OnPropertyChanged(nameof(Description));
                }
            }
            public override string Device
            {
                get
                {
                    try
                    {
                        // The unknown-device text is returned when there is no code, when the
                        // display name is blank, or when the lookup throws.
                        if (!_moduleMachineCode.HasValue)
                        {
                            return SolsaVel.Common.Communication.Language.UnknownDevice;
                        }
                        var displayName = _moduleMachineCode.GetDisplayName();
                        return !string.IsNullOrWhiteSpace(displayName) ? displayName : SolsaVel.Common.Communication.Language.UnknownDevice;
                    }
                    catch
                    {
                        return SolsaVel.Common.Communication.Language.UnknownDevice;
                    }
                }
            }
            public override string MacAddress => ScanInfo.Header.Mac_Address.ByteArrayToHexString().ConvertHexStringToMacAddress();
            public override string ProdCode
            {
                get
                {
                    try
                    {
                        // Sixteen zeros stand in for the product code when no machine code is
                        // known or GetProductCode throws.
                        return _moduleMachineCode.HasValue ? _moduleMachineCode.GetProductCode() : "0000000000000000";
                    }
                    catch
                    {
                        return "0000000000000000";
                    }
                }
            }
            /// <summary>
            /// A new one-entry list is built on each read, so an EzConfig device always reports
            /// exactly its one address.
            /// </summary>
            public override List<(string IPAddress, string MacAddress, string ProdCode)> IPList =>
                new List<(string IPAddress, string MacAddress, string ProdCode)>
                {
                    (IPAddress, MacAddress, ProdCode)
                };
            #endregion
        }

        public class DeviceInfoQip : DeviceInfoBase
        {
            #region Fields
            private string _ipAddress;
            private string _macAddress;
            #endregion

            #region Constructor
            public DeviceInfoQip(ScanInfo scanInfo)
            {
                this.ScanInfo = scanInfo;
                // If NetworkInfo is empty, FirstOrDefault gives a default tuple whose strings are
                // null, and the equality guard in the IPAddress setter then leaves both fields
                // null.
                var firstInfo = ScanInfo.NetworkInfo.FirstOrDefault();
                this.IPAddress = firstInfo.ip;
                // The IPAddress setter has already set the same MAC from the first entry, so this
                // assignment is normally a no-op because of its equality guard.
                this.MacAddress = firstInfo.macAddress;

                this.Comment = ScanInfo.Comment;
            }
            #endregion

            #region Properties
            public SolsaVel.Communication.Qip.ScanInfo ScanInfo { get; private set; }
            public override string IPAddress
            {
                get
                {
                    return _ipAddress;
                }
                set
                {
                    if (value == _ipAddress)
                    {
                        return;
                    }
                    _ipAddress = value;
                    // Takes the MAC of the first entry whose ip matches; if none matches, the
                    // default tuple sets MacAddress to null.
                    this.MacAddress = ScanInfo.NetworkInfo.FirstOrDefault(x => x.ip == _ipAddress).macAddress;
                    OnPropertyChanged(nameof(IPAddress));
                }
            }
            public override string Description => ScanInfo.Description;
            public override string Device => ScanInfo.DeviceName;
            public override string MacAddress
            {
                get
                {
                    return _macAddress;
                }
                set
                {
                    if (value == _macAddress)
                    {
                        return;
                    }
                    _macAddress = value;
                    OnPropertyChanged(nameof(MacAddress));
                }
            }
            public override string ProdCode => ScanInfo.ProductCode;
            /// <summary>
            /// Returns the list held by ScanInfo itself, so changes made through it change the scan
            /// record.
            /// </summary>
            public override List<(string IPAddress, string MacAddress, string ProdCode)> IPList => this.ScanInfo.NetworkInfo;
            #endregion
        }

        public abstract class DeviceInfoBase : PropertyObservable
        {
            #region Fields
            private bool _isActive;
            #endregion

            #region Constructor
            public DeviceInfoBase()
            {
            }
            #endregion

            #region Properties
            public virtual string IPAddress { get; set; }
            /// <summary>
            /// Raises a change notification on every set, even when the value has not changed.
            /// </summary>
            public bool IsActive
            {
                get
                {
                    return _isActive;
                }
                set
                {
                    _isActive = value;
                    OnPropertyChanged(nameof(IsActive));
                }
            }
            public virtual string Description { get; set; }
            public virtual string Device { get; set; }
            public virtual string MacAddress { get; set; }
            [Browsable(false)]
            public virtual string ProdCode { get; }
            [Browsable(false)]
            public virtual List<(string IPAddress, string MacAddress, string ProdCode)> IPList { get; }
            /// <summary>
            /// Copied from the scan record in each subclass constructor; it raises no change
            /// notification.
            /// </summary>
            public string Comment { get; set; }
            #endregion
        }
        #endregion

        #region Constructors
        public Form_Scan_Device_ViewModel()
        {
            this.Init();
        }
        #endregion

        #region Properties
        public string Adapter
        {
            get
            {
                return _adapter;
            }
            set
            {
                _adapter = value;
                // Only AdapterIP is announced, because a bound IP display depends on the selected
                // adapter.
                OnPropertyChanged(nameof(Form_Scan_Device_ViewModel.AdapterIP));
            }
        }
        public string AdapterIP
        {
            get
            {
                if (AdapaterList.Any())
                {
                    // Takes the first interface whose description matches, then its first IPv4
                    // unicast address; a missing interface or no IPv4 address gives an empty
                    // string.
                    return _networkInterfaces.FirstOrDefault(x => x.Description == this.Adapter)
                        ?.GetIPProperties()
                        .UnicastAddresses
                        .FirstOrDefault(x => x.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        ?.Address
                        .ToString() ?? string.Empty;
                }
                return string.Empty;
            }
        }
        public IEnumerable<string> TypeList { get; private set; }
        public IEnumerable<string> AdapaterList { get; private set; }
        /// <summary>
        /// A BindingList raises list-changed events, so a bound grid updates when devices are added
        /// or removed.
        /// </summary>
        public BindingList<DeviceInfoBase> DeviceInfoList { get; private set; }
        #endregion

        #region Methods
        private void Init()
        {
            this._networkInterfaces = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                                                                                     .Where(x => x.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up &&
                                                                                                 x.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback);
            this.DeviceInfoList = new BindingList<DeviceInfoBase>();
            this.AdapaterList = _networkInterfaces.Select(x => x.Description);
            // Selects the first adapter by default; with no active adapter this is null, and
            // AdapterIP returns an empty string.
            this.Adapter = this.AdapaterList.FirstOrDefault();
        }
        #endregion
    }
}

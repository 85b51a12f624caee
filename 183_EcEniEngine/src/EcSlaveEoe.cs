/*
 * Edits a slave's Ethernet-over-EtherCAT settings. Create flags EEoe on the slave when its mailbox
 * information has an EoE section. Read copies those values and the EoE init commands into
 * _slave.EoeData, filling in default MAC bytes when no user-defined MAC is set. Write copies a
 * settings object back into the slave configuration and calls UpdateDependencies. Static helpers
 * build, format and parse 6-byte MAC addresses. EcEniSlaveInitCmd is the base for init commands,
 * with two-letter transition codes, list text and a hash value.
 */
using EcEniEngine;
using EcEniEngine.EniGenerator;
using DraneZa.Logger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;

namespace EcEniEngine
{
    /// <summary>
    /// Read writes into _slave.EoeData rather than into this instance's Settings and InitCmds
    /// properties.
    /// </summary>
    public class EcEniSlaveEoe
    {
        private readonly EcEniSlave _slave;
        /// <summary>
        /// The explicit values are numeric frame-type codes; EUnknown (-1) lies outside them.
        /// </summary>
        public enum EEoeFrameType
        {
            EUnknown = -1,
            EFragmentRequest = 0x0,
            ETimestampResponse = 0x1,
            EIpParameterRequest = 0x2,
            ESetMacAddressFilterRequest = 0x4,
        }
        /// <summary>
        /// Set only by the constructor; callers change its members rather than replacing it.
        /// </summary>
        public EoeSettings Settings { get; private set; }
        public ReadOnlyCollection<InitCmd> InitCmds { get; set; }

        /// <summary>
        /// CTor is declared private because Create() must be used for instance creation
        /// </summary>
        /// <param name="slave">the slave</param>
        private EcEniSlaveEoe(EcEniSlave slave)
        {
            _slave = slave;
            InitCmds = new List<InitCmd>().AsReadOnly();
            Settings = new EoeSettings();
        }

        /// <summary>
        /// Factory method to create a EcEniSlaveEoe instance
        /// </summary>
        /// <param name="slave">the slave</param>
        /// <returns>slave EOE instance; null in case of error</returns>
        public static EcEniSlaveEoe Create(EcEniSlave slave)
        {
            // AssertArgument returns true when the check fails, so a null slave yields null.
            if (InternalError.AssertArgument(null != slave, "EcSlaveEoe: slave is null!"))
                return null;

            EcEniSlaveEoe eoe = new EcEniSlaveEoe(slave);

            // NULL cannot be returned here, because already before EOE information has been checked
            if (null == slave.SlaveConfig.Information.Mailbox)
                return eoe;
            if (null == slave.SlaveConfig.Information.Mailbox.Eoe)
                return eoe;

            // Reached only when both Mailbox and Mailbox.Eoe exist; otherwise the wrapper is still
            // returned, just without the EEoe flag.
            slave.Features.Add(EcEniSlave.EFeature.EEoe);
            return eoe;
        }

        /// <summary>
        /// Read all data from EcSlaveData and update instance
        /// </summary>
        public void Read()
        {
            // Requires Mailbox.Eoe to be non-null, as every line below dereferences it.
            EoeSettings settings = _slave.EoeData.Settings;
            settings.MacAddress = _slave.SlaveConfig.Information.Mailbox.Eoe.MacAddress; //array copy by reference
            settings.UserdefinedMacAddress = _slave.SlaveConfig.Information.Mailbox.Eoe.UserdefinedMacAddress;
            settings.TimeStampSupported = _slave.SlaveConfig.Information.Mailbox.Eoe.TimeStampSupported;
            settings.VirtualSwitchPortEnabled = _slave.SlaveConfig.Information.Mailbox.Eoe.VirtualSwitchPortEnabled;
            settings.DnsName = _slave.SlaveConfig.Information.Mailbox.Eoe.DnsName;

            settings.IpAddressAssigned = _slave.SlaveConfig.Information.Mailbox.Eoe.IpAddressAssigned;
            settings.EoESetIpRequest = _slave.SlaveConfig.Information.Mailbox.Eoe.EoESetIpRequest;


            settings.IpAddress = _slave.SlaveConfig.Information.Mailbox.Eoe.IpAddress;
            settings.SubnetMask = _slave.SlaveConfig.Information.Mailbox.Eoe.SubnetMask;
            settings.DefaultGateway = _slave.SlaveConfig.Information.Mailbox.Eoe.DefaultGateway;
            settings.DnsServerIpAddress = _slave.SlaveConfig.Information.Mailbox.Eoe.DnsServerIpAddress;

            if(!settings.UserdefinedMacAddress) //if no user data available then generate it from station address
            {
                // settings.MacAddress is the configuration's own array, so generating bytes here
                // also changes the MAC stored in the slave configuration.
                GenerateDefaultMacAddress(_slave.SlaveConfig.Settings.PhysAddr, settings.MacAddress);
            }

            // init commands
            if (null != _slave.SlaveConfig.Dependency.Mailbox.Eoe.EoEInitCommands)
            {
                // Runs only when the command list exists; otherwise _slave.EoeData.InitCmds keeps
                // its previous value. Commands without Information are skipped.
                List<InitCmd> initCmds = new List<InitCmd>();
                foreach (var initCmd in _slave.SlaveConfig.Dependency.Mailbox.Eoe.EoEInitCommands)
                {
                    if (null == initCmd.Information)
                        continue;

                    EcInfoEoeInitCommand ecInitCmd = initCmd.Information;
                    InitCmd newInitCmd = new InitCmd()
                    {
                        Fixed = ecInitCmd.Fixed,
                        Data = ecInitCmd.Data,
                        Comment = ecInitCmd.Comment,
                    };
                    foreach (var ecTrans in ecInitCmd.Transition)
                    {
                        // The cast goes by numeric value, so the source numbering must line up
                        // with ETransition's order, where EUndef is 0.
                        newInitCmd.Transition.Add((EcEniSlaveInitCmd.ETransition)ecTrans);
                    }
                    initCmds.Add(newInitCmd);
                }
                _slave.EoeData.InitCmds = initCmds.AsReadOnly();
            }
        }

        /// <summary>
        /// Write all relevan data field back to EcSlaveData data
        /// </summary>
        /// <param name="eoe">new eoe data</param>
        public bool Write(EoeSettings eoe)
        {
            // Only Mailbox is checked; Mailbox.Eoe is dereferenced below and must exist. A false
            // result leaves the configuration unchanged.
            if (null == _slave.SlaveConfig.Information.Mailbox)
                return false;

            // The bytes are copied into the existing array, so everything that holds a reference
            // to it, such as settings filled by Read, sees the new address. The target must be at
            // least as long as eoe.MacAddress.
            for (int i = 0; i < eoe.MacAddress.Length; i++)
                _slave.SlaveConfig.Information.Mailbox.Eoe.MacAddress[i] = eoe.MacAddress[i]; //array copy by value (should not be overwritten completely)
            _slave.SlaveConfig.Information.Mailbox.Eoe.UserdefinedMacAddress = eoe.UserdefinedMacAddress;
            _slave.SlaveConfig.Information.Mailbox.Eoe.TimeStampSupported = eoe.TimeStampSupported;
            _slave.SlaveConfig.Information.Mailbox.Eoe.VirtualSwitchPortEnabled = eoe.VirtualSwitchPortEnabled;
            _slave.SlaveConfig.Information.Mailbox.Eoe.DnsName = eoe.DnsName;

            _slave.SlaveConfig.Information.Mailbox.Eoe.IpAddressAssigned = eoe.IpAddressAssigned;
            _slave.SlaveConfig.Information.Mailbox.Eoe.EoESetIpRequest = eoe.EoESetIpRequest;

            _slave.SlaveConfig.Information.Mailbox.Eoe.IpAddress = eoe.IpAddress;
            _slave.SlaveConfig.Information.Mailbox.Eoe.SubnetMask = eoe.SubnetMask;
            _slave.SlaveConfig.Information.Mailbox.Eoe.DefaultGateway = eoe.DefaultGateway;
            _slave.SlaveConfig.Information.Mailbox.Eoe.DnsServerIpAddress = eoe.DnsServerIpAddress;

            // Called once, after all fields are stored, so dependent data is rebuilt from the
            // complete new state.
            _slave.Device.UpdateDependencies();
            return true;
        }

        /// <summary>
        /// generates a mac address based on user data or on station address data 
        /// </summary>
        /// <param name="physAddr">station address</param>
        /// <param name="macAddress">return value (out)</param>
        public static void GenerateDefaultMacAddress(uint physAddr, byte[] macAddress)
        {
            // Only an existing 6-byte array is accepted; otherwise the method returns and leaves
            // macAddress unchanged.
            if (InternalError.AssertArgument((null != macAddress) && (6 == macAddress.Length),
                                                                "EcEniSlaveEoe.GenerateDefaultMacAddress(): macAddress is invalid"))
                return;

            // Only bytes 0, 4 and 5 are written, and bytes 1 to 3 keep their values. Station
            // address 0x03E9 in a zeroed array gives 02 00 00 00 03 E9. Bits above the low 16 of
            // physAddr are ignored.
            macAddress[0] = 0x2;
            macAddress[4] = (byte)((physAddr & 0xff00) >> 8);
            macAddress[5] = (byte)(physAddr & 0x00ff);
        }

        /// <summary>
        /// Converts mac address byte sequence to string
        /// </summary>
        /// <param name="macAddress">mac address data sequence</param>
        /// <returns>string representation</returns>
        public static string MacAddressToString(byte[] macAddress)
        {
            if (InternalError.AssertArgument((null != macAddress) && (6 == macAddress.Length),
                                                    "EcEniSlaveEoe.MacAddressToString(): macAddress is invalid"))
                return "";

            // Two upper-case hex digits per byte, separated by spaces; {0x02,0,0,0,0x03,0xE9}
            // gives "02 00 00 00 03 E9", and an invalid array gives "".
            return String.Format("{0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2}",
                                                macAddress[0], macAddress[1], macAddress[2], macAddress[3], macAddress[4], macAddress[5]);
        }

        /// <summary>
        /// Converts string mac address representation to byte array
        /// </summary>
        /// <param name="macAddressAsString">string representation</param>
        /// <returns>mac address data sequence</returns>
        public static byte[] MacAddressFromString(string macAddressAsString)
        {
            // Null or empty input yields null rather than an array.
            if (InternalError.AssertArgument((!String.IsNullOrEmpty(macAddressAsString)),
                                                    "EcEniSlaveEoe.MacAddressFromString(): macAddressAsString is null"))
                return null;

            byte[] macAddress = new byte[6];
            // Empty entries are removed, so repeated spaces between bytes do no harm.
            string[] strBytes = macAddressAsString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Tokens beyond the sixth are ignored.
            for (int i = 0; i < strBytes.Length && i < macAddress.Length; i++)
            {
                uint tmpByte;
                // Each token is read as hex. A token that fails to parse leaves its byte 0, and a
                // value above 0xFF keeps only its low byte ("1FF" gives 0xFF). Fewer than six
                // tokens leave the rest 0, and colon-separated text forms one unparseable token,
                // giving all zeros.
                if (UInt32.TryParse(strBytes[i], NumberStyles.AllowHexSpecifier, null, out tmpByte))
                {
                    macAddress[i] = (byte)tmpByte;
                }
            }
            return macAddress;
        }

        /// <summary>
        /// Exposes the init-command list through the IItemList interface by index and count; Get
        /// passes out-of-range indexes on to the ReadOnlyCollection indexer.
        /// </summary>
        public class ItemListInitCmd : EcListHelper.IItemList
        {
            private readonly ReadOnlyCollection<InitCmd> _list;

            public ItemListInitCmd(ReadOnlyCollection<InitCmd> list)
            {
                // Unlike the Create methods, this constructor throws when AssertListArgument
                // reports a failure instead of returning a value.
                if (InternalError.AssertListArgument(list, "EcEniSlaveEoe.ItemListInitCmd: list is null!"))
                    throw new ArgumentNullException("list");
                _list = list;
            }

            public EcListHelper.IItem Get(int idx)
            {
                return _list[idx];
            }

            public int Size()
            {
                return _list.Count;
            }
        }

        /// <summary>
        /// Adds the Fixed flag to the base command; Read copies it from the EoE command
        /// information.
        /// </summary>
        public class InitCmd : EcEniSlaveInitCmd
        {
            public bool Fixed { get; set; }

            public override string ToListItem()
            {
                // A non-empty comment replaces the whole base text, transitions and data included.
                return string.IsNullOrEmpty(Comment) ? base.ToListItem() : Comment;
            }

            public override int ToHashItem()
            {
                // The base hash is turned to decimal text, "True" or "False" is appended and the
                // result is hashed again, so two commands differing only in Fixed get different
                // inputs.
                string hashItem = "";
                hashItem += base.ToHashItem().ToString();
                hashItem += Fixed.ToString();
                return hashItem.GetHashCode();
            }
        }

        /// <summary>
        /// Used both as what Read fills from the slave configuration and as what Write copies back
        /// into it.
        /// </summary>
        public class EoeSettings
        {
            public bool IpAddressAssigned { get; set; }
            public bool VirtualMacAddressAssigned { get; set; }
            public bool TimeStampSupported { get; set; }
            public bool VirtualSwitchPortEnabled { get; set; }
            public bool EoESetIpRequest { get; set; }

            public bool UserdefinedMacAddress { get; set; }
            public byte[] MacAddress { get; set; }

            public IPAddress IpAddress { get; set; }
            public IPAddress SubnetMask { get; set; }
            public IPAddress DefaultGateway { get; set; }
            public IPAddress DnsServerIpAddress { get; set; }
            public string DnsName { get; set; }
        }
    }

    /// <summary>
    /// Base for init commands: it keeps transitions, raw data and a comment, and provides list text
    /// and a hash built from them.
    /// </summary>
    public class EcEniSlaveInitCmd : EcListHelper.IItem
    {
        public enum EType
        {
            ECoe = 0,
            EAoe = 1,
            EFoe = 2,
            EEoe = 3
        }
        /// <summary>
        /// EUndef comes first and so has value 0; it is what Parse returns for unknown text.
        /// </summary>
        public enum ETransition
        {
            EUndef,
            EIp,
            EPs,
            EPi,
            ESp,
            ESo,
            ESi,
            EOs,
            EOp,
            EOi,
            EIb,
            EBi,
            EIi,
            EPp,
            ESs
        }
        public class ETransitionHelper
        {
            /// <summary>
            /// Values without a case, EUndef included, give "??".
            /// </summary>
            public static string GetName(ETransition input)
            {
                switch (input)
                {
                    case ETransition.EIp:
                        return "IP";
                    case ETransition.EPs:
                        return "PS";
                    case ETransition.EPi:
                        return "PI";
                    case ETransition.ESp:
                        return "SP";
                    case ETransition.ESo:
                        return "SO";
                    case ETransition.ESi:
                        return "SI";
                    case ETransition.EOs:
                        return "OS";
                    case ETransition.EOp:
                        return "OP";
                    case ETransition.EOi:
                        return "OI";
                    case ETransition.EIb:
                        return "IB";
                    case ETransition.EBi:
                        return "BI";
                    case ETransition.EIi:
                        return "II";
                    case ETransition.EPp:
                        return "PP";
                    case ETransition.ESs:
                        return "SS";
                    default:
                        return "??";
                }
            }

            /// <summary>
            /// Matching is exact and case-sensitive: "IP" gives EIp, while "ip" or "??" gives
            /// EUndef.
            /// </summary>
            public static ETransition Parse(string value)
            {
                switch (value)
                {
                    case "IP":
                        return ETransition.EIp;
                    case "PS":
                        return ETransition.EPs;
                    case "PI":
                        return ETransition.EPi;
                    case "SP":
                        return ETransition.ESp;
                    case "SO":
                        return ETransition.ESo;
                    case "SI":
                        return ETransition.ESi;
                    case "OS":
                        return ETransition.EOs;
                    case "OP":
                        return ETransition.EOp;
                    case "OI":
                        return ETransition.EOi;
                    case "IB":
                        return ETransition.EIb;
                    case "BI":
                        return ETransition.EBi;
                    case "II":
                        return ETransition.EIi;
                    case "PP":
                        return ETransition.EPp;
                    case "SS":
                        return ETransition.ESs;
                    default:
                        return ETransition.EUndef;
                }
            }
        }

        public List<ETransition> Transition { get; set; } //1..x
        public byte[] Data { get; set; }
        public string Comment { get; set; }

        public EcEniSlaveInitCmd()
        {
            Transition = new List<ETransition>();
        }

        public static string TransitionToStr(List<ETransition> transition)
        {
            if (transition == null)
                return null;
                        
            // Codes are joined without separators, so [EIp, EPs] gives "IPPS"; an empty list gives
            // "" and a null list gives null.
            return "" + transition.Aggregate("", (current, trans) => current + ETransitionHelper.GetName(trans));
        }


        public virtual string ToListItem()
        {
            // The format is transitions:data:comment; with no comment the text ends in a colon,
            // for example "IPPS:<data>:".
            string str = "";
            str += TransitionToStr(Transition);
            str += ":" + EcTypeConverter.ConvertByteArrayToString(Data);
            str += ":" + (string.IsNullOrEmpty(Comment) ? "" : Comment);
            return str;
        }

        public virtual int ToHashItem()
        {
            // Uses the same parts as ToListItem but without separators, so the hash does not
            // depend on the colons.
            string hashItem = "";
            hashItem += TransitionToStr(Transition);
            hashItem += EcTypeConverter.ConvertByteArrayToString(Data);
            hashItem += string.IsNullOrEmpty(Comment) ? "" : Comment;
            return hashItem.GetHashCode();
        }

        public override string ToString()
        {
            // Can return null when no comment is set; derived types keep this behaviour unless
            // they override it.
            return Comment;
        }
    }
}

/*
 * Models one EtherNet/IP device node built from its EDS description. The constructor resolves the
 * EDS by device id, falling back to a general-device EDS, and derives the name, icon,
 * "major.minor" version, port list and parameter items from it. SetDeviceParameter merges
 * parameters from the EDS Groups and Params sections into one list and marks which ones can be
 * communicated. Reload looks the EDS up again from the current identity and rebuilds the node,
 * keeping existing ports by index. Clone copies through a private constructor that carries port
 * addresses and parameter set values over by position, and going offline turns every LED off.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Interface.EIP;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    /// <summary>
    /// Observable node whose state is derived from EdsInfo; every path that sets EdsInfo (both
    /// constructors and Reload) ends by calling SetDeviceParameter so the parameter list matches
    /// it.
    /// </summary>
    public class EtherNetIP : PropertyObservable
    {
        private string _userDefineName;
        private RunLedLightState _runLightState;
        private ErrorLedLightState _errorLightState;
        private MsLedLightState _msLightState;
        private NsLedLightState _nsLightState;
        private EipModuleState _moduleState;
        private MyResult _moduleOnlineState;

        /// <summary>
        /// Builds the node for a device id. If neither the id's EDS nor the general-device EDS is
        /// found, EdsInfo stays null and the name, ports, image and version stay unset, so
        /// VersionList then holds one null entry.
        /// </summary>
        public EtherNetIP(int deviceId)
        {
            this.Raise_UserDefineNameChangeNotify = new MyEventHandler<string>();

            #region EDS
            this.EdsInfo = DiaReader.GetEdsInfo(deviceId);
            if (this.EdsInfo is null)
            {
                this.EdsInfo = DiaReader.GetGeneralDeviceEdsInfo();
            }

            bool isSupportParameterBackup = false;
            if (!(this.EdsInfo is null))
            {
                this.ModuleName = this.EdsInfo.Device.ProdName;
                isSupportParameterBackup = EdsReader.IsSupportParameterBackup(this.EdsInfo);

                this.DataExchangeBehavior = new DataExchangeBehavior();
                // The port count depends only on the EDS classification and TCP/IP interface
                // class; see InitialPortList.
                this.InitialPortList();

                this.Image = this.EdsInfo.Basic.NetworkIcon;
                // For example, MajRev 2 and MinRev 1 give "2.1". This string is also the only
                // entry VersionList gets below.
                this.Version = $"{this.EdsInfo.Device.MajRev}.{this.EdsInfo.Device.MinRev}";
                this._userDefineName = string.Empty;

                //Update EDS available Version list
                var edsVersions = EdsReader.GetEdsVersionList(
                    this.EdsInfo.Device.VendCode,
                    this.EdsInfo.Device.ProdType,
                    this.EdsInfo.Device.ProdCode);

                // Set only when the EDS library holds more than one version for the same vendor,
                // product type and product code; a single match leaves it false.
                if (edsVersions.Any() && edsVersions.Count() > 1)
                {
                    this.IsExistOtherVersionDevice = true;
                }
            }
            #endregion

            this.VersionList = new() { this.Version };
            // Backup and restore settings exist only when the EDS supports parameter backup;
            // otherwise the property is null, and callers must check for that.
            this.ParameterBackupRestoreSettings = isSupportParameterBackup ? new() : null;
            // Must run after EdsInfo is final, because it rebuilds DeviceParamGroupNames and
            // DeviceParameterValue from it.
            this.SetDeviceParameter();
        }

        /// <summary>
        /// Copy constructor behind Clone. It shares the source's EdsInfo, builds fresh port objects
        /// and a fresh DataExchangeBehavior, and starts with an empty user-defined name instead of
        /// copying the source's name.
        /// </summary>
        private EtherNetIP(EtherNetIP etherNetIP)
        {
            this.Raise_UserDefineNameChangeNotify = new MyEventHandler<string>();

            this.EdsInfo = etherNetIP.EdsInfo;
            bool isSupportParameterBackup = false;

            if (!(this.EdsInfo is null))
            {
                this.ModuleName = this.EdsInfo.Device.ProdName;
                isSupportParameterBackup = EdsReader.IsSupportParameterBackup(this.EdsInfo);

                this.DataExchangeBehavior = new DataExchangeBehavior();

                // The port count is capped by the interface class's MaxInst when that class is
                // present, and by the source's port count otherwise. For example, MaxInst 1 with
                // two source ports copies only the first port.
                ushort maxInst = this.EdsInfo.TcpIpInterfaceClass?.MaxInst ?? (ushort)etherNetIP.PortList.Count();
                List<PortEtherNetIp> ports = new();
                for (int i = 0; i < maxInst && i < etherNetIP.PortList.Count(); i++)
                {
                    // The clone keeps each port's IpAddress but renumbers ids from 0 to MaxInst-1,
                    // or over the source's ports when the interface class is missing. The source
                    // PortList is read by index, and only entries it holds are copied.
                    var port = new PortEtherNetIp(etherNetIP.PortList.ElementAt(i).IpAddress)
                    {
                        Id = i,
                    };
                    ports.Add(port);
                }

                this._userDefineName = string.Empty;
                this.PortList = ports;

                this.Image = this.EdsInfo.Basic.NetworkIcon;
                this.Version = $"{this.EdsInfo.Device.MajRev}.{this.EdsInfo.Device.MinRev}";
                // Copied from the source instead of being queried again from the EDS library.
                this.IsExistOtherVersionDevice = etherNetIP.IsExistOtherVersionDevice;
            }

            this.VersionList = new() { this.Version };
            this.ParameterBackupRestoreSettings = isSupportParameterBackup ? new() : null;
            this.SetDeviceParameter();

            // Values are copied by position. This relies on SetDeviceParameter producing the same
            // items in the same order from the shared EdsInfo. Each clone item takes the source
            // item's SetValue as its new value.
            for (var i = 0; i < this.DeviceParameterValue.Count(); i++)
            {
                this.DeviceParameterValue.ElementAt(i).SetNewValue(
                    etherNetIP.DeviceParameterValue.ElementAt(i).SetValue);
            }
        }

        /// <summary>
        /// Handler raised with the new name on every assignment to UserDefineName.
        /// </summary>
        public MyEventHandler<string> Raise_UserDefineNameChangeNotify { get; }

        public IEdsInfo EdsInfo { get; private set; }

        public DataExchangeBehavior DataExchangeBehavior { get; set; }

        public string ModuleName { get; private set; }

        /// <summary>
        /// The setter has no equality check, so every assignment, even of the same text, first
        /// invokes Raise_UserDefineNameChangeNotify and then raises PropertyChanged. Constructors
        /// and Reload write the backing field directly, so they raise neither.
        /// </summary>
        public string UserDefineName
        {
            get => this._userDefineName;
            set
            {
                this._userDefineName = value;
                this.Raise_UserDefineNameChangeNotify.Invoke(this._userDefineName);
                this.OnPropertyChanged(nameof(this.UserDefineName));
            }
        }

        public string Version { get; set; }

        public bool IsExistOtherVersionDevice { get; private set; }

        public List<string> VersionList { get; set; }

        public IEnumerable<PortEtherNetIp> PortList { get; private set; }

        public Image Image { get; private set; }

        public IEnumerable<string> DeviceParamGroupNames { get; private set; }

        public IEnumerable<IDeviceParameterItem> DeviceParameterValue { get; private set; }

        public ParameterBackupRestore_Qip ParameterBackupRestoreSettings { get; private set; }

        //LED
        public RunLedLightState RunLightState
        {
            get => this._runLightState;
            set
            {
                // This setter and the other three LED setters notify only on an actual change, so
                // repeated writes of the same state raise nothing.
                if (this._runLightState != value)
                {
                    this._runLightState = value;
                    this.OnPropertyChanged(nameof(this.RunLightState));
                }
            }
        }

        public ErrorLedLightState ErrorLightState
        {
            get => this._errorLightState;
            set
            {
                if (this._errorLightState != value)
                {
                    this._errorLightState = value;
                    this.OnPropertyChanged(nameof(this.ErrorLightState));
                }
            }
        }

        public MsLedLightState MsLightState
        {
            get => this._msLightState;
            set
            {
                if (this._msLightState != value)
                {
                    this._msLightState = value;
                    this.OnPropertyChanged(nameof(this.MsLightState));
                }
            }
        }

        public NsLedLightState NsLightState
        {
            get => this._nsLightState;
            set
            {
                if (this._nsLightState != value)
                {
                    this._nsLightState = value;
                    this.OnPropertyChanged(nameof(this.NsLightState));
                }
            }
        }

        //LED
        public EipModuleState ModuleState
        {
            get => this._moduleState;
            set
            {
                if (this._moduleState != value)
                {
                    this._moduleState = value;
                    // Going offline turns all four LEDs off before ModuleState itself is
                    // announced, so listeners see the LED changes first. Each LED notifies only if
                    // it was not already off.
                    if (this._moduleState == EipModuleState.Offline)
                    {
                        this.ResetAllLedLight();
                    }
                    this.OnPropertyChanged(nameof(this.ModuleState));
                }
            }
        }

        public MyResult ModuleOnlineState
        {
            get => this._moduleOnlineState;
            set
            {
                // The value is always stored, but PropertyChanged fires only while ModuleState is
                // Online. A value set while offline is kept without notifying anyone.
                this._moduleOnlineState = value;
                if (this.ModuleState == EipModuleState.Online)
                {
                    this.OnPropertyChanged(nameof(this.ModuleOnlineState));
                }
            }
        }

        /// <summary>
        /// Returns four flags for the remote run-mode and LED features of the device kind named by
        /// the EDS. The checks run in order and the first matching kind wins, so a device matched
        /// by two checks gets the earlier result. A device that matches no check gets all four
        /// flags false.
        /// </summary>
        public (bool IsSupportRemoteTriggerRunModeChange, bool IsSupportLedRemain, bool isSupportErrorLedLong, bool isSupportMsLedSteady) GetSupportLight()
        {
            if (this.EdsInfo.IsAh10enV1_1())
            {
                return (false, false, true, true);
            }

            if (this.EdsInfo.IsAh10enV2_1() || this.EdsInfo.IsAsCpu_ASFen02())
            {
                return (true, true, true, true);
            }

            if (this.EdsInfo.IsAsRtu())
            {
                return (true, false, true, true);
            }

            if (this.EdsInfo.IsAhRtu())
            {
                return (false, false, true, true);
            }

            if (this.EdsInfo.IsGeneralDevice())
            {
                return (false, false, false, false);
            }

            if (this.EdsInfo.IsPlc())
            {
                return (true, true, false, false);
            }

            if (this.EdsInfo.IsVfd()
                || this.EdsInfo.IsDvs103I02CDLR()
                || this.EdsInfo.IsIfd9506())
            {
                return (false, false, true, true);
            }

            return (false, false, false, false);
        }

        public EtherNetIP Clone() => new EtherNetIP(this);

        /// <summary>
        /// Looks up a device id from the current EDS identity (vendor, product type, product code,
        /// major and minor revision) and rebuilds the node from that id's EDS. Returns -1 and
        /// changes nothing when the lookup fails; otherwise it returns the id it found.
        /// </summary>
        public int Reload()
        {
            var device = this.EdsInfo.Basic.Device;
            var result = DiaReader.GetDiaDeviceIdByEipIdentity(
                device.VendCode, device.ProdType, device.ProdCode, device.MajRev, device.MinRev);
            if (!result.Result)
            {
                return -1;
            }

            // If this returns null, the block below is skipped and the old ports, name and image
            // stay. VersionList is still rebuilt from the old Version, and the backup settings
            // become null.
            this.EdsInfo = DiaReader.GetEdsInfo(result.ReturnValue);

            bool isSupportParameterBackup = false;
            if (!(this.EdsInfo is null))
            {
                this.ModuleName = this.EdsInfo.Device.ProdName;
                isSupportParameterBackup = EdsReader.IsSupportParameterBackup(this.EdsInfo);
                this.DataExchangeBehavior = new DataExchangeBehavior();

                List<PortEtherNetIp> ports = new();
                // Existing ports are kept by index with their ids and addresses, and missing ones
                // are added with Id equal to their index. Ports past MaxInst are dropped. For
                // example, one old port and MaxInst 3 give the old port plus new ports with Id 1
                // and 2. Without a TCP/IP interface class, the port list becomes empty.
                if (!(this.EdsInfo.TcpIpInterfaceClass is null))
                {
                    ushort maxInst = this.EdsInfo.TcpIpInterfaceClass.MaxInst;
                    for (int i = 0; i < maxInst; i++)
                    {
                        var port = this.PortList.ElementAtOrDefault(i);
                        if (!(port is null))
                        {
                            ports.Add(port);
                        }
                        else
                        {
                            port = new PortEtherNetIp()
                            {
                                Id = i,
                            };
                            ports.Add(port);
                        }
                    }
                }

                this.PortList = ports;
                this.Image = this.EdsInfo.Basic.NetworkIcon;
                this.Version = $"{this.EdsInfo.Device.MajRev}.{this.EdsInfo.Device.MinRev}";
                // Written to the field, so the name is cleared without raising the rename
                // notification.
                this._userDefineName = string.Empty;
            }

            // ParameterBackupRestoreSettings is replaced, so earlier backup settings are lost.
            // SetDeviceParameter also builds new parameter items in place of the old ones.
            this.VersionList = new() { this.Version };
            this.ParameterBackupRestoreSettings = isSupportParameterBackup ? new() : null;
            this.SetDeviceParameter();

            return result.ReturnValue;
        }

        /// <summary>
        /// Returns the parameters of one EDS group in that group's own order. When groupName is the
        /// all-parameter label, it returns every parameter sorted numerically by No.
        /// </summary>
        public List<IDeviceParameterItem> GetDeviceParametersByGroupName(string groupName)
        {
            List<IDeviceParameterItem> results = new();

            if (groupName == UserInterface.AllParameter)
            {
                // int.Parse requires every No to be a numeric string. Sorting by number puts "10"
                // after "9", which text sorting would not.
                return this.DeviceParameterValue.OrderBy(x => int.Parse(x.No)).ToList();
            }

            // Only the first group with this name is used. If Groups is null or no group matches,
            // the empty list is returned.
            var groupN = this.EdsInfo.Groups?.GroupList.FirstOrDefault(x => x.GroupNameString == groupName);
            if (groupN is null)
            {
                return results;
            }

            foreach (var item in groupN.ParameterProxyParameterOrVariantList)
            {
                // Only ParamN entries map to parameter items; other proxy or variant entries are
                // skipped.
                if (item.ParameterProxyParameterOrVariantField != Groups_GroupN_ParameterProxyParameterOrVariant.ParamN)
                {
                    continue;
                }

                // Items are matched by comparing their No text with the entry's number, and the
                // first match wins. A number listed in two groups therefore always resolves to the
                // item created for the earlier group.
                var parameter = this.DeviceParameterValue.FirstOrDefault(
                    x => x.No == (item.Member as IParamNBase)?.Number.ToString());
                if (parameter is not null)
                {
                    results.Add(parameter);
                }
            }

            return results;
        }

        /// <summary>
        /// Builds the parameter list in two passes. The first pass takes every ParamN referenced by
        /// a group and tags it with that group's name. The second takes every Params entry not
        /// already listed and gives it an empty group name. An item is active and communicable only
        /// if it passes every check below. When EdsInfo is null, the method does nothing and the
        /// previous lists stay.
        /// </summary>
        private void SetDeviceParameter()
        {
            if (this.EdsInfo is null)
            {
                return;
            }

            List<IDeviceParameterItem> result = new();
            List<string> groupNames = new();

            if (!(this.EdsInfo.Groups is null))
            {
                // 1. Parse all param nos from Groups element
                foreach (var group in this.EdsInfo.Groups.GroupList)
                {
                    // Only ParamN members are taken, and each one is treated as an IParamN.
                    var parameterLists = group.ParameterProxyParameterOrVariantList
                        .Where(x => x.ParameterProxyParameterOrVariantField ==
                        Groups_GroupN_ParameterProxyParameterOrVariant.ParamN)
                        .Select(x => x.Member)
                        .Cast<IParamN>();

                    foreach (var item in parameterLists)
                    {
                        DeviceParameterItem parameterItem = null;
                        // Parameters with an EnumN get the dropdown variant; all others get the
                        // plain item.
                        if (!(item.EnumN is null))
                        {
                            parameterItem = new DeviceParameterItem_DropdownMenu(item, groupName: group.GroupNameString);
                        }
                        else
                        {
                            parameterItem = new DeviceParameterItem(item, groupName: group.GroupNameString);
                        }

                        // Items without a usable link path are made inactive: a link path size of
                        // null or 0 fails, and so does a blank link path with a non-zero size.
                        if ((string.IsNullOrWhiteSpace(item.LinkPath) &&
                            item.LinkPathSize != 0) ||
                            (item.LinkPathSize == null || item.LinkPathSize == 0))
                        {
                            parameterItem.IsSupportCommunication = false;
                            parameterItem.IsActive = false;
                        }
                        else if ((item.Descriptor & 4096) == 4096)
                        {
                            // Any Descriptor with the 4096 bit set fails, whatever its other bits.
                            // For example, 4097 fails and 4095 passes.
                            parameterItem.IsSupportCommunication = false;
                            parameterItem.IsActive = false;
                        }
                        else if (!this.IsSupportableDataType((int)item.DataType))
                        {
                            // Only the data type codes listed in IsSupportableDataType pass.
                            parameterItem.IsSupportCommunication = false;
                            parameterItem.IsActive = false;
                        }
                        else if (result.Any(x => x.IParamN.Number == item.Number))
                        {
                            // When an earlier group already listed this number, that first item
                            // stays active. This later copy is still added, but inactive, under
                            // its own group name.
                            parameterItem.IsSupportCommunication = false;
                            parameterItem.IsActive = false;
                        }
                        else
                        {
                            parameterItem.IsSupportCommunication = true;
                            parameterItem.IsActive = true;
                        }

                        // Group names are collected in first-seen order without duplicates. A
                        // group contributes its name only if it references at least one ParamN.
                        if (!groupNames.Contains(group.GroupNameString))
                        {
                            groupNames.Add(group.GroupNameString);
                        }
                        result.Add(parameterItem);
                    }
                }
            }

            // 2. Parse all param no from Params element
            if (!(this.EdsInfo.Params is null))
            {
                // An entry already created from a group is skipped, so a parameter listed in both
                // sections keeps its group item and group name.
                foreach (var item in this.EdsInfo.Params.ParameterList)
                {
                    // If already in Result set
                    if (result.Any(x => x.IParamN.Number == item.Number))
                    {
                        continue;
                    }

                    DeviceParameterItem parameterItem = null;
                    if (!(item.EnumN is null))
                    {
                        parameterItem = new DeviceParameterItem_DropdownMenu(item, string.Empty);
                    }
                    else
                    {
                        parameterItem = new DeviceParameterItem(item, string.Empty);
                    }


                    // Same tests as in the group pass, except the duplicate check, which the skip
                    // above already covers.
                    if ((string.IsNullOrWhiteSpace(item.LinkPath) &&
                        item.LinkPathSize != 0) ||
                        (item.LinkPathSize == null || item.LinkPathSize == 0))
                    {
                        parameterItem.IsSupportCommunication = false;
                        parameterItem.IsActive = false;
                    }
                    else if ((item.Descriptor & 4096) == 4096)
                    {
                        parameterItem.IsSupportCommunication = false;
                        parameterItem.IsActive = false;
                    }
                    else if (!this.IsSupportableDataType((int)item.DataType))
                    {
                        parameterItem.IsSupportCommunication = false;
                        parameterItem.IsActive = false;
                    }
                    else
                    {
                        parameterItem.IsSupportCommunication = true;
                        parameterItem.IsActive = true;
                    }

                    result.Add(parameterItem);
                }
            }

            // Both lists are replaced together. DeviceParamGroupNames holds only names from the
            // group pass.
            this.DeviceParamGroupNames = groupNames;
            this.DeviceParameterValue = result;
        }

        /// <summary>
        /// List of data type codes, cast from the parameter's DataType, that may be communicated.
        /// Any other value, including 0, returns false.
        /// </summary>
        private bool IsSupportableDataType(int dataType)
        {
            switch (dataType)
            {
                case 0xC1:
                case 0xC2:
                case 0xC3:
                case 0xC4:
                case 0xC5:
                case 0xC6:
                case 0xC7:
                case 0xC8:
                case 0xC9:
                case 0xD0:
                case 0xD1:
                case 0xD2:
                case 0xD3:
                case 0xD4:
                case 0xDA:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Called from the ModuleState setter when the module goes offline. Each assignment goes
        /// through its property, so it notifies only on a change.
        /// </summary>
        private void ResetAllLedLight()
        {
            this.ErrorLightState = ErrorLedLightState.LightOff;
            this.RunLightState = RunLedLightState.LightOff;
            this.MsLightState = MsLedLightState.LightOff;
            this.NsLightState = NsLedLightState.LightOff;
        }

        /// <summary>
        /// Fills PortList from the EDS. PortList refers to the same list that is filled afterwards,
        /// so ports added below show through it, and an early return leaves it empty instead of
        /// null.
        /// </summary>
        private void InitialPortList()
        {
            List<PortEtherNetIp> ports = new();
            this.PortList = ports;

            // A device with no EtherNetIP entry in any of its classifications gets no ports.
            if (!this.EdsInfo.DeviceClassification.ClasseList
                .SelectMany(x => x.ClassificationList)
                .Any(x => x.ClassificationField == ClassificationField.EtherNetIP))
            {
                return;
            }

            // MaxInst is unsigned, so this test catches an absent class or zero instances. In
            // either case the device still gets one port, with Id 0.
            if (this.EdsInfo.TcpIpInterfaceClass is null
                || this.EdsInfo.TcpIpInterfaceClass.MaxInst <= 0)
            {
                var port = new PortEtherNetIp()
                {
                    Id = 0,
                };
                ports.Add(port);
                return;
            }

            // Decide the EIP port count from TCP/IP interface class instances.
            ushort maxInst = this.EdsInfo.TcpIpInterfaceClass.MaxInst;
            // For example, MaxInst 2 gives ports with Id 0 and 1.
            for (int i = 0; i < maxInst; i++)
            {
                var port = new PortEtherNetIp()
                {
                    Id = i,
                };
                ports.Add(port);
            }
        }
    }
}

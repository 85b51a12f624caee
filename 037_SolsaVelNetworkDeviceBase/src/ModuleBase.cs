/*
 * Wraps one device module's field-bus configuration and converts it for two consumers: the
 * slot-range exchange between AS or AH masters and slaves, and the project-file model. A new Guid
 * is made for each module and handed to its FieldBus, which ties the bus configuration to that
 * module; Clone does the same with a second Guid. GetAsDeviceRange packs the input, output and
 * function-card buffer start registers into an AsSlotConfigData, and the SetDeviceRange overloads
 * write such data back through the two Dlhw setters. GetProjectModule walks the hardware,
 * EtherNet/IP, Modbus, DNP3, IO-Link and function-card data and copies what the project keeps into
 * Project* objects. Almost every method reads FieldBus directly, so it has to be assigned before
 * they run.
 */
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Interface;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// Holds role flags fixed at construction (main module, group master, master node, host series)
    /// beside a FieldBus that can be replaced; the flags are get-only, so a module with other roles
    /// is made through Clone instead of by changing an instance.
    /// </summary>
    public class ModuleBase
    {
        /// <summary>
        /// 使用於 ClassCopy與檔案讀取等
        /// </summary>
        public ModuleBase() { }

        /// <summary>
        /// The Guid is created before FieldBus because FieldBus receives this Id along with the
        /// same role flags; deviceId is passed only to FieldBus and is not kept on the module.
        /// </summary>
        public ModuleBase(int deviceId, ReferenceInt syncId, bool isMainModule, bool isGroupMaster, bool isMasterNode, RoughProductSeries hostDevice)
        {
            Id = Guid.NewGuid();
            SyncId = syncId;
            IsMainModule = isMainModule;
            IsGroupMaster = isGroupMaster;
            IsMasterNode = isMasterNode;
            HostDevice = hostDevice;
            FieldBus = new FieldBus(Id, deviceId, isMainModule, isGroupMaster, isMasterNode, hostDevice);
        }

        /// <summary>
        /// 使用於複製
        /// </summary>
        private ModuleBase(ReferenceInt syncId, bool isMainModule, bool isGroupMaster, bool isMasterNode, RoughProductSeries hostDevice)
        {
            // FieldBus is left unset here; Clone assigns it right after construction, once the new
            // Id exists.
            IsMainModule = isMainModule;
            IsGroupMaster = isGroupMaster;
            IsMasterNode = isMasterNode;
            HostDevice = hostDevice;

            // A fresh Guid, not the source module's, so the copy and its cloned FieldBus form a
            // separate identity.
            Id = Guid.NewGuid();
            SyncId = syncId;
        }

        #region 屬性

        /// <summary>
        /// 同步碼
        /// </summary>
        public ReferenceInt SyncId { get; }

        /// <summary>
        /// 透過 Application.ini 產生的 Guid
        /// 在 PLC 模組才有效
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// PLC工程檔製作端的 ID
        /// 在 PLC 模組才有效
        /// </summary>
        public String PlcId { get; private set; }

        /// <summary>
        /// 現場網路
        /// </summary>
        public virtual FieldBus FieldBus { get; private set; }

        /// <summary>
        /// 群組主站
        /// </summary>
        public bool IsGroupMaster { get; }

        /// <summary>
        /// 主模組
        /// </summary>
        public bool IsMainModule { get; }

        /// <summary>
        /// 群組節點站
        /// </summary>
        public bool IsMasterNode { get; }

        /// <summary>
        /// 系列類別
        /// 例如 AH500PLC CPU
        /// </summary>
        public RoughProductSeries HostDevice { get; }

        /// <summary>
        /// 此 Module 支援的通訊協議清單
        /// 包括 EIP
        /// </summary>
        public IEnumerable<ProtocolType> ProtocolTypeList => FieldBus.GetProtocolTypeList();
        #endregion

        #region 虛擬函式

        /// <summary>
        /// 複製參數
        /// </summary>
        public virtual ModuleBase Clone(ReferenceInt syncId, bool isMainModule, bool isGroupMaster, bool isMasterNode, RoughProductSeries hostDevice)
        {
            // The copy takes its sync id and role flags from the caller; only the field-bus
            // configuration comes from this instance, and PlcId is not carried over.
            ModuleBase clone = new ModuleBase(syncId, isMainModule, isGroupMaster, isMasterNode, hostDevice);

            // FieldBus.Clone receives the copy's new Id, which binds the copied bus configuration
            // to the copy; this is why the private constructor must set Id first.
            clone.FieldBus = FieldBus.Clone(clone.Id);
            return clone;
        }
        #endregion

        #region 公開函式
        /// <summary>
        /// 重新讀取
        /// </summary>
        public void Reload()
        {
            // Both this method and LoadFieldBus only forward to FieldBus, and their result is
            // whatever FieldBus reports.
            FieldBus.Reload();
        }

        /// <summary>
        /// 讀取 Fieldbus
        /// </summary>
        public bool LoadFieldBus(ProtocolType protocolType)
        {
            return FieldBus.LoadFieldBus(protocolType);
        }

        /// <summary>
        /// 在從站與主站之間進行交換，透過此函數可得到訂單站的訂單範圍資訊
        /// 此為 AS 限定函式
        /// </summary>
        public AsSlotConfigData GetAsDeviceRange()
        {
            // ModuleId comes from the DDF machine module code through ConvertHexStringToUInt16.
            // For Version, every dot is removed from CurrentDdfVersion before
            // ConvertHexStringToUInt32 runs, so the version parts are joined into one digit
            // string.
            AsSlotConfigData asSlotConfigData = new AsSlotConfigData
            {
                ModuleId = FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode.ConvertHexStringToUInt16(),
                Version = FieldBus.HardwareConfiguration.CurrentDdfVersion.Replace(".", string.Empty).ConvertHexStringToUInt32()
            };

            // X input fills the X fields and zeroes the DIn pair, D input does the reverse, and
            // any other data type zeroes all four, so at most one pair carries a length. Example:
            // DataType D with StartValue 100 and WordCountFillSize 8 gives DInStartNo 100,
            // DInLength 8, XStartNo 0, XLength 0.
            switch (FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType)
            {
                case DataType.X:
                    // Convert.ToByte throws OverflowException above 255, so an X start and its
                    // length must each fit in a byte; the D start is converted to UInt16 and may
                    // go up to 65535.
                    asSlotConfigData.XStartNo = Convert.ToByte(FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue);
                    asSlotConfigData.XLength = Convert.ToByte(FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize);
                    asSlotConfigData.DInStartNo = 0;
                    asSlotConfigData.DInLength = 0;
                    break;
                case DataType.D:
                    asSlotConfigData.XStartNo = 0;
                    asSlotConfigData.XLength = 0;
                    asSlotConfigData.DInStartNo = Convert.ToUInt16(FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue);
                    asSlotConfigData.DInLength = Convert.ToByte(FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize);
                    break;
                default:
                    asSlotConfigData.XStartNo = 0;
                    asSlotConfigData.XLength = 0;
                    asSlotConfigData.DInStartNo = 0;
                    asSlotConfigData.DInLength = 0;
                    break;
            }

            // The output side follows the input switch, with Y in place of X and DOut in place of
            // DIn.
            switch (FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType)
            {
                case DataType.Y:
                    asSlotConfigData.YStartNo = Convert.ToByte(FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue);
                    asSlotConfigData.YLength = Convert.ToByte(FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize);
                    asSlotConfigData.DOutStartNo = 0;
                    asSlotConfigData.DOutLength = 0;
                    break;
                case DataType.D:
                    asSlotConfigData.YStartNo = 0;
                    asSlotConfigData.YLength = 0;
                    asSlotConfigData.DOutStartNo = Convert.ToUInt16(FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue);
                    asSlotConfigData.DOutLength = Convert.ToByte(FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize);
                    break;
                default:
                    asSlotConfigData.YStartNo = 0;
                    asSlotConfigData.YLength = 0;
                    asSlotConfigData.DOutStartNo = 0;
                    asSlotConfigData.DOutLength = 0;
                    break;

            }

            // Buffer start registers are filled only for AS modules, and each of the three known
            // configuration types takes them from a different place. An AS configuration of any
            // other type leaves both buffer fields unassigned by this method.
            if (FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.AS)
            {
                // 如果參考內容是 DeviceNet 從站，則需讀取該 Class Id 取得 Buffer 起始暫存器號
                // 如果參考內容是 AS04
                // Buffer 起始暫存器號為 功能卡BOX 預留之第二組功能卡的輸入起始暫存器號 
                // 如果參考內容是 AS SCM
                // Buffer 起始暫存器號為 功能卡BOX 預留之兩組功能卡的輸入起始暫存器號 
                if (FieldBus.HardwareConfiguration is As01DeviceNet ddfAs01)
                {
                    // DeviceNet slave: there is a single buffer, taken from the data-exchange
                    // input start, and buffer 2 is sent as zero.
                    asSlotConfigData.Buffer1DStartNo = (ushort)ddfAs01.DataExchange.InputStartValue;
                    asSlotConfigData.Buffer2DStartNo = 0;
                }
                else if (FieldBus.HardwareConfiguration is As04Sil ddfAs04)
                {
                    // AS04: buffer 1 is the process-data input start and buffer 2 is the output
                    // start of the same ProcessDataDeviceRange.
                    asSlotConfigData.Buffer1DStartNo = (ushort)ddfAs04.ProcessDataDeviceRange.InputStartValue;
                    asSlotConfigData.Buffer2DStartNo = (ushort)ddfAs04.ProcessDataDeviceRange.OutputStartValue;
                }
                else if (FieldBus.HardwareConfiguration is As00Scm ddfAs00)
                {
                    // Finds the card slot whose physical port matches box slot A. A missing slot
                    // makes FirstOrDefault return null, and that buffer start is then sent as zero.
                    var slot = (FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == ((FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.A)));
                    // The result of the as-cast to IFunctionCardBehavior is dereferenced directly,
                    // so As00Scm is expected to implement that interface; slot A's function-card
                    // input start becomes buffer 1.
                    asSlotConfigData.Buffer1DStartNo = slot != null ? (ushort)slot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue : (ushort)0;

                    // The same lookup, for box slot B, feeds buffer 2 and reuses the slot
                    // variable.
                    slot = (FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == ((FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.B)));
                    asSlotConfigData.Buffer2DStartNo = slot != null ? (ushort)slot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue : (ushort)0;
                }
            }
            else
            {
                // Modules that are not AS report no buffer registers.
                asSlotConfigData.Buffer1DStartNo = 0;
                asSlotConfigData.Buffer2DStartNo = 0;
            }

            return asSlotConfigData;
        }

        /// <summary>
        /// 在從站與主站之間進行交換，透過此函數可將受到的訂單範圍資訊重新設定到 Module 物件
        /// </summary>
        public bool SetDeviceRange(AsSlotConfigData slotConfigData)
        {
            // Starts false, so data whose lengths are all zero reports false. Otherwise the result
            // is that of the last setter called, not a combination of all the calls. Only start
            // values are written back; the lengths serve only to show which fields are present.
            bool isSetDeviceRange = false;
            if (slotConfigData.DInLength != 0)
            {
                isSetDeviceRange = SetInputDeviceRangeFromDlhw(slotConfigData.DInStartNo);
            }
            if (slotConfigData.DOutLength != 0)
            {
                isSetDeviceRange = SetOutputDeviceRangeFromDlhw(slotConfigData.DOutStartNo);
            }
            // X is applied after DIn and both write Input.StartValue, so if both lengths were
            // non-zero the X start would be kept; Y takes precedence over DOut on the output side
            // in the same way. GetAsDeviceRange always zeroes one pair, so it never fills both.
            if (slotConfigData.XLength != 0)
            {
                isSetDeviceRange = SetInputDeviceRangeFromDlhw(slotConfigData.XStartNo);
            }
            if (slotConfigData.YLength != 0)
            {
                isSetDeviceRange = SetOutputDeviceRangeFromDlhw(slotConfigData.YStartNo);
            }

            // 設定功能卡BOX的訂單範圍(包含預留的兩組功能卡)
            if (FieldBus.HardwareConfiguration is not IFunctionCardBehavior) return isSetDeviceRange;
            // A null configuration, or one without a function-card box, has already returned
            // above. Slot A is the slot whose physical port equals the port id the box reports for
            // FunctionCardBoxSlot.A.
            var slot = (FieldBus.HardwareConfiguration as IFunctionCardBehavior)
                        .FunctionCardBox.FunctionCardSlotList
                        .FirstOrDefault(x => x.PhysicalPortId
                        == (FieldBus.HardwareConfiguration as IFunctionCardBehavior)
                            .FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.A));
            if (slot != null)
            {
                // A zero buffer start means none was sent, and the slot keeps its current range.
                // The output block is placed right after the input block: with Buffer1DStartNo 100
                // the input starts at 100 and the output at 100 plus INPUT_LENGTH.
                if (slotConfigData.Buffer1DStartNo != 0)
                {
                    slot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue = slotConfigData.Buffer1DStartNo;
                    slot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.OutputStartValue = slotConfigData.Buffer1DStartNo + FunctionCardDeviceRange.INPUT_LENGTH;
                }
            }
            slot = (FieldBus.HardwareConfiguration as IFunctionCardBehavior)
                    .FunctionCardBox.FunctionCardSlotList
                    .FirstOrDefault(x => x.PhysicalPortId
                    == (FieldBus.HardwareConfiguration as IFunctionCardBehavior)
                        .FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.B));
            // Slot B is set the same way from Buffer2DStartNo, and a slot that is not found is
            // skipped without notice.
            if (slot != null)
            {
                if (slotConfigData.Buffer2DStartNo != 0)
                {
                    slot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue = slotConfigData.Buffer2DStartNo;
                    slot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.OutputStartValue = slotConfigData.Buffer2DStartNo + FunctionCardDeviceRange.INPUT_LENGTH;
                }
            }
            
            // Writes to the function-card slots do not affect the returned flag.
            return isSetDeviceRange;
        }

        public bool SetDeviceRange(AhSlotConfigData slotConfigData)
        {
            // Starts true, unlike the AS overload, so AH data with both word counts zero reports
            // success without changing anything; when both setters run, the output setter's result
            // replaces the input setter's.
            bool isSetDeviceRange = true;
            if (slotConfigData.InWordCount != 0)
                isSetDeviceRange = SetInputDeviceRangeFromDlhw(slotConfigData.InStartNo);
            
            if (slotConfigData.OutWordCount != 0)
                isSetDeviceRange = SetOutputDeviceRangeFromDlhw(slotConfigData.OutStartNo);

            return isSetDeviceRange;
        }

        /// <summary>
        /// AH 的 DLHW 交換時使用
        /// </summary>
        public bool SetInputDeviceRangeFromDlhw(uint inputStartValue)
        {
            // Only a missing hardware configuration yields false. Only the start value changes,
            // and the length of the range stays as it was.
            if (FieldBus.HardwareConfiguration == null) return false;

            FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue = inputStartValue;
            return true;
        }

        /// <summary>
        /// AH 的 DLHW 交換時使用
        /// </summary>
        public bool SetOutputDeviceRangeFromDlhw(uint outputStartValue)
        {
            // Same rule as the input setter, applied to the output start value.
            if (FieldBus.HardwareConfiguration == null) return false;

            FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue = outputStartValue;
            return true;
        }

        /// <summary>
        /// 由 Module 物件取出 IO-Link Master
        /// </summary>
        public IOLinkMaster GetIOLinkMaster()
        {
            // Only an As04Sil configuration carries an IO-Link master; any other type, and a null
            // configuration, yields null.
            if (FieldBus.HardwareConfiguration is not As04Sil) return null;

            return (FieldBus.HardwareConfiguration as As04Sil).IoLinkMaster;
        }

        /// <summary>
        /// 由 IO-Link Master 透過 portIndex 取出裝置物件
        /// </summary>
        public IOLinkDeviceBase GetIOLinkDeviceBase(byte portIndex)
        {
            IOLinkMaster _ioLinkMaster = GetIOLinkMaster();
            if (_ioLinkMaster == null) return null;

            // portIndex is used as the position in DeviceList; it is not matched against each
            // device's own PortIndex.
            return _ioLinkMaster.DeviceList[portIndex];
        }

        /// <summary>
        /// 取回後，於專案檔內註冊
        /// </summary>
        public IReadOnlyList<Common.Interface.DescriptionFile.IDevice> GetUniqueListWhenModuleIsInUsed()
        {
            // Collects the description-file identities this module depends on: the EDS device when
            // EtherNet/IP is present, the DDF device when a hardware configuration exists, and one
            // IODD identity for each recognised IO-Link device.
            var deviceList = new List<Common.Interface.DescriptionFile.IDevice>();

            // EIP型號
            var eipDevice = FieldBus.EtherNetIp;
            if (eipDevice != null)
                deviceList.Add(eipDevice.EdsInfo.Basic.Device);

            // 機種型號
            var hardwareDevice = FieldBus.HardwareConfiguration;
            if (hardwareDevice != null)
            {
                deviceList.Add(hardwareDevice.DdfInfo.Basic.Device);

                // IoddDevice 型號
                if (hardwareDevice.SupportInfo.IsSupportIOLink)
                {
                    ((hardwareDevice as IIoLinkInfo).IoLinkMaster.DeviceList).ForEach(ioLinkDevice =>
                    {
                        // The IO-Link master is obtained by casting the configuration to
                        // IIoLinkInfo once it reports IO-Link support, so such configurations are
                        // expected to implement that interface. Only IOLinkDeviceIsKnown entries
                        // carry an IODD model; other port entries add nothing.
                        if (ioLinkDevice is IOLinkDeviceIsKnown ioLinkDeviceIsKnown)
                        {
                            var ioddModel = ioLinkDeviceIsKnown.IoddModel;
                            // IODD version 1.1 maps to V11 and any other version to V10; vendor
                            // and device ids are cast to uint to build the IoddDevice.
                            var ioddDevice = new Common.Interface.DescriptionFile.IoddDevice((ioddModel.DeviceBasicInfo.IoddVersion == TEConcept.IOLink.IODD.Types.IODDVersion._1_1) ? IoddVersion.V11 : IoddVersion.V10,
                                                            (uint)ioddModel.DeviceBasicInfo.VendorId, (uint)ioddModel.DeviceBasicInfo.DeviceId);

                            deviceList.Add(ioddDevice);
                        }
                    });
                }
            }

            // An empty list is returned when the module has neither an EtherNet/IP part nor a
            // hardware configuration.
            return deviceList;
        }
        #endregion

        #region PLC工程檔製作端的 ID
        /// <summary>
        /// 參考內容工程檔在製作的時候取得，
        /// 該 ID 會顯示在工程檔 - 參考內容的裝置清單，可藉此追蹤 Bug
        /// </summary>
        public void SetPlcId(String plcId)
        {
            this.PlcId = plcId;
        }
        #endregion

        #region 專案專用函式
        /// <summary>
        /// [專案專用] 取得 Module 物件轉換成 專案模組 型態
        /// </summary>
        public ProjectModule GetProjectModule()
        {
            // Either part may be null: GetProjectHardwareConfiguration returns null when there is
            // no hardware configuration, and GetProjectEtherNetIP returns null when there is no
            // EtherNet/IP part.
            return new ProjectModule()
            {
                Guid = this.Id,
                SyncId = this.SyncId,
                ProjectHardwareConfiguration = GetProjectHardwareConfiguration(),
                ProjectEtherNetIp = GetProjectEtherNetIP(),
            };
        }
        /// <summary>
        /// Copies the EtherNet/IP part field by field into project objects: EDS identity and
        /// revisions, the user-defined name, the id and IP address of each port, every device
        /// parameter value, and every data-exchange table with its connections and rows.
        /// </summary>
        private ProjectEtherNetIp GetProjectEtherNetIP()
        {
            var fieldBusEIP = FieldBus.EtherNetIp;
            if (fieldBusEIP == null)
                return null;

            var projectEtherNetIp = new ProjectEtherNetIp();
            projectEtherNetIp.VendCode = fieldBusEIP.EdsInfo.Basic.Device.VendCode;
            projectEtherNetIp.ProdType = fieldBusEIP.EdsInfo.Basic.Device.ProdType;
            projectEtherNetIp.ProdCode = fieldBusEIP.EdsInfo.Basic.Device.ProdCode;
            projectEtherNetIp.MinRev = fieldBusEIP.EdsInfo.Basic.Device.MinRev;
            projectEtherNetIp.MajRev = fieldBusEIP.EdsInfo.Basic.Device.MajRev;
            projectEtherNetIp.UserDefineName = fieldBusEIP.UserDefineName;
            fieldBusEIP.PortList.ForEach(x =>
            {
                projectEtherNetIp.ProjectPortEtherNetIpList.Add(new ProjectPortEtherNetIp(x.Id, x.IpAddress));
            });
            projectEtherNetIp.EdsVersion = fieldBusEIP.Version;
            foreach (var para in fieldBusEIP.DeviceParameterValue)
            {
                var parameterValue = new ProjectEipDeviceParameter()
                {
                    No = para.No,
                    Name = para.Name,
                    SetValue = para.SetValue
                };
                projectEtherNetIp.ProjectEipDeviceParameterList.Add(parameterValue);
            }
            // Tables, connections and rows keep their source order, because each nested loop
            // appends in enumeration order.
            foreach (var busTable in fieldBusEIP.DataExchangeBehavior.DataExchangeTableList)
            {
                var projectEipDataExchangeInfoTable = new ProjectEipDataExchangeTable();
                projectEipDataExchangeInfoTable.BusId = busTable.BusId;
                projectEipDataExchangeInfoTable.PortId = busTable.PortId;
                projectEipDataExchangeInfoTable.AssumeScanTime = busTable.AssumeScanTime;
                foreach (var dataExchange in busTable.DataExchangeInfoList)
                {
                    var projectEipDataExchanginfo = new ProjectEipDataExchangeInfo();
                    projectEipDataExchanginfo.UseIecAliasName = dataExchange.UseIecAliasName;
                    projectEipDataExchanginfo.IsEnabled = dataExchange.IsEnabled;
                    projectEipDataExchanginfo.EdsCompareRule = dataExchange.EdsCompareRule;
                    // Only the connection number is stored, and the instance, RPI and config-size
                    // fields are read through Value, so the project holds plain values instead of
                    // the live wrapper objects.
                    projectEipDataExchanginfo.SelectConnection = dataExchange.SelectConnection.Number;
                    projectEipDataExchanginfo.BuildingBlock = dataExchange.BuildingBlock;
                    projectEipDataExchanginfo.AdapterName = dataExchange.AdapterName;
                    projectEipDataExchanginfo.AdapterUserDefineName = dataExchange.AdapterUserDefineName;
                    projectEipDataExchanginfo.AdapterIpAddress = dataExchange.AdapterIpAddress;
                    projectEipDataExchanginfo.ConfigInstance = dataExchange.ConfigInstance.Value;
                    projectEipDataExchanginfo.InputInstance = dataExchange.InputInstance.Value;
                    projectEipDataExchanginfo.OutputInstance = dataExchange.OutputInstance.Value;
                    projectEipDataExchanginfo.Rpi = dataExchange.Rpi.Value;
                    projectEipDataExchanginfo.ConfigSize = dataExchange.ConfigSize.Value;
                    projectEipDataExchanginfo.Multicast = dataExchange.Multicast;
                    projectEipDataExchanginfo.Timeout = dataExchange.Timeout;
                    projectEipDataExchanginfo.TriggerMode = dataExchange.TriggerMode;
                    projectEipDataExchanginfo.PortSegementEnable = dataExchange.PortSegmentEnable;
                    projectEipDataExchanginfo.PortNumber = dataExchange.PortNumber;
                    projectEipDataExchanginfo.LinkAddress = dataExchange.LinkAddress;
                    projectEipDataExchanginfo.ParentId = dataExchange.ParentId;
                    projectEipDataExchanginfo.Id = dataExchange.Id;
                    projectEipDataExchanginfo.RemoteRowType = dataExchange.RemoteRowType;
                    // ConfigDataList is projected to its values in a new list.
                    projectEipDataExchanginfo.ConfigDataList = dataExchange.ConfigDataList.Select(x => x.Value).ToList();
                    foreach (var row in dataExchange.Rows)
                    {
                        var projectEipDataExchangeInfoRow = new ProjectEipDataExchangeInfoRow()
                        {
                            RowType = row.RowType,
                            LocalStartAddressType = row.LocalStartAddressType,
                            LocalStartAddressInteger = row.LocalStartAddressInteger,
                            Quantity = row.Quantity.Value,
                            TransferFormat = row.TransferFormat
                        };
                        // Tag-type rows also carry a user-defined tag name; the base fields above
                        // are set for every row type.
                        if (row is Network.EtherNetIP.Structure.DataExchangeInfoRow_TAG)
                        {
                            projectEipDataExchangeInfoRow.UserDefineTagName = (row as Network.EtherNetIP.Structure.DataExchangeInfoRow_TAG).UserDefineTagName;
                        }

                        projectEipDataExchanginfo.Rows.Add(projectEipDataExchangeInfoRow);
                    }
                    projectEipDataExchangeInfoTable.DataExchangeInfoList.Add(projectEipDataExchanginfo);
                }
                projectEtherNetIp.ProjectEipDataExchangeTableList.Add(projectEipDataExchangeInfoTable);
            }

            return projectEtherNetIp;
        }
        /// <summary>
        /// Builds the hardware part of the project module from the DDF parameters, the Modbus and
        /// DNP3 data-exchange tables, the device range, the IO-Link master and the function-card
        /// box; it returns null when no hardware configuration is loaded.
        /// </summary>
        private ProjectHardwareConfguration GetProjectHardwareConfiguration()
        {
            /// 取得Group Master的資訊
            var modbusMaster = FieldBus.HardwareConfiguration;
            if (modbusMaster == null)
                return null;

            /// DDF參數
            var ddfParameterValue = new List<ProjectDdfParameterValue>();
            foreach (var value in modbusMaster.ParameterBehavior.DdfParameterValueList)
            {
                // A parameter is stored only if its value differs from the default, it has mapping
                // information, or at least one of its comments is not blank; parameters that meet
                // none of these conditions are left out.
                bool hasUserComments = value.UserComments != null &&
                                       value.UserComments.Any(x => !string.IsNullOrWhiteSpace(x));

                if (value.GetValue() != value.Default || value.MappingInformation != null || hasUserComments)
                {
                    //複製 UserComments 避免輸出xml時，將Param File加入UserComments(註解)
                    string[] userComments = value.UserComments == null ? null : new string[value.UserComments.Length];
                    // A null comment array stays null, and the loop bound falls back to 0, so
                    // nothing is copied in that case.
                    for (int i = 0; i < (userComments?.Length ?? 0); i++)
                        userComments[i] = value.UserComments[i];

                    var projectDdfParameterValue = new ProjectDdfParameterValue()
                    {
                        Param_N = value.Param_N,
                        Value = value.Value,
                        UserComments = userComments
                    };
                    // Mapped parameters also record the mapping start value as text.
                    if (value.MappingInformation != null)
                    {
                        projectDdfParameterValue.DMappingStartAddress = value.MappingInformation.StartValue.ToString();
                    }
                    ddfParameterValue.Add(projectDdfParameterValue);
                }

            }
            /// DDF通訊
            var ddfDataExchangeList = new List<ProjectDdfDataExchange>();

            // Tables are sorted by Id, so the saved order does not depend on the order of the live
            // list.
            foreach (var dataExchangeTable in FieldBus.HardwareConfiguration.DataExchangeBehavior.ModbusDataExchangeList.OrderBy(x => x.Id))
            {
                var projectDdfDataExchange = GetLatestProjectDdfDataExchange(dataExchangeTable);
                ddfDataExchangeList.Add(projectDdfDataExchange);
            }

            /// DNP3通訊
            var dnp3DataExchangeTableList = new List<ProjectDnp3DataExchangeTable>();

            foreach (var dataExchangeTable in FieldBus.HardwareConfiguration.OtherDataExchangeBehavior.DataExchangeList)
            {
                // Only DNP3 tables are exported from the other data-exchange list; entries of any
                // other type are skipped.
                if (dataExchangeTable is not Common.Interface.Communication.IDnp3DataExchangeTable dnp3DataExchangeTable)
                    continue;

                var projectDnp3DataExchangeTable = GetLatestProjectDnp3DataExchangeTable(dnp3DataExchangeTable);
                dnp3DataExchangeTableList.Add(projectDnp3DataExchangeTable);
            }

            // IsPowerModule is derived from the detail module type, and the role flags come from
            // this module rather than from the hardware configuration. A null function-card box
            // still yields an empty ProjectFunctionCardBox.
            return new ProjectHardwareConfguration()
            {
                IsGroupMaster = IsGroupMaster,
                IsMainModule = IsMainModule,
                IsMasterNode = IsMasterNode,
                HostDevice = HostDevice,
                Name = modbusMaster.ProductInfo.Name,
                Comment = modbusMaster.ProductInfo.Comment,
                DdfVersion = modbusMaster.CurrentDdfVersion,
                ProdCode = modbusMaster.DdfInfo.Basic.Device.ProdCode,
                DeviceRange = GetProjectDeviceRange(modbusMaster.Register.DeviceRange),
                IoLinkMaster = GetProjectIoLinkMaster(modbusMaster as IIoLinkInfo),
                Enable = modbusMaster.ProductInfo.Enabled,
                IsPowerModule = (modbusMaster.ProductInfo.DetailModuleType == DetailModuleType.PowerModule),
                DdfParameterValues = ddfParameterValue,
                DdfDataExchangeList = ddfDataExchangeList,
                Dnp3DataExchangeTableList = dnp3DataExchangeTableList,
                FunctionCardBox = GetProjectFunctionCardBox(modbusMaster.FunctionCardBehavior.FunctionCardBox)
            };
        }
        /// <summary>
        /// A null table yields an empty project table, not null, so the caller always gets an
        /// object to add.
        /// </summary>
        private ProjectDnp3DataExchangeTable GetLatestProjectDnp3DataExchangeTable(Common.Interface.Communication.IDnp3DataExchangeTable dnpDataExchangeTable)
        {
            ProjectDnp3DataExchangeTable projectDataExchangeTable = new ProjectDnp3DataExchangeTable();

            if (dnpDataExchangeTable == null)
                return projectDataExchangeTable;

            projectDataExchangeTable.Id = dnpDataExchangeTable.Id;

            projectDataExchangeTable.DataExchangeMode = dnpDataExchangeTable.DataExchangeMode;

            projectDataExchangeTable.Name = dnpDataExchangeTable.Name;

            projectDataExchangeTable.MaxConnections = dnpDataExchangeTable.MaxConnections;

            projectDataExchangeTable.MaxQuantityPerRow = dnpDataExchangeTable.MaxRemoteNodeQuantity;

            projectDataExchangeTable.MaxSessionNumber = dnpDataExchangeTable.MaxSessionNumber;

            projectDataExchangeTable.MaxRemoteNodeNumber = dnpDataExchangeTable.MaxRemoteNodeNumber;

            projectDataExchangeTable.MaxLocalStartAddress = dnpDataExchangeTable.MaxLocalStartAddress;

            projectDataExchangeTable.Rows = new List<ProjectDnp3DataExchangeInfo>();
            // Each row goes through GetLatestProjectDnp3DataExchangeInfo, whose register-type
            // mapping throws for any type other than coil input or output.
            foreach (var row in dnpDataExchangeTable.Rows)
            {
                projectDataExchangeTable.Rows.Add(GetLatestProjectDnp3DataExchangeInfo(row));
            }

            return projectDataExchangeTable;
        }

        private ProjectDnp3DataExchangeInfo GetLatestProjectDnp3DataExchangeInfo(Common.Interface.Communication.IDnp3DataExchangeInfo dnpDataExchangeInfo)
        {
            // Maps the shared RegisterType onto the DNP3 enum. Only CoilInput and CoilOutput have
            // a counterpart; any other value throws ArgumentOutOfRangeException, and nothing here
            // catches it, so it reaches the caller of GetProjectModule.
            Dnp3RegisterType DefineEnumRegisterType2LatestRegisterType(RegisterType registerType)
            {
                switch (registerType)
                {
                    case RegisterType.CoilInput:
                        return Dnp3RegisterType.CoilInput;
                    case RegisterType.CoilOutput:
                        return Dnp3RegisterType.CoilOutput;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(registerType));
                }
            }

            return new ProjectDnp3DataExchangeInfo()
            {
                RemoteDataType = dnpDataExchangeInfo.RemoteDataType,
                Id = dnpDataExchangeInfo.Id,
                IsEnabled = dnpDataExchangeInfo.IsEnabled,
                RemoteSessionNumber = dnpDataExchangeInfo.RemoteSessionNumber,
                LocalStartAddress = dnpDataExchangeInfo.LocalStartAddress,
                LocalDeviceType = DefineEnumRegisterType2LatestRegisterType(dnpDataExchangeInfo.LocalDeviceType),
                RemoteDataFormat = dnpDataExchangeInfo.RemoteDataFormat,
                RemoteNodeNumber = dnpDataExchangeInfo.RemoteNodeNumber,
                RemoteNodeQuantity = dnpDataExchangeInfo.RemoteNodeQuantity,
            };
        }

        /// <summary>
        /// As with the other converters, a null source yields an empty object instead of null.
        /// </summary>
        private ProjectDdfDataExchange GetLatestProjectDdfDataExchange(IDdfDataExchange ddfDataExchange)
        {
            ProjectDdfDataExchange projectDdfDataExchange = new ProjectDdfDataExchange();

            if (ddfDataExchange == null)
                return projectDdfDataExchange;

            projectDdfDataExchange.Id = ddfDataExchange.Id;

            projectDdfDataExchange.Name = ddfDataExchange.Name;

            projectDdfDataExchange.ProtocolType = ddfDataExchange.ProtocolType;

            projectDdfDataExchange.DataExchangeMode = ddfDataExchange.DataExchangeMode;

            projectDdfDataExchange.AutonScanFirstTime = ddfDataExchange.AutoScanFirstTime;

            projectDdfDataExchange.UpdateCycleApplyToAll = ddfDataExchange.UpdateCycleApplyToAll;

            projectDdfDataExchange.ConnectionTimeoutApplyToAll = ddfDataExchange.ConnectionTimeoutApplyToAll;

            projectDdfDataExchange.DdfDataExchangeInfoList = new List<ProjectDdfDataExchangeInfo>();
            // Each info entry, and each row inside it, is converted by the helpers below in source
            // order.
            foreach (var ddfDataExchangeInfo in ddfDataExchange.DdfDataExchangeInfoList)
            {
                projectDdfDataExchange.DdfDataExchangeInfoList.Add(GetProjectDdfDataExchangeInfo(ddfDataExchangeInfo));
            }
            return projectDdfDataExchange;
        }

        private ProjectDdfDataExchangeInfo GetProjectDdfDataExchangeInfo(IDdfDataExchangeInfo ddfDataExchangeInfo)
        {
            ProjectDdfDataExchangeInfo projectDdfDataExchangeInfo = new ProjectDdfDataExchangeInfo();

            if (ddfDataExchangeInfo == null)
                return projectDdfDataExchangeInfo;

            var projectDdfDataExchangeInfoRow = new List<ProjectDdfDataExchangeInfoRow>();
            foreach (var ddfDataExchangeInfoRow in ddfDataExchangeInfo.Rows)
            {
                projectDdfDataExchangeInfoRow.Add(GetProjectDdfDataExchangeInfoRow(ddfDataExchangeInfoRow));
            }
            projectDdfDataExchangeInfo.Rows = projectDdfDataExchangeInfoRow;

            projectDdfDataExchangeInfo.IsEnabled = ddfDataExchangeInfo.IsEnabled;

            projectDdfDataExchangeInfo.UpdateCycle = ddfDataExchangeInfo.UpdateCycle;

            projectDdfDataExchangeInfo.ConnectionTimeout = ddfDataExchangeInfo.ConnectionTimeout;

            projectDdfDataExchangeInfo.IsSupportReadWriteSynchronization = ddfDataExchangeInfo.IsSupportReadWriteSynchronization;

            projectDdfDataExchangeInfo.SlaveAddress = ddfDataExchangeInfo.SlaveAddress;

            projectDdfDataExchangeInfo.IpAddress = ddfDataExchangeInfo.IpAddress;

            projectDdfDataExchangeInfo.RemoteDeviceType = ddfDataExchangeInfo.RemoteDeviceType;

            projectDdfDataExchangeInfo.IdCellMerge = ddfDataExchangeInfo.IdCellMerge;

            return projectDdfDataExchangeInfo;
        }

        private ProjectDdfDataExchangeInfoRow GetProjectDdfDataExchangeInfoRow(IDdfDataExchangeInfoRow ddfDataExchangeInfoRow)
        {
            ProjectDdfDataExchangeInfoRow projectDdfDataExchangeInfoRow = new ProjectDdfDataExchangeInfoRow();

            if (ddfDataExchangeInfoRow == null)
                return projectDdfDataExchangeInfoRow;

            projectDdfDataExchangeInfoRow.RowType = ddfDataExchangeInfoRow.RowType;

            // Start address types are stored as the keyword that GetPrimaryKeyword returns. Local
            // and remote addresses are each kept as a separate integer part and decimal-point
            // part.
            projectDdfDataExchangeInfoRow.LocalStartAddressType = ddfDataExchangeInfoRow.LocalStartAddressType.GetPrimaryKeyword();

            projectDdfDataExchangeInfoRow.LocalStartAddressInteger = ddfDataExchangeInfoRow.LocalStartAddressInteger;

            projectDdfDataExchangeInfoRow.LocalStartAddressDecimalPoint = ddfDataExchangeInfoRow.LocalStartAddressDecimalPoint;

            projectDdfDataExchangeInfoRow.RemoteStartAddressType = ddfDataExchangeInfoRow.RemoteStartAddressType.GetPrimaryKeyword();

            projectDdfDataExchangeInfoRow.RemoteStartAddressInteger = ddfDataExchangeInfoRow.RemoteStartAddressInteger;

            projectDdfDataExchangeInfoRow.RemoteStartAddressDecimalPoint = ddfDataExchangeInfoRow.RemoteStartAddressDecimalPoint;

            projectDdfDataExchangeInfoRow.Quantity = ddfDataExchangeInfoRow.Quantity;

            projectDdfDataExchangeInfoRow.FunctionCode = ddfDataExchangeInfoRow.FunctionCode;

            return projectDdfDataExchangeInfoRow;
        }

        /// <summary>
        /// Only an AS FFTP01 card is exported; a null box, or a box without one, yields an empty
        /// ProjectFunctionCardBox. Because GetAsFFTP01Information's result is returned here,
        /// ProjectAsFFTP01 is assignable to ProjectFunctionCardBox.
        /// </summary>
        private ProjectFunctionCardBox GetProjectFunctionCardBox(IFunctionCardBox functionCardBox)
        {
            if (functionCardBox == null)
                return new ProjectFunctionCardBox();

            //AS FFTP01
            if (functionCardBox.AsFFTP01 != null)
            {
                return GetAsFFTP01Information(functionCardBox.AsFFTP01);
            }

            return new ProjectFunctionCardBox();
        }

        private ProjectAsFFTP01 GetAsFFTP01Information(AsFFTP01 asFFTP01)
        {
            ProjectAsFFTP01 projectAsFFTP01 = new ProjectAsFFTP01();

            if (asFFTP01 == null)
                return projectAsFFTP01;

            /// DDF參數
            var ddfParameterValue = new List<ProjectDdfParameterValue>();
            var ddfCertificates = new List<ProjectDdfCertificate>();
            // Only values that differ from their default are saved; unlike the main hardware
            // parameters, mapping information and user comments play no part and are not copied.
            foreach (var value in asFFTP01.ParameterBehavior.DdfParameterValueList)
            {
                if (value.GetValue() != value.Default)
                {
                    //Certification Proprietary 類型
                    if (value.FieldType == FieldType.Certification)
                    {
                        //如果在 CertificationInformation 找不到對應的 MQTT 參數，跳到下一個
                        var file = asFFTP01.CertificationInformation.MqttCertification.GetCertificationFile(value.Param_N);
                        // When no certificate file is found, a warning is logged and the whole
                        // parameter is skipped, so neither its certificate nor its value reaches
                        // the project.
                        if (file == null)
                        {

                            Common.Logger.Log.Write(Level.Warning, string.Format(Language.Message.CannotFindCertificate, asFFTP01.ToString(), value.Param_N));
                            continue;
                        }

                        // The certificate bytes are copied into a new array, so the project object
                        // does not share the buffer held by the certification information.
                        byte[] fileDataByteArray = new byte[file.FileDataByteArray.Length];
                        file.FileDataByteArray.CopyTo(fileDataByteArray, 0);

                        var ddfCertificate = new ProjectDdfCertificate
                        {
                            Param_N = value.Param_N,
                            FileName = file.FileName,
                            Extension = file.Extension,
                            FileDataByteArray = fileDataByteArray
                        };

                        ddfCertificates.Add(ddfCertificate);
                    }

                    // A certification parameter is stored in two places: its file goes to
                    // DdfCertificates and its value to DdfParameterValues, like any other changed
                    // value.
                    var projectDdfParameterValue = new ProjectDdfParameterValue()
                    {
                        Param_N = value.Param_N,
                        Value = value.Value
                    };
                    ddfParameterValue.Add(projectDdfParameterValue);
                }
            }

            projectAsFFTP01.DdfVersion = asFFTP01.CurrentDdfVersion;

            projectAsFFTP01.DdfParameterValues = ddfParameterValue;

            //Certification 的值，放在專屬的區域內
            projectAsFFTP01.DdfCertificates = ddfCertificates;

            // Server certificates and log settings are exported whole and are not filtered against
            // default values.
            projectAsFFTP01.ProjectServerCertification = GetProjectServerCertification(asFFTP01);
            projectAsFFTP01.ProjectLogInformations = GetProjectLogInformation(asFFTP01);

            return projectAsFFTP01;
        }

        /// <summary>
        /// Copies the OPC UA trust list and optional list into separate project lists with the same
        /// fields for each item, keeping their order. asFFTP01 is not checked for null here because
        /// GetAsFFTP01Information returns before reaching this call when it is null.
        /// </summary>
        private ProjectServerCertification GetProjectServerCertification(AsFFTP01 asFFTP01)
        {
            ProjectServerCertification projectServerCertification = new ProjectServerCertification();

            foreach(var serverCert in asFFTP01.CertificationInformation.OpcuaCertification.TrustList)
            {
                ProjectCertificationItem projectCertificationItem = new ProjectCertificationItem();

                projectCertificationItem.CertificateFileName = serverCert.CertificateFileName;

                projectCertificationItem.CommonName = serverCert.CommonName;

                projectCertificationItem.L = serverCert.L;

                projectCertificationItem.Organization = serverCert.Organization;

                projectCertificationItem.OU = serverCert.OU;

                projectCertificationItem.ST = serverCert.ST;

                projectCertificationItem.IsKnown = serverCert.IsKnown;

                projectServerCertification.ProjectTrustList.Add(projectCertificationItem);
            }

            foreach (var serverCert in asFFTP01.CertificationInformation.OpcuaCertification.OptionalList)
            {
                ProjectCertificationItem projectCertificationItem = new ProjectCertificationItem();

                projectCertificationItem.CertificateFileName = serverCert.CertificateFileName;

                projectCertificationItem.CommonName = serverCert.CommonName;

                projectCertificationItem.L = serverCert.L;

                projectCertificationItem.Organization = serverCert.Organization;

                projectCertificationItem.OU = serverCert.OU;

                projectCertificationItem.ST = serverCert.ST;

                projectCertificationItem.IsKnown = serverCert.IsKnown;

                projectServerCertification.ProjectOptionalList.Add(projectCertificationItem);
            }

            return projectServerCertification;
        }

        private ProjectLogInformation GetProjectLogInformation(AsFFTP01 asFFTP01)
        {
            ProjectLogInformation projectLogInformation = new ProjectLogInformation();



            // Every log table is exported with all of its rows; the register address and the
            // decimal places are stored through their Value.
            foreach (var logTable in asFFTP01.LogSettingInformation.LogTableList)
            {
                ProjectLogTable projectLogTable = new ProjectLogTable();

                projectLogTable.ID = logTable.ID;

                foreach (var logRowData  in logTable.LogRowDataList)
                {
                    ProjectLogRowData projectLogRowData = new ProjectLogRowData();

                    projectLogRowData.ID = logRowData.ID;

                    projectLogRowData.Name = logRowData.Name;

                    projectLogRowData.RegisterType = logRowData.RegisterType;

                    projectLogRowData.RegisterAddress = logRowData.RegisterAddress.Value;

                    projectLogRowData.DataType = logRowData.DataType;

                    projectLogRowData.DecimalPlaces = logRowData.DecimalPlaces.Value;


                    projectLogTable.ProjectLogRowDatas.Add(projectLogRowData);
                }

                projectLogInformation.ProjectLogTables.Add(projectLogTable);
            }

            return projectLogInformation;
        }

        /// <summary>
        /// Only the start value of input and output is saved; a null range, or a null side, yields
        /// an empty object instead of null.
        /// </summary>
        private ProjectDeviceRange GetProjectDeviceRange(DeviceRange src)
        {
            var target = new ProjectDeviceRange();

            if (src == null)
                return target;

            target.Input = GetProjectDeviceRangeInformation(src.Input);
            target.Output = GetProjectDeviceRangeInformation(src.Output);

            return target;
        }

        private ProjectDeviceRangeInformation GetProjectDeviceRangeInformation(DeviceRangeInformation src)
        {
            var target = new ProjectDeviceRangeInformation();

            if (src == null)
                return target;

            target.StartValue = src.StartValue;
            return target;
        }

        /// <summary>
        /// A configuration without IO-Link makes the as-cast in the caller give null, and this then
        /// returns an empty master, so the project's IoLinkMaster is never null from this path.
        /// </summary>
        private ProjectIoLinkMaster GetProjectIoLinkMaster(IIoLinkInfo ioLinkInfo)
        {
            if (ioLinkInfo == null)
                return new ProjectIoLinkMaster();

            var target = new ProjectIoLinkMaster();
            foreach (var device in ioLinkInfo.IoLinkMaster.DeviceList)
            {
                // Every port device is exported with its common settings. HasSensor starts false
                // and becomes true only for devices that implement IIoddUnique; those devices also
                // supply the device, revision, product and vendor ids.
                var projectDevice = new ProjectIoLinkDevice(device.PortIndex)
                {
                    DeviceName = device.DeviceName,
                    OperatingMode = device.OperatingMode,
                    PortCycle = device.PortCycle,
                    InspectionLevel = device.InspectionLevel,
                    DataStorage = device.DataStorage,
                    CycleTimeUs = device.CycleTimeUs,
                    DiDoType = device.DIDOType,
                    HasSensor = false,
                    Guid = device.Guid,
                    Comment = device.Comment
                };

                // 若 IoddDevice 有資訊，則設為 true
                if (device is IIoddUnique iIoddUnique)
                {
                    projectDevice.HasSensor = true;
                    projectDevice.DeviceId = iIoddUnique.DeviceId;
                    // Version is narrowed to a byte to fill RevisionId.
                    projectDevice.RevisionId = (byte)iIoddUnique.Version;
                    projectDevice.ProductId = iIoddUnique.ProductId;
                    projectDevice.VendorId = iIoddUnique.VendorId;
                }

                // Only known IODD devices contribute parameters, and only the entries in
                // ModifiedParameterList, so unchanged IODD parameters are not stored.
                if (device is IOLinkDeviceIsKnown ioLinkDeviceIsKnown &&
                    ioLinkDeviceIsKnown.ModifiedParameterList.Any())
                {
                    foreach (var ioLinkDeviceParameter in ioLinkDeviceIsKnown.ModifiedParameterList)
                    {
                        // Each value is stored as the string form of its formatted value, and the
                        // subindex is narrowed to a byte.
                        var projectParameter = new ProjectIoLinkIoddParameter()
                        {
                            Index = ioLinkDeviceParameter.Index,
                            SubIndex = (byte)ioLinkDeviceParameter.Subindex,
                            Value = ioLinkDeviceParameter.FormattedValue.ToString(),
                            IsProcessDataCondition = ioLinkDeviceParameter.IsProcessDataConditionParameter,
                        };

                        projectDevice.ModifiedParameterList.Add(projectParameter);
                    }
                }

                target.IoLinkDevices.Add(projectDevice);
            }

            return target;
        }
        #endregion

    }
}

/*
 * Models a two-slot module that holds function cards. Card 1 sits on physical port 0 and card 2 on
 * port 1. DDF parameter values 0 and 20 hold the card types and 1 and 21 hold the card protocols.
 * From those parameters it derives which builders apply, the group attributes, the range-setting
 * parameter numbers and the data exchange UI tables. Value changes on the four watched parameters
 * arrive through DdfParameterValue_PropertyChanged, which rebuilds the slot, clears port tables
 * once no card is left and raises the box's slot notification. SetDataExchangeTable turns loaded
 * exchange items into read/write row pairs whose local addresses come from
 * CreateAS00SCMStartAddressInteger.
 */
using DataExchangeInfoRowTypeOptions = SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using static SolsaVel.Common.Utility.ExternalExecute;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Appearance;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// Adds catalog lookup and external builder selection on top of HardwareConfigurationImp. The
    /// base supplies DdfParameterValueList, the physical ports and the function card box that every
    /// member here reads.
    /// </summary>
    public class As00Scm : HardwareConfigurationImp, IExternalBuilderSupport, IProductCatalog
    {
        #region Constructed

        /// <summary>
        /// copy constructor
        /// </summary>
        /// <param name="as00Scm"></param>
        public As00Scm(As00Scm as00Scm)
            : base(as00Scm)
        {
            // Reuses the source object's catalog sequence instead of querying DiaReader again
            // through ReloadCatalogs.
            Catalogs = as00Scm.Catalogs;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="isMainModule"></param>
        /// <param name="isGroupMaster"></param>
        /// <param name="hostDevice"></param>
        public As00Scm(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
            // Catalogs must be filled here because GetProductListByInstallRestriction filters it
            // without a null check.
            ReloadCatalogs();
        }

        #endregion

        #region Fields

        /// <summary>
        /// Port ids serve three purposes: they match FunctionCardSlot.PhysicalPortId and
        /// GetPhysicalPorts() Id, and ChangeFunctionCardSlot uses them as the slot index.
        /// </summary>
        public static readonly ushort Card1_PhysicalPort_Id = 0;
        public static readonly ushort Card2_PhysicalPort_Id = 1;
        /// <summary>
        /// Shared by SupportBuilder and CurrentSupportBuilder; both return this same instance
        /// inside a fresh array.
        /// </summary>
        private static readonly Builder BUILDER_SCMSOFT = new Builder(Soft.SCMSoft, "SCMSoft");
        private static readonly Builder BUILDER_CANOPEN_BUILDER_WITH_FCOPM = new Builder(Soft.CANopenBuilderWithFcopm, "CANopen Builder (AS-FCOPM)");

        private static readonly IEnumerable<FunctionCardBoxType> SUPPORT_FUNCTION_CARD_BOX_TYPE = new List<FunctionCardBoxType>
        {
            FunctionCardBoxType.MODEL_AS00SCM,
        };

        /// <summary>
        /// Parameter numbers that store each card's type as a hex string. SetFunctionCard writes it
        /// with four digits, so card 26 becomes "001A".
        /// </summary>
        private const int Card1_Function_Card_Type = 0;
        private const int Card2_Function_Card_Type = 20;

        /// <summary>
        /// Parameter numbers that store each card's protocol as a hex string.
        /// GetFunctionCardProtocol casts it to AS00SCM_FunctionCardProtocol, and
        /// CurrentSupportBuilder compares it with the UDLink values below.
        /// </summary>
        private const int Card1_Protocol = 1;
        private const int Card2_Protocol = 21;

        private const ushort Param1_UDLink_Value = 3;
        private const ushort Param21_UDLink_Value = 3;

        /// <summary>
        /// Only the member names matter: GetParamRwList compares ToString() of these members with
        /// ParamRWList entry names, so a rename breaks the match and the numeric values are never
        /// read.
        /// </summary>
        private enum ParamRW
        {
            ModuleSetting = 0,
            RTU_Setting = 1,
            RTU_Ethernet_Basic = 2,
            RTU_Ethernet_Advance = 3,
        }

        #endregion

        #region Properties

        /// <summary>
        /// get builder for AS00SCM's card
        /// </summary>
        public Builder[] SupportBuilder
        {
            // A group master gets no builder. Every other module offers SCMSoft whether or not a
            // card is present; CurrentSupportBuilder is the variant that checks the cards.
            get
            {
                if (IsGroupMaster)
                {
                    return new Builder[] { };
                }

                return new[] { BUILDER_SCMSOFT };
            }
        }

        public Builder[] CurrentSupportBuilder
        {
            get
            {
                // Each lookup below must succeed, or the result is empty. Both slots and both
                // protocol parameters have to exist even when only one card qualifies.
                if (IsGroupMaster)
                {
                    return new Builder[] { };
                }

                var card1FunctionCardSlot = FunctionCardBox.FunctionCardSlotList
                    .FirstOrDefault(x => x.PhysicalPortId == Card1_PhysicalPort_Id);
                if (card1FunctionCardSlot == null)
                {
                    return new Builder[] { };
                }

                var card2FunctionCardSlot = FunctionCardBox.FunctionCardSlotList
                    .FirstOrDefault(x => x.PhysicalPortId == Card2_PhysicalPort_Id);
                if (card2FunctionCardSlot == null)
                {
                    return new Builder[] { };
                }

                var param1 = ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == (uint)Card1_Protocol);
                if (param1 == null)
                {
                    return new Builder[] { };
                }

                var param21 = ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == (uint)Card2_Protocol);
                if (param21 == null)
                {
                    return new Builder[] { };
                }

                // A card qualifies when its protocol parameter parses to 3 and its slot is not
                // NoExtensionCard. For example, param1 "0003" with a card in slot 1 and param21
                // "0000" still yields SCMSoft, because one qualifying card is enough.
                var isCard1Selected =
                    param1.Value.ConvertHexStringToUInt16() == Param1_UDLink_Value
                    && card1FunctionCardSlot.Type != FunctionCardSlotType.NoExtensionCard;

                var isCard2Selected =
                    param21.Value.ConvertHexStringToUInt16() == Param21_UDLink_Value
                    && card2FunctionCardSlot.Type != FunctionCardSlotType.NoExtensionCard;

                if (isCard1Selected || isCard2Selected)
                {
                    return new[] { BUILDER_SCMSOFT };
                }
                else
                {
                    return new Builder[] { };
                }
            }
        }

        /// <summary>
        /// 產品型錄清單
        /// </summary>
        public IEnumerable<IDeviceViewProductInfo> Catalogs { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Only module mode with the Right position produces a list; any other mode or position
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public virtual IEnumerable<IDeviceViewProductInfo> GetProductListByInstallRestriction(ModulePosition position)
        {
            if (_moduleMode == ModuleMode.Module)
            {
                switch (position)
                {
                    case ModulePosition.Right:
                        {
                            // && binds tighter than ||, so the "AS04SIL-A" name test applies only
                            // to safety controllers. All servo and stepper drivers pass regardless
                            // of name.
                            return Catalogs.Where(x =>
                                x.ProductType == DetailModuleType.Servo_Motor_Driver
                                || x.ProductType == DetailModuleType.Stepper_Motor_Driver
                                || x.ProductType == DetailModuleType.Safety_controller && x.ProductName == "AS04SIL-A");
                        }
                    default:
                        {
                            throw new ArgumentOutOfRangeException();
                        }
                }
            }
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// 取得GroupAttribute的可選種類清單
        /// </summary>
        /// <returns></returns>
        public override List<string> GetSupportGroupAttributeList()
        {
            // The three roles are mutually exclusive and checked in priority order. A group master
            // gets one HW RTU attribute even if it is also the main module, a main module gets the
            // EIP RTU attribute, and any other module gets the three reserve/subgroup entries.
            List<string> result = new List<string> { };
            if (IsGroupMaster)
            {
                result.Add(GroupAttributeDefine.AS00SCM_HW_RTU);
            }
            else if (IsMainModule)
            {
                result.Add(GroupAttributeDefine.AS00SCM_EIP_RTU);
            }
            else
            {
                result.Add(GroupAttributeDefine.RESERVE_1);
                result.Add(GroupAttributeDefine.RESERVE_2);
                result.Add(GroupAttributeDefine.SUBGROUP);
            }
            return result;
        }

        /// <summary>
        /// 取得RangeSetting中的所有參數編號
        /// 手動編號轉換時，不需更換項目
        /// </summary>
        /// <returns></returns>
        public override List<uint> GetParamRwList()
        {
            List<uint> result = new List<uint>();

            IEnumerable<IParamRW> paramRwList = new List<IParamRW>();

            // A main module collects the two RTU Ethernet groups; every other module collects only
            // ModuleSetting. Entries are matched with case-sensitive Equals on the DDF name.
            if (IsMainModule == true)
            {
                paramRwList = DdfInfo.UserDefine.PLC.ParamRWList.Where(x =>
                    x.Name.Equals(ParamRW.RTU_Ethernet_Advance.ToString())
                    ||
                    x.Name.Equals(ParamRW.RTU_Ethernet_Basic.ToString()));
            }
            else
            {
                paramRwList = DdfInfo.UserDefine.PLC.ParamRWList.Where(x =>
                    x.Name.Equals(ParamRW.ModuleSetting.ToString()));
            }

            // Each entry's ParamNo text is expanded by SplitParamNoToList and appended in order.
            // AddRange does not remove duplicates, so a number shared by two groups appears twice.
            foreach (var paramRw in paramRwList)
            {
                result.AddRange(paramRw.ParamNo.SplitParamNoToList());
            }

            return result;
        }

        /// <summary>
        /// Left writes card type parameter 0, and any other slot value writes parameter 20. The
        /// parameter must exist in DdfParameterValueList, and the result is whatever SetValue
        /// reports.
        /// </summary>
        public override bool SetFunctionCard(FunctionCardBoxSlot slot, int cardNo)
        {
            if (slot == FunctionCardBoxSlot.Left)
            {
                return
                    DdfParameterValueList
                        .FirstOrDefault(x => x.Param_N == (uint)Card1_Function_Card_Type).SetValue(cardNo.ToString("X4"));
            }
            else
            {
                return
                    DdfParameterValueList
                        .FirstOrDefault(x => x.Param_N == (uint)Card2_Function_Card_Type).SetValue(cardNo.ToString("X4"));
            }
        }

        /// <summary>
        /// Inverse of SetFunctionCard: it reads the same parameter and parses its hex text, so
        /// "001A" returns 26.
        /// </summary>
        public override ushort GetFunctionCard(FunctionCardBoxSlot functionCardBoxSlot)
        {
            if (functionCardBoxSlot == FunctionCardBoxSlot.Left)
            {
                return
                    DdfParameterValueList
                    .FirstOrDefault(x => x.Param_N == (uint)Card1_Function_Card_Type)
                    .Value
                    .ConvertHexStringToUInt16();
            }
            else
            {
                return
                    DdfParameterValueList
                    .FirstOrDefault(x => x.Param_N == (uint)Card2_Function_Card_Type)
                    .Value
                    .ConvertHexStringToUInt16();
            }
        }

        /// <summary>
        /// 順序寫法則為順序顯示
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<FunctionCardBoxType> GetSupportFunctionCardBoxType()
        {
            return SUPPORT_FUNCTION_CARD_BOX_TYPE;
        }

        public override CardDetectMode
            GetFunctionCardDetectionMode(int? functionCardPhysicalPortId)
        {
            // Returns the same mode for every port, including a null port id.
            return CardDetectMode.DetectCardAfterModuleTypeSetting;
        }

        public override int Reload()
        {
            // Event subscription is redone after the base reload, and the base's return code is
            // passed through unchanged.
            int result = base.Reload();

            SubscribePropertyChangedEvent();

            return result;
        }

        public void ReloadCatalogs()
        {
            // Catalogs come from the EtherCAT product list keyed by this device's product code.
            // They are refreshed only when this method is called.
            Catalogs = DiaReader.GetDeviceViewProductListByCpuProductCode(ProtocolType.EtherCAT, DdfInfo.Basic.Device.ProdCode);
        }

        public IList<(int DataExchangeTableId, bool IsVisible)> IsDataExchangeTableVisible(ushort physicalPortId, FunctionCardSlotType? slotType)
        {
            var result = new List<(int DataExchangeTableId, bool IsVisible)>();

            // The port must exist in GetPhysicalPorts(); the code dereferences the lookup result
            // directly.
            var dataExchangeTableList =
                GetPhysicalPorts()
                .FirstOrDefault(x => x.Id == physicalPortId)
                .DataExchangeList;

            if (dataExchangeTableList == null || dataExchangeTableList.Any() == false)
            {
                return result;
            }

            // The flag is true only when a card is present and its protocol is none of Modbus_MAC,
            // Modbus_RTU or NA. A null slotType also counts as "card present", because null !=
            // NoExtensionCard is true. Short-circuiting means GetFunctionCardProtocol, which
            // throws for ports other than 0 and 1, is reached only when that first test passes.
            var isMACorRTU =
                slotType != FunctionCardSlotType.NoExtensionCard
                &&
                GetFunctionCardProtocol(physicalPortId) != AS00SCM_FunctionCardProtocol.Modbus_MAC
                &&
                GetFunctionCardProtocol(physicalPortId) != AS00SCM_FunctionCardProtocol.Modbus_RTU
                &&
                GetFunctionCardProtocol(physicalPortId) != AS00SCM_FunctionCardProtocol.NA;

            // Produces one pair per exchange of the port that also has a UI table in
            // ModbusDataExchangeList, and every pair carries the same visibility flag.
            foreach (var dataExchange in dataExchangeTableList)
            {
                if (ModbusDataExchangeList.FirstOrDefault(x => x.Id == dataExchange.Id) != null)
                {
                    result.Add(((int)dataExchange.Id, isMACorRTU));
                }
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the UI rows of each known table from loaded items. A table whose Id has no entry
        /// in ModbusDataExchangeList is skipped.
        /// </summary>
        public override void SetDataExchangeTable(IEnumerable<object> dataExchangeList)
        {
            // Every element must be an AsDataExchange, or Cast throws InvalidCastException partway
            // through the rebuild.
            foreach (AsDataExchange dataExchangeTable in dataExchangeList.Cast<AsDataExchange>())
            {
                var dataExchangeTableUI =
                    ModbusDataExchangeList.FirstOrDefault(x => x.Id == dataExchangeTable.Id);
                if (dataExchangeTableUI == null)
                {
                    continue;
                }

                // Row ids restart at 1 for each table and only advance when a row is actually
                // added. If items 1 and 3 are kept and item 2 is skipped, they get ids 1 and 2.
                int curID = 0;
                // The clear runs before notifications are switched off, so bound views see the
                // clear on its own. The adds that follow are batched.
                dataExchangeTableUI.DdfDataExchangeInfoList.Clear();
                try
                {
                    // The finally block restores notifications and calls ResetBindings so bound
                    // views refresh once, even if an exception escapes the loop.
                    dataExchangeTableUI.DdfDataExchangeInfoList.RaiseListChangedEvents = false;
                    foreach (AsDataExchangeItem dataExchange in dataExchangeTable.DataExchangeItemList)
                    {
                        //Not support IP is 0.0.0.0 & station ID is 0
                        if (dataExchangeTable.ProtocolType == ProtocolType.EtherNetIp)
                        {
                            // Only EtherNet/IP items are filtered on the remote IP, and only
                            // Modbus RTU items on the station id. Items of other protocols pass
                            // both checks.
                            if (dataExchange.RemoteIp.All(x => x == 0x00)) { continue; }
                        }

                        if (dataExchangeTable.ProtocolType == ProtocolType.Modbus_RTU)
                        {
                            if (dataExchange.StationId == 0) { continue; }
                        }

                        var dataExchangeInfoRowR
                            = GetDataExchangeRowByCommunication(
                                dataExchangeTable.Id,
                                dataExchange,
                                true);

                        var dataExchangeInfoRowW
                            = GetDataExchangeRowByCommunication(
                                dataExchangeTable.Id,
                                dataExchange,
                                false);

                        // Read and write rows are kept as a pair. If either builder returned null,
                        // because the device type is Variable or an ArgumentException occurred,
                        // the whole item is logged as an error and dropped.
                        if (dataExchangeInfoRowR == null || dataExchangeInfoRowW == null)
                        {
                            Log.Write(Level.Error, Language.Message.LoadDataExchangeFailed);
                            continue;
                        }

                        var dataExchangeInfoUI
                            = new DdfDataExchangeInfo(++curID)
                            {
                                IsEnabled = Convert.ToBoolean(dataExchange.Enabled),
                                SlaveAddress = dataExchange.StationId,
                            };

                        if (dataExchangeTable.ProtocolType == ProtocolType.EtherNetIp)
                        {
                            // IPAddress needs a 4- or 16-byte array. An all-zero EtherNet/IP
                            // address never reaches this line because it was skipped above.
                            dataExchangeInfoUI.IpAddress = new System.Net.IPAddress(dataExchange.RemoteIp).ToString();
                        }

                        dataExchangeInfoUI.ConnectionTimeout = dataExchange.Timeout;
                        dataExchangeInfoUI.UpdateCycle = dataExchange.RequestPacketInterval;

                        // Read/write synchronization support is decided from the read function
                        // code alone.
                        dataExchangeInfoUI.IsSupportReadWriteSynchronization
                            = DdfMappingTable.IsSyncReadWriteFunctionCode(dataExchange.ReadFunctionCode);

                        dataExchangeInfoUI.RemoteDeviceType
                            = DdfMappingTable.GetRemoteDeviceTypeEnumByByteArray(dataExchange.RemoteDeviceType);

                        // Rows is always read row first, then write row; both are built from the
                        // same item.
                        dataExchangeInfoUI.Rows.Add(dataExchangeInfoRowR);
                        dataExchangeInfoUI.Rows.Add(dataExchangeInfoRowW);

                        dataExchangeTableUI.DdfDataExchangeInfoList.Add(dataExchangeInfoUI);
                    }
                }
                finally
                {
                    dataExchangeTableUI.DdfDataExchangeInfoList.RaiseListChangedEvents = true;
                    dataExchangeTableUI.DdfDataExchangeInfoList.ResetBindings();
                }

                // The table's mode and auto-scan flag are applied after the rows, outside the try.
                // An exception while adding rows leaves them unchanged.
                dataExchangeTableUI.DataExchangeMode = dataExchangeTable.OpMode.ChangeToEnum<DataExchangeMode>();
                dataExchangeTableUI.AutoScanFirstTime = Convert.ToBoolean(dataExchangeTable.AutoScanEnable);
            }
        }

        /// <summary>
        /// A null port returns false with no change. A port other than 0 or 1 throws
        /// InvalidEnumArgumentException, which escapes because it is raised before the try.
        /// </summary>
        protected override bool FunctionCardSlotChangedEvent(int? functionCardPhysicalPortId, FunctionCardSlotType slotType)
        {
            if (functionCardPhysicalPortId == null)
            {
                return false;
            }

            int paramN;
            if (functionCardPhysicalPortId == Card1_PhysicalPort_Id)
            {
                paramN = Card1_Function_Card_Type;
            }
            else if (functionCardPhysicalPortId == Card2_PhysicalPort_Id)
            {
                paramN = Card2_Function_Card_Type;
            }
            else
            {
                throw new InvalidEnumArgumentException();
            }

            try
            {
                var parameterValue = DdfParameterValueList.FirstOrDefault(x => x.Param_N == (uint)paramN);
                var functionCardNo = GetFunctionCardNoByFunctionCardSlotType(slotType);

                // The hex texts are compared as numbers, so "1A" and "001A" count as equal. An
                // unchanged card returns true without calling SetValue, so no PropertyChanged
                // fires and no table is cleared.
                var oldCardNo = parameterValue.Value.ConvertHexStringToInt32();
                var newCardNo = functionCardNo.ConvertHexStringToInt32();
                if (oldCardNo == newCardNo)
                {
                    return true;
                }

                var isSetFCSucceeded = parameterValue.SetValue(functionCardNo);
                if (!isSetFCSucceeded) { return isSetFCSucceeded; }

                // Card number 0 means the slot is now empty, so the port's data exchange rows are
                // cleared. Any nonzero card keeps them.
                var hasCardSelected = newCardNo != 0;
                ClearDataExchangeTableIfRequired(functionCardPhysicalPortId.Value, hasCardSelected);

                return isSetFCSucceeded;
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected override bool IsRequiredToSubscribePropertyChangedEvent(IDdfParameterValue ddfParameterValue)
        {
            // Restricts handling to the two card-type and two protocol parameters;
            // DdfParameterValue_PropertyChanged throws for any other number it receives.
            return ddfParameterValue.Param_N == (uint)ModuleParamId.Param0
                || ddfParameterValue.Param_N == (uint)ModuleParamId.Param20
                || ddfParameterValue.Param_N == (uint)ModuleParamId.Param1
                || ddfParameterValue.Param_N == (uint)ModuleParamId.Param21;
        }

        protected override void DdfParameterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var parameterValue = sender as DdfParameterValue;

            // Only changes to Value are handled; every other property change and any sender that
            // is not a DdfParameterValue is ignored.
            if (parameterValue == null || e.PropertyName != nameof(parameterValue.Value))
            {
                return;
            }

            if(IsGroupMaster)
            {
                // For a group master, slot index 1 is reset to AS00COP_M on every watched value
                // change, before the parameter-specific step.
                ChangeFunctionCardSlot(functionCardSlotIndex: 1, functionCardSlotType: FunctionCardSlotType.AS00COP_M);

                switch (parameterValue.Param_N)
                {
                    case (uint)ModuleParamId.Param0:
                        {
                            // A group master forces port 0 to have no card (which clears port 0's
                            // tables) and port 1 to AS00COP_M. The new parameter value itself is
                            // not consulted.
                            FunctionCardSlotChangedEvent(functionCardPhysicalPortId: Card1_PhysicalPort_Id, FunctionCardSlotType.NoExtensionCard);
                            break;
                        }
                    case (uint)ModuleParamId.Param20:
                        {
                            FunctionCardSlotChangedEvent(functionCardPhysicalPortId: Card2_PhysicalPort_Id, FunctionCardSlotType.AS00COP_M);
                            break;
                        }
                    case (uint)ModuleParamId.Param1:
                    case (uint)ModuleParamId.Param21:
                        {
                            break;
                        }
                    default:
                        {
                            throw new NotImplementedException(string.Format(
                                "Param-{0} changed but no action is implemented",
                                parameterValue.Param_N));
                        }
                }
            }
            else
            {
                switch (parameterValue.Param_N)
                {
                    case (uint)ModuleParamId.Param0:
                    case (uint)ModuleParamId.Param20:
                    case (uint)ModuleParamId.Param1:
                    case (uint)ModuleParamId.Param21:
                        {
                            // Outside group-master mode, all four parameters go through one
                            // handler that works out the port and slot type from the current card
                            // type value.
                            OnCardPropertyChangedInModuleMode(parameterValue);
                            break;
                        }
                    default:
                        {
                            throw new NotImplementedException(string.Format(
                                "Param-{0} changed but no action is implemented",
                                parameterValue.Param_N));
                        }
                }
            }
        }

        /// <summary>
        /// Builds one side of an exchange item: isRead selects the read function code, quantity,
        /// InAddress and ReadAddress, and otherwise the write counterparts. The row's own remote
        /// side is resolved before the local address is derived from the card's device range.
        /// </summary>
        private DdfDataExchangeInfoRow GetDataExchangeRowByCommunication(
            int dataExchangeTableId,
            AsDataExchangeItem dataExchange,
            bool isRead)
        {
            var remoteDeviceType = DdfMappingTable.GetRemoteDeviceTypeEnumByByteArray(dataExchange.RemoteDeviceType);
            var functionCode = isRead ? dataExchange.ReadFunctionCode : dataExchange.WriteFunctionCode;
            var quantity = isRead ? dataExchange.ReadQuantity : dataExchange.WriteQuantity;
            var address = isRead ? dataExchange.InAddress : dataExchange.OutAddress;
            var rmoteAddress = isRead ? dataExchange.ReadAddress : dataExchange.WriteAddress;
            var addressType = dataExchange.AddressType;

            //variable device type is not supported
            if (remoteDeviceType == DeviceType.Variable)
            {
                return null;
            }

            try
            {
                var dataExchangeInfoRow = new DdfDataExchangeInfoRow
                {
                    RowType = isRead ?
                        DataExchangeInfoRowTypeOptions.Write : DataExchangeInfoRowTypeOptions.Read,
                    Quantity = quantity,
                    FunctionCode = functionCode,
                };

                // The register type depends on the device type plus function code, remote address,
                // address type and direction. It is also needed to split the address below.
                var registerType = DdfMappingTable.DevicesRegisterInfo[remoteDeviceType].GetRegisterType(functionCode, rmoteAddress, addressType, isRead);
                dataExchangeInfoRow.RemoteStartAddressType = registerType;

                uint addressInteger;
                uint addressDecimalPoint;
                // The remote address is split into integer and decimal-point parts according to
                // the device and register type.
                DdfMappingTable.GetSeparateAddress(remoteDeviceType, registerType, rmoteAddress, out addressInteger, out addressDecimalPoint);
                dataExchangeInfoRow.RemoteStartAddressInteger = addressInteger;
                dataExchangeInfoRow.RemoteStartAddressDecimalPoint = addressDecimalPoint;

                DdfMappingTable.DevicesRegisterInfo[remoteDeviceType].RegistersInfo[dataExchangeInfoRow.RemoteStartAddressType].GetDataUnitByFunctionCode(dataExchangeInfoRow.FunctionCode);

                // The local side always targets AS_Device registers, and its decimal point is
                // fixed at 0 below.
                dataExchangeInfoRow.LocalStartAddressType = RegisterType.AS_Device;

                //get relative parameters
                var physicalPort =
                    GetPhysicalPorts()
                    .FirstOrDefault(x => x.DataExchangeList.Any(y => y.Id == dataExchangeTableId));
                var functionCardSlot =
                    FunctionCardBox.FunctionCardSlotList
                    .FirstOrDefault(x => x.PhysicalPortId == physicalPort.Id);

                dataExchangeInfoRow.LocalStartAddressInteger
                    = CreateAS00SCMStartAddressInteger(
                        isRead,
                        address,
                        functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange.InputStartValue);

                dataExchangeInfoRow.LocalStartAddressDecimalPoint = 0;

                return dataExchangeInfoRow;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Maps a card-relative address to a local device address. Read addresses 0x0000-0x0063 and
        /// 0x0200-0x0263 land at offsets 0-99 from deviceRange, and write addresses 0x0100-0x0163
        /// and 0x0300-0x0363 land at offsets 100-199. For example, with deviceRange 0x1000, read
        /// 0x0205 gives 0x1005 and write 0x0305 gives 0x1000 + 0x64 + 5 = 0x1069.
        /// </summary>
        private uint CreateAS00SCMStartAddressInteger(
            bool isRead,
            uint address,
            uint deviceRange)
        {
            if (isRead)
            {
                if (address >= 0x0000 && address <= 0x0063)
                {
                    return deviceRange + address;
                }
                else if (address >= 0x0200 && address <= 0x0263)
                {
                    return deviceRange + address - 0x0200;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                if (address >= 0x0100 && address <= 0x0163)
                {
                    return deviceRange + 0x64 + address - 0x0100;
                }
                else if (address >= 0x0300 && address <= 0x0363)
                {
                    return deviceRange + 0x64 + address - 0x0300;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The box type is adapted to the card before the slot is added, so the new slot fits the
        /// box's type.
        /// </summary>
        private void ChangeFunctionCardSlot(int functionCardSlotIndex, FunctionCardSlotType functionCardSlotType)
        {
            _functionCardBox.ChangeBoxTypeToFitCard(functionCardSlotType);
            _functionCardBox.AddFunctionCardSlot(functionCardSlotIndex, functionCardSlotType);
        }

        private AS00SCM_FunctionCardProtocol GetFunctionCardProtocol(ushort portId)
        {
            int paramN;

            // Port 0 reads protocol parameter 1 and port 1 reads parameter 21; any other port
            // throws.
            if (portId == Card1_PhysicalPort_Id)
            {
                paramN = Card1_Protocol;
            }
            else if (portId == Card2_PhysicalPort_Id)
            {
                paramN = Card2_Protocol;
            }
            else
            {
                throw new NotImplementedException("unknown port ID");
            }

            var functionCardProtocol =
                DdfParameterValueList
                .FirstOrDefault(x => x.Param_N == (uint)paramN)
                .GetValue()
                .ConvertHexStringToUInt16();

            try
            {
                return (AS00SCM_FunctionCardProtocol)functionCardProtocol;
            }
            catch (Exception)
            {
                return AS00SCM_FunctionCardProtocol.NotDefined;
            }
        }

        /// <summary>
        /// Param0/Param1 map to port 0 with card type parameter 0, and Param20/Param21 map to port
        /// 1 with parameter 20.
        /// </summary>
        private void OnCardPropertyChangedInModuleMode(DdfParameterValue ddfParameterValue)
        {
            int functionCardTypeParam_N;
            int physicalPortId;

            if (ddfParameterValue.Param_N == (uint)ModuleParamId.Param0
             || ddfParameterValue.Param_N == (uint)ModuleParamId.Param1)
            {
                physicalPortId = Card1_PhysicalPort_Id;
                functionCardTypeParam_N = Card1_Function_Card_Type;
            }
            else if (ddfParameterValue.Param_N == (uint)ModuleParamId.Param20
                  || ddfParameterValue.Param_N == (uint)ModuleParamId.Param21)
            {
                physicalPortId = Card2_PhysicalPort_Id;
                functionCardTypeParam_N = Card2_Function_Card_Type;
            }
            else
            {
                throw new NotImplementedException(string.Format(
                    "No action defined for Param-{0}",
                    ddfParameterValue.Param_N));
            }

            // Only card-type changes rebuild the slot. Protocol changes still re-check clearing
            // and raise the slot notification.
            var isSlotTypeChanged =
                ddfParameterValue.Param_N == (uint)ModuleParamId.Param0
                ||
                ddfParameterValue.Param_N == (uint)ModuleParamId.Param20;

            var paramFunctionCardType
                = DdfParameterValueList
                    .FirstOrDefault(x => x.Param_N == (uint)functionCardTypeParam_N);

            // A missing card type parameter is only logged at Info level, and the method returns
            // without clearing or notifying.
            if (paramFunctionCardType == null)
            {
                Log.Write(Level.Info, string.Format("Cannot find Param-{0}", functionCardTypeParam_N));
                return;
            }

            var functionCardList
                = GetModeInformation()
                .PhysicalPortList
                .SelectMany(x => x.FunctionCardList);

            // The card number from the hex parameter is looked up among every port's function
            // cards in the mode information. The first card with that CardNo supplies the slot
            // type from its hex ModuleID; no match means NoExtensionCard.
            var paramFunctionCardTypePresentValue = paramFunctionCardType.Value.ConvertHexStringToInt32();

            var functionCard = functionCardList.FirstOrDefault(x => x.CardNo == paramFunctionCardTypePresentValue);

            FunctionCardSlotType functionCardSlotType = FunctionCardSlotType.NoExtensionCard;

            if (functionCard != null)
            {
                functionCardSlotType = (FunctionCardSlotType)functionCard.ModuleID.ConvertHexStringToInt32();
            }

            if (isSlotTypeChanged)
            {
                ChangeFunctionCardSlot(
                   functionCardSlotIndex: physicalPortId,
                   functionCardSlotType: functionCardSlotType);
            }

            var hasCardSelected = functionCardSlotType != FunctionCardSlotType.NoExtensionCard;
            ClearDataExchangeTableIfRequired(physicalPortId, hasCardSelected);

            // The notification fires for every handled change, including protocol changes where
            // the slot itself was not rebuilt.
            _functionCardBox.SlotChangedNotify.Invoke
                (new SlotChangedEventArgs
                {
                    FunctionCardPhysicalPortId = physicalPortId,
                    FunctionCardSlotType = functionCardSlotType,
                });
        }

        private void ClearDataExchangeTableUnderPhysicalPort(int portId)
        {
            // The port id must exist in GetPhysicalPorts(), because the lookup result is
            // dereferenced directly.
            var dataExchangeTableList =
                GetPhysicalPorts()
                .FirstOrDefault(x => x.Id == portId)
                .DataExchangeList;

            if (dataExchangeTableList == null || dataExchangeTableList.Any() == false)
            {
                return;
            }

            // Only the row lists of matching UI tables are emptied; their DataExchangeMode and
            // AutoScanFirstTime are left as they are.
            foreach (var dataExchange in dataExchangeTableList)
            {
                var dataExchangeTable = ModbusDataExchangeList.FirstOrDefault(x => x.Id == dataExchange.Id);

                if (dataExchangeTable != null && dataExchangeTable.DdfDataExchangeInfoList != null)
                {
                    dataExchangeTable.DdfDataExchangeInfoList.Clear();
                }
            }
        }

        /// <summary>
        /// Clears only when the port has no card; selecting any card leaves the existing rows in
        /// place.
        /// </summary>
        private void ClearDataExchangeTableIfRequired(int physicalPortId, bool hasCardSelected)
        {
            if (!hasCardSelected)
            {
                ClearDataExchangeTableUnderPhysicalPort(physicalPortId);
            }
        }

        public override RectangleF GetExtensionIOImagePosition()
        {
            const float imageWidth = 15f;

            float maxImageHeight = Image.Height;
            // The usable height is the module height minus padding on both sides. The image-space
            // X and width are scaled by usableHeight / Image.Height, while Height is the full
            // usable height.
            float modulePadding = (AppearanceDefine.MODULE_HEIGHT - AppearanceDefine.PADDING_SIZE - AppearanceDefine.PADDING_SIZE);

            const float positionX = 13;

            return new RectangleF
            {
                X = positionX * modulePadding / maxImageHeight,
                Y = 0,
                Width = imageWidth * modulePadding / maxImageHeight,
                Height = modulePadding,
            };
        }

        /// <summary>
        /// Card slot rectangles are given in image-space units scaled by 41 / Image.Height. The
        /// float cast keeps that division fractional.
        /// </summary>
        public override RectangleF GetFunctionCardSlotImagePosition(int? functionCardPhysicalPortId)
        {
            RectangleF functionCardSlotPosition = new RectangleF();

            const float imageWidth = 8f;

            float maxImageHeight = Image.Height;

            //quote from As00Scm draw.vsdx, the field should be divid by the height of Esi image(Line 117)
            float zoomRatio = (float)41 / Image.Height;

            const float positionX = 3.5f;
            const float fcHeight = 26.4f;

            // Both slots share X, width and height and differ only in Y (8.2 for port 0, 42 for
            // port 1). Any other id, including null, gets an empty rectangle.
            if (functionCardPhysicalPortId == Card1_PhysicalPort_Id)
            {
                functionCardSlotPosition.X = positionX * zoomRatio;
                functionCardSlotPosition.Y = 8.2f * zoomRatio;
                functionCardSlotPosition.Width = imageWidth * zoomRatio;
                functionCardSlotPosition.Height = fcHeight * zoomRatio;
            }
            else if (functionCardPhysicalPortId == Card2_PhysicalPort_Id)
            {
                functionCardSlotPosition.X = positionX * zoomRatio;
                functionCardSlotPosition.Y = 42f * zoomRatio;
                functionCardSlotPosition.Width = imageWidth * zoomRatio;
                functionCardSlotPosition.Height = fcHeight * zoomRatio;
            }
            else
            {
                functionCardSlotPosition = new RectangleF();
            }

            return functionCardSlotPosition;
        }

        public override RectangleF GetErrorLight()
        {
            // Only X and Y are set, so the rectangle has zero width and height.
            return new RectangleF
            {
                X = (Image.Width / 2) + 4.5f,
                Y = 4f,
            };
        }
        #endregion
    }
}

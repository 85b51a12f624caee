/*
 * An abstract base for AS300-family CPU devices whose parameters are located by hex addresses
 * taken from description data, held as DDF parameter values. It turns each ParamRW group of
 * parameters into one packed word block for communication, writes a hex stream back into a group's
 * parameters starting at a matched address, and reads a single parameter out of packed blocks. In
 * all three paths a parameter's position depends on the address gaps between consecutive
 * parameters of its group. The CAN port working-mode parameter chooses which remote-module-count
 * parameter is read, written or range-checked. The same count drives group-count notifications
 * through ChangeGroupCountEventNotify. Modbus data exchange tables are rebuilt from project
 * AsDataExchange objects, and tables or entries with zero read and write quantities under
 * block-mode auto scan are rejected.
 */
using DataExchangeInfoRowTypeOptions = SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions;
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using System.Net;
using SolsaVel.Common.Logger;
using SolsaVel.DescriptionFile.DdfParameter;
using System.Text;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// AS300 variant devices does not have fixed addresses for parameters
    /// </summary>
    public abstract class As300VariantCpuBase : HardwareConfigurationImp, IAsCpuParameter, IModuleEnable, IProductCatalog, IDeviceRangeRule, IParameterBehavior
    {
        #region Rx New_ESI_ReadF Parameter Number List

        /// <summary>
        /// Station Name parameter number
        /// </summary>
        protected internal const int PLC_LABEL = 0;

        /// <summary>
        /// IO Allocation Setting when power ON
        /// </summary>
        protected internal const int IO_Allocation_Setting_When_Power_On = 4;

        /// <summary>
        /// LAN ip address params number
        /// </summary>
        protected internal const int IP_ADDRESS = 106;

        /// <summary>
        /// Card1 detection mode
        /// </summary>
        protected internal const int Card1_Detect_Mode = 500;

        /// <summary>
        /// Card1 manual select card
        /// </summary>
        protected internal const int Card1_Manual_Select_Card = 501;

        /// <summary>
        /// Card2 detection mode
        /// </summary>
        protected internal const int Card2_Detect_Mode = 600;

        /// <summary>
        /// Card2 manual select card
        /// </summary>
        protected internal const int Card2_Manual_Select_Card = 601;

        /// <summary>
        /// CAN port working mode
        /// </summary>
        protected internal const int CAN_PORT_Working_Mode = 615;

        /// <summary>
        /// Remote module number for AS mode
        /// </summary>
        protected internal const int AS_Remote_Module_No = 617;
        /// <summary>
        /// Remote module number for ASDA-A3 mode
        /// </summary>
        protected internal const int Number_Of_Remote_Module_For_ASDA = 625;

        #endregion

        /// <summary>
        /// Derived classes return, for each parameter number, whether the data exchange table is
        /// shown for the given physical port and optional function card slot type.
        /// </summary>
        public abstract IList<(int paramN, bool isVisible)> IsDataExchangeTableVisible(ushort physicalPortId, FunctionCardSlotType? slotType);

        public MyEventHandler<IoAllocationSettingWhenPowerOnMode> IoAllocationSettingWhenPowerOnChanged { get; } = new MyEventHandler<IoAllocationSettingWhenPowerOnMode>();

        /// <summary>
        /// Fixed D device ranges exposed through IDeviceRangeRule: the CPU range ends at the same
        /// value (29000) where the RTU range starts.
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D { get; } = 28000;

        public uint END_DEVICERANGE_CPU_TYPE_D { get; } = 29000;

        public uint START_DEVICERANGE_RTU_TYPE_D { get; } = 29000;

        public uint END_DEVICERANGE_RTU_TYPE_D { get; } = 30000;

        public uint DEVICERANGE_D_SIZE { get; }= 20;

        public uint END_DEVICERANGE_TYPE_X { get; } = 64;

        public uint END_DEVICERANGE_TYPE_Y { get; } = 64;

        public uint TYPE_XADDY_DEVICERANGE_COUNT { get; } = 64;

        /// <summary>
        /// Initialize By Auto-Detect
        /// </summary>
        /// <param name="hardwareConfiguration"></param>
        internal As300VariantCpuBase(HardwareConfigurationImp hardwareConfiguration) : base(hardwareConfiguration)
        {
        }

        /// <summary>
        /// Initialize By Planner
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="isMainModule"></param>
        /// <param name="isGroupMaster"></param>
        /// <param name="hostDevice"></param>
        internal As300VariantCpuBase(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        /// <summary>
        /// Reads the visible parameter 615, which is the same number as CAN_PORT_Working_Mode. A
        /// missing or hidden parameter gives false. A value of 2 gives false, and any other value,
        /// for example "1", gives true.
        /// </summary>
        public override bool IsRtuMode
        {
            get
            {
                var param = DdfParameterValueList.FirstOrDefault(x => x.Visible && x.Param_N == 615);

                if (param == null)
                {
                    return false;
                }
                else
                {
                    if (param.Value.ConvertHexStringToInt32() == 2)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Stays null until ReloadCatalogs assigns it, so ReloadCatalogs must run before
        /// GetProductListByInstallRestriction is enumerated.
        /// </summary>
        public IEnumerable<IDeviceViewProductInfo> Catalogs { get; protected set; }

        /// <summary>
        /// Runs the base reload first, then SubscribePropertyChangedEvent, and returns the base
        /// result unchanged.
        /// </summary>
        public override int Reload()
        {
            int result = base.Reload();
            SubscribePropertyChangedEvent();
            return result;
        }

        /// <summary>
        /// Get all device product info.
        /// </summary>
        public virtual void ReloadCatalogs()
        {
            // The list is requested by this CPU's product code with ProtocolType.Unknown, so only
            // the product code selects the entries.
            var productList = DiaReader.GetDeviceViewProductListByCpuProductCode(ProtocolType.Unknown, DdfInfo.Basic.Device.ProdCode);
            var cpuCatalogs = new List<IDeviceViewProductInfo>();
            // RTU and remote module products are dropped. Every other product is kept in the order
            // returned, and Catalogs is replaced by a new list on each call.
            foreach (var item in productList)
            {
                if (item.ProductType == DetailModuleType.RTU)
                {
                    continue;
                }
                else if (item.ProductType == DetailModuleType.RemoteModule)
                {
                    continue;
                }
                else
                {
                    cpuCatalogs.Add(item);
                }
            }

            Catalogs = cpuCatalogs;
        }

        public override int GetWorkingModeParameterNo()
        {
            return CAN_PORT_Working_Mode;
        }

        /// <summary>
        /// A fixed limit for this family, independent of parameter values; GetMaxRemoteModuleCount
        /// below is likewise fixed at 15.
        /// </summary>
        public override int GetMaxSupportModuleCount()
        {
            return 32;
        }

        public override uint GetMaxRemoteModuleCount()
        {
            return 15;
        }

        public IoAllocationSettingWhenPowerOnMode GetIoAllocationSettingWhenPowerOnMode()
        {
            // Parameter 4's hex value is cast straight to the enum, so a value such as "1" becomes
            // the member numbered 1, and an undefined number stays as a raw enum value.
            IoAllocationSettingWhenPowerOnMode result = (IoAllocationSettingWhenPowerOnMode)DdfParameterValueList.FirstOrDefault(x => x.Param_N == IO_Allocation_Setting_When_Power_On).Value.ConvertHexStringToInt32();
            return result;
        }

        /// <summary>
        /// Gets the products that can be installed at the given position
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public virtual IEnumerable<IDeviceViewProductInfo> GetProductListByInstallRestriction(ModulePosition position)
        {
            // First position offers only Type_A products. Second position offers F_Card, Type_B,
            // Type_C and ES_Module products. Any other position throws. The filter runs lazily
            // when the caller enumerates it.
            switch (position)
            {
                case ModulePosition.First:
                    return Catalogs.Where(x => x.ProductType == DetailModuleType.Type_A);
                case ModulePosition.Second:
                    return Catalogs.Where(x => x.ProductType == DetailModuleType.F_Card || x.ProductType == DetailModuleType.Type_B || x.ProductType == DetailModuleType.Type_C || x.ProductType == DetailModuleType.ES_Module);
            }
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Builds one ParameterInfo per ParamRW entry. BeginAddr is the first parameter's address,
        /// DataList holds the packed words of every parameter in the group, WordCount spans the
        /// first to the end of the last, and Id comes from the entry.
        /// </summary>
        public List<ParameterInfo> GetCpuParameterInfoList()
        {
            List<ParameterInfo> parameterInfoList = new List<ParameterInfo>();
            foreach (var rw in DdfInfo.UserDefine.PLC.ParamRWList)
            {
                // ParamNo is a text list of parameter numbers. Its order fixes both the packing
                // order and which parameters count as first and last.
                var paramNoList = rw.ParamNo.SplitParamNoToList();
                ParameterInfo info = new ParameterInfo();
                // Both ends are looked up in ParameterBehavior's list. The first end supplies
                // BeginAddr, and both ends are needed for WordCount.
                IDdfParameterValue firstParameterValue = ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramNoList.FirstOrDefault());
                IDdfParameterValue lastParameterValue = ParameterBehavior.DdfParameterValueList.LastOrDefault(x => x.Param_N == paramNoList.LastOrDefault());
                // A first parameter that is missing or has no address begins at 0. The whole entry
                // is skipped further down when either end is missing or its address is blank.
                info.BeginAddr = string.IsNullOrWhiteSpace(firstParameterValue?.Address) ? 0 : firstParameterValue.Address.ConvertHexStringToUInt32();
                // Each parameter except the last fills exactly the word gap to the next
                // parameter's address. The last one adds its full communication value, because no
                // next address bounds it.
                for (int paramNo = 0; paramNo < paramNoList.Count; paramNo++)
                {
                    var param = ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramNoList[paramNo]) as DdfParameterValue;
                    // A parameter number with no value entry adds no words. The data of the
                    // following parameters then shifts up.
                    if (param == null) continue;
                    if (paramNo == paramNoList.Count - 1)
                    {
                        // A 32-bit integer or float in a BIT32 field has its words swapped before
                        // packing, following IsParameterValueNeedWordSwapOnCommunication.
                        var isNeedWordSwap = IsParameterValueNeedWordSwapOnCommunication(param);
                        var values = param.GetCommunicationValue(isNeedWordSwap).ConvertHexStringToWords();
                        info.DataList.AddRange(values);
                    }
                    else
                    {
                        // The next parameter is needed to measure this one's span. If either
                        // address is blank, this parameter adds nothing to DataList.
                        var paramNext = ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == paramNoList[paramNo + 1]);
                        if (paramNext == null || string.IsNullOrWhiteSpace(paramNext.Address) || string.IsNullOrWhiteSpace(param.Address))
                        {
                            // Missing paramNext, ignore it
                            continue;
                        }

                        // occupiedWords here is the occupied amount of the word, and it cannot be obtained from Size
                        var occupiedWords = new ushort[paramNext.Address.ConvertHexStringToInt32() - param.Address.ConvertHexStringToInt32()];
                        // The span is the address difference, for example 0x14 minus 0x10 gives 4
                        // words. The value is then cut or padded to fit that span.
                        var isNeedWordSwap = IsParameterValueNeedWordSwapOnCommunication(param);
                        var values = param.GetCommunicationValue(isNeedWordSwap).ConvertHexStringToWords();
                        // When the value is longer than the span, u8 data keeps its leading words
                        // and every other type keeps its trailing words. For example, values
                        // [a,b,c] in 2 words give [a,b] for u8 and [b,c] otherwise.
                        if (values.Length > occupiedWords.Length)
                        {
                            // values longer than occupiedWords
                            if (param.Type == "u8")
                            {
                                // Take the data of the first several digits to fill
                                Array.Copy(values, 0, occupiedWords, 0, occupiedWords.Length);
                            }
                            else
                            {
                                // Take the data of the last several digits to fill
                                Array.Copy(values, values.Length - occupiedWords.Length, occupiedWords, 0, occupiedWords.Length);
                            }
                        }
                        else if (values.Length == occupiedWords.Length)
                        {
                            // values's length equals occupiedWords, just set values to occupiedWords
                            occupiedWords = values;
                        }
                        else
                        {
                            // values shorter than occupiedWords
                            // clear first, because it will automatically fill 0 later
                            Array.Clear(occupiedWords, 0, occupiedWords.Length);
                            // A shorter value is placed at the front and the rest stays zero. For
                            // example, one word v in a 3-word span gives [v,0,0].
                            Array.Copy(values, 0, occupiedWords, 0, values.Length);
                        }

                        // Words are appended in group order, so DataList mirrors the address
                        // layout from BeginAddr upward.
                        info.DataList.AddRange(occupiedWords);
                    }
                }

                // The data built above is dropped when either end is missing or has no address, so
                // that entry never gets into the result.
                if (string.IsNullOrWhiteSpace(lastParameterValue?.Address) || string.IsNullOrWhiteSpace(firstParameterValue?.Address))
                {
                    // invalid, ignore it
                    continue;
                }

                // The span from first to last is in words. For example, first address 0x100 and
                // last 0x104 with Size 2 give 6. The ushort cast keeps only the low 16 bits of
                // larger results.
                info.WordCount = (ushort)(lastParameterValue.Address.ConvertHexStringToUInt32() + lastParameterValue.Size - firstParameterValue.Address.ConvertHexStringToUInt32());
                info.Id = (int)rw.Id;
                parameterInfoList.Add(info);
            }

            return parameterInfoList;
        }

        /// <summary>
        /// Finds the parameter at the given address, then its ParamRW group. It reads the hex data
        /// from character 0 as the group's first parameter onward, so the data must begin at the
        /// group start whichever member's address matched.
        /// </summary>
        public bool SetCpuParameterByAddress(string address, string data, Func<IDdfParameterValue, bool> confirmLoadParam)
        {
            // This lookup and all the writes below use the list from _parameterDataCreator rather
            // than DdfParameterValueList.
            var parameterValues = _parameterDataCreator.GetDdfParameterValuesList().Cast<DdfParameterValue>();
            // Parameters with blank addresses are never matched. The comparison is made after both
            // sides are converted from hex.
            var param = parameterValues.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.Address) && x.Address.ConvertHexStringToInt32() == address.ConvertHexStringToInt32());
            if (param == null) return false;
            var rw = DdfInfo.UserDefine.PLC.ParamRWList.FirstOrDefault(x => x.ParamNo.SplitParamNoToList().Contains(param.Param_N));
            if (rw == null) return false;
            // Every "0x" in the data is removed, not only a leading one, so character offsets
            // count pure hex digits.
            data = data.Replace("0x", string.Empty);
            var paramNoList = rw.ParamNo.SplitParamNoToList();
            uint offset = 0;
            // The offset counts hex characters. Size is in words, so Size*2 gives bytes and
            // Size*2*2 gives characters. For example, Size 2 takes 8 characters.
            for (int i = 0; i < paramNoList.Count; i++)
            {
                var parameter = parameterValues.FirstOrDefault(x => x.Param_N == paramNoList[i]);
                // A parameter without a value entry consumes no characters and leaves the offset
                // unchanged.
                if (parameter == null) continue;
                if (i == 0)
                {
                    uint size = parameter.Size * 2;
                    // Too little data for the first parameter returns false before anything is
                    // written.
                    if (data.Length < size * 2) return false;
                    var values = data.Substring(0, (int)size * 2);
                    var parameterInfo = DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == paramNoList[i]);
                    // The value is written when there is no ParameterList entry, no callback, or
                    // the callback accepts it. A rejected parameter still advances the offset, so
                    // the later ones stay aligned.
                    if (parameterInfo == null || confirmLoadParam == null || confirmLoadParam(parameter))
                    {
                        // A u8 parameter whose Field is "30" is read as Unicode text and stored
                        // again as UTF-16 hex bytes. Any other u8 is treated as ANSI text
                        // re-encoded with Encoding.Default. All other types are stored as the raw
                        // hex.
                        if (parameterInfo != null && parameterInfo.Type == "u8" && parameterInfo.Field == 30.ToString())
                        {
                            values = values.ConvertHexStringToUnicodeString();
                            var utf16Value = Encoding.Unicode.GetBytes(values).ByteArrayToHexString();
                            SetParameterValueWithWordSwapIfNeeded(parameter, utf16Value);
                        }
                        else if (parameterInfo != null && parameterInfo.Type == "u8")
                        {
                            values = values.ConvertHexStringToAnsiString();
                            var ansi = Encoding.Default.GetBytes(values).ByteArrayToHexString();
                            SetParameterValueWithWordSwapIfNeeded(parameter, ansi);
                        }
                        else
                        {
                            SetParameterValueWithWordSwapIfNeeded(parameter, values);
                        }
                    }

                    offset += (uint)(size * 2);
                }
                else
                {
                    var lastParameter = parameterValues.FirstOrDefault(x => x.Param_N == paramNoList[i - 1]);
                    // Words between the previous parameter and this one are skipped at 4
                    // characters per word. For example, a gap of 1 word advances the offset by 4.
                    var tabooWords = ParameterOperator.GetAddressOffset(parameter, lastParameter);
                    offset += (tabooWords * 2 * 2);
                    var size = parameter.Size * 2;
                    // Running past the data returns false. Parameters earlier in the group have
                    // already been written by then.
                    if (offset + size * 2 > data.Length) return false;
                    var values = data.Substring((int)offset, (int)size * 2);
                    var parameterInfo = DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == paramNoList[i]);
                    if (parameterInfo == null || confirmLoadParam == null || confirmLoadParam(parameter))
                    {
                        if (parameterInfo != null && parameterInfo.Type == "u8" && parameterInfo.Field == 30.ToString())
                        {
                            values = values.ConvertHexStringToUnicodeString();
                            var utf16Value = Encoding.Unicode.GetBytes(values).ByteArrayToHexString();
                            SetParameterValueWithWordSwapIfNeeded(parameter, utf16Value);
                        }
                        else if (parameterInfo != null && parameterInfo.Type == "u8")
                        {
                            values = values.ConvertHexStringToAnsiString();
                            var ansi = Encoding.Default.GetBytes(values).ByteArrayToHexString();
                            SetParameterValueWithWordSwapIfNeeded(parameter, ansi);
                        }
                        else
                        {
                            SetParameterValueWithWordSwapIfNeeded(parameter, values);
                        }
                    }

                    offset += (uint)(size * 2);
                }
            }

            return true;

            // Applies the same word-swap rule used when packing, so unpacking restores the word
            // order. The success flag returned here is not checked by the loop.
            bool SetParameterValueWithWordSwapIfNeeded(IDdfParameterValue parameterValue, string value)
            {
                var isNeedWordSwap = IsParameterValueNeedWordSwapOnCommunication(parameterValue);
                return (parameterValue as DdfParameterValue).SetCommunicationValue(value, isNeedWordSwap);
            }
        }

        /// <summary>
        /// Locates paramN's ParamRW group and the packed block whose BeginAddr equals the group's
        /// first address. It walks word offsets through DataList and returns that parameter's words
        /// as four-digit hex. For example, words 0x1234 and 0xABCD give "1234ABCD".
        /// </summary>
        public bool GetCpuParameterValueByParamN(IEnumerable<ParameterInfo> parameterInfoList, uint paramN, out string paramValue)
        {
            paramValue = string.Empty;
            var rw = DdfInfo.UserDefine.PLC.ParamRWList.FirstOrDefault(x => x.ParamNo.SplitParamNoToList().Contains(paramN));
            if (rw == null) return false;
            var pvs = _parameterDataCreator.GetDdfParameterValuesList();
            var paramNoList = rw.ParamNo.SplitParamNoToList();
            IDdfParameterValue parameter = pvs.FirstOrDefault(x => x.Param_N == paramNoList[0]);
            // The first parameter's address is the key that matches a block from
            // GetCpuParameterInfoList, so without it nothing can be found.
            if (parameter == null || string.IsNullOrWhiteSpace(parameter.Address)) return false;
            var parameterInfo = parameterInfoList.FirstOrDefault(x => x.BeginAddr == parameter.Address.ConvertHexStringToUInt32());
            if (parameterInfo == null) return false;
            uint offset = 0;
            for (int i = 0; i < paramNoList.Count; ++i)
            {
                parameter = pvs.FirstOrDefault(x => x.Param_N == paramNoList[i]);
                // A missing or address-less parameter is skipped without moving the offset.
                if (parameter == null || string.IsNullOrWhiteSpace(parameter.Address)) continue; // missing param
                if (i != 0)
                {
                    var lastParameter = pvs.FirstOrDefault(x => x.Param_N == paramNoList[i - 1]);
                    // Unlike SetCpuParameterByAddress, this offset counts words, because DataList
                    // holds one word per element.
                    var tabooWords = ParameterOperator.GetAddressOffset(parameter, lastParameter);
                    offset += tabooWords;
                }

                var size = (uint)parameter.Size;
                // A block too short to hold this parameter ends the search with false.
                if (offset + size > parameterInfo.DataList.Count) return false;
                if (parameter.Param_N == paramN)
                {
                    for (int j = (int)offset; j < offset + size; ++j)
                    {
                        paramValue += parameterInfo.DataList[j].ToString("X4");
                    }

                    return true;
                }

                offset += size;
            }

            // Reached when paramN's own entry was skipped as missing or has no address.
            return false;
        }

        /// <summary>
        /// Card2's detection mode is decoded from the packed blocks. On failure the out value is 0
        /// and the result is false.
        /// </summary>
        public bool GetCpuParameterCard2_DetectionMode(IEnumerable<ParameterInfo> parameterInfoList, out CardDetectMode cardDetectMode)
        {
            if (GetCpuParameterValueByParamN(parameterInfoList, (uint)Card2_Detect_Mode, out string value))
            {
                cardDetectMode = (CardDetectMode)value.ConvertHexStringToInt32();
                return true;
            }

            cardDetectMode = 0;
            return false;
        }

        /// <summary>
        /// The stored value is a card number that is matched against CardNo across all physical
        /// ports, and the card's ModuleID hex becomes the slot type. The result is true even when
        /// no card matches, and then the slot type stays 0.
        /// </summary>
        public bool GetCpuParameterCard2_ManualSelectCard(IEnumerable<ParameterInfo> parameterInfoList, out FunctionCardSlotType functionCardSlotType)
        {
            functionCardSlotType = 0;
            if (GetCpuParameterValueByParamN(parameterInfoList, (uint)Card2_Manual_Select_Card, out string value))
            {
                var fc = GetModeInformation().PhysicalPortList.SelectMany(x => x.FunctionCardList).FirstOrDefault(x => x.CardNo == value.ConvertHexStringToInt32());
                if (fc != null)
                {
                    functionCardSlotType = (FunctionCardSlotType)fc.ModuleID.ConvertHexStringToInt32();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Define Constant of Eip, ECAT, Canopen building parameter value
        /// </summary>
        protected internal static readonly Builder BUILDER_ECAT_BUILDER = new Builder(ExternalExecute.Soft.ECAT_BUILDER, ExternalExecute.Soft.ECAT_BUILDER.GetDisplayName());

        /// <summary>
        /// The EIP and CANopen builders use fixed display names. The two CANopen builders start the
        /// same CANOPEN_BUILDER and differ only in the name shown.
        /// </summary>
        protected internal static readonly Builder BUILDER_EIP_BUILDER = new Builder(ExternalExecute.Soft.EIP_BUILDER, "EIP Builder");

        protected internal static readonly Builder BUILDER_CANOPEN_BUILDER = new Builder(ExternalExecute.Soft.CANOPEN_BUILDER, "CANopen Builder");

        protected internal static readonly Builder BUILDER_CANOPEN_BUILDER_WITH_FCOPM = new Builder(ExternalExecute.Soft.CANOPEN_BUILDER, "CANopen Builder (AS-FCOPM)");
        
        public override ushort GetCanPortWorkingMode()
        {
            var e = DdfParameterValueList.FirstOrDefault(x => x.Param_N == CAN_PORT_Working_Mode);
            // The working mode is taken from the parameter's hex value, whether or not the
            // parameter is visible.
            return e.Value.ConvertHexStringToUInt16();
        }

        /// <summary>
        /// The mode selects which count parameter's range applies: CANopen uses 617, and
        /// Speed_Optimize and FcOPM use 625. RTU and any other mode return false with min and max
        /// at 0.
        /// </summary>
        public override bool GetRemoteModuleCountRangeLimit(int workingMode, out int min, out int max)
        {
            min = 0;
            max = 0;
            switch ((ASCanPortWorkingMode)workingMode)
            {
                case ASCanPortWorkingMode.CANopen:
                    GetParameterRangeLimit(AS_Remote_Module_No, out min, out max);
                    return true;
                case ASCanPortWorkingMode.Canopen_Speed_Optimize:
                case ASCanPortWorkingMode.Canopen_FcOPM:
                    GetParameterRangeLimit(Number_Of_Remote_Module_For_ASDA, out min, out max);
                    return true;
                case ASCanPortWorkingMode.RTU:
                default:
                    return false;
            }                
        }

        /// <summary>
        /// Reads the current count from the parameter that the mode selects, following the same
        /// mapping as GetRemoteModuleCountRangeLimit.
        /// </summary>
        public override bool GetRemoteModuleCount(int workingMode, out int count)
        {            
            count = 0;
            switch ((ASCanPortWorkingMode)workingMode)
            {
                case ASCanPortWorkingMode.CANopen:
                    count = DdfParameterValueList.FirstOrDefault(x => x.Param_N == AS_Remote_Module_No).Value.ConvertHexStringToInt32();
                    return true;
                case ASCanPortWorkingMode.Canopen_Speed_Optimize:
                case ASCanPortWorkingMode.Canopen_FcOPM:
                    count = DdfParameterValueList.FirstOrDefault(x => x.Param_N == Number_Of_Remote_Module_For_ASDA).Value.ConvertHexStringToInt32();
                    return true;
                case ASCanPortWorkingMode.RTU:
                default:
                    return false;
            }
        }

        public override bool GetRemoteModuleCount(out int count)
        {
            int workingModeParameterNo = GetWorkingModeParameterNo();
            var workingModeParameterValue = DdfParameterValueList.FirstOrDefault(x => x.Param_N == workingModeParameterNo);
            // A disabled or hidden working-mode parameter counts as zero remote modules, and that
            // counts as success.
            if (!workingModeParameterValue.Enabled || !workingModeParameterValue.Visible)
            {
                count = 0;
                return true;
            }
            var workingMode = workingModeParameterValue.Value.ConvertHexStringToInt32();
            return GetRemoteModuleCount(workingMode, out count);
        }

        public override bool SetRemoteModuleCount(int workingMode, int count)
        {
            IDdfParameterValue countParameter;
            switch ((ASCanPortWorkingMode)workingMode)
            {
                case ASCanPortWorkingMode.CANopen:
                    countParameter = DdfParameterValueList.FirstOrDefault(x => x.Param_N == AS_Remote_Module_No);
                    break;
                case ASCanPortWorkingMode.Canopen_Speed_Optimize:
                case ASCanPortWorkingMode.Canopen_FcOPM:
                    countParameter = DdfParameterValueList.FirstOrDefault(x => x.Param_N == Number_Of_Remote_Module_For_ASDA);
                    break;
                case ASCanPortWorkingMode.RTU:
                default:
                    return false;
            }                        
            // The count is written as hex, for example 10 becomes "A". If SetValue fails, the
            // parameter falls back to its default, and the call succeeds if either step succeeds.
            return countParameter.SetValue(count.ToString("X")) || countParameter.SetDefaultValue();
        }

        public override bool SetRemoteModuleCount(int count)
        {
            int workingModeParameterNo = GetWorkingModeParameterNo();
            // Uses the working mode currently stored, so the count goes to the parameter that
            // matches that mode.
            var workingMode = DdfParameterValueList.FirstOrDefault(x => x.Param_N == workingModeParameterNo).Value.ConvertHexStringToInt32();
            return SetRemoteModuleCount(workingMode, count);
        }

        public override bool SetWorkingModeParameterNo(int workingMode)
        {
            var parameter = DdfParameterValueList.FirstOrDefault(x => x.Param_N == CAN_PORT_Working_Mode);
            if (parameter == null)
                return false;
            // The result of SetValue is not checked, so true means only that the parameter exists.
            parameter.SetValue(workingMode.ToString("X"));
            return true;
        }

        public override bool RemoveAllRemoteRack()
        {
            try
            {
                // Group-count notifications are held while the count changes and resumed in
                // finally, including on the early return for a non-main module.
                ChangeGroupCountEventNotify.SuspendNotify();


                if (IsMainModule == false)
                {
                    return false;
                }

                var workingMode = DdfParameterValueList.FirstOrDefault(x => x.Param_N == CAN_PORT_Working_Mode).Value.ConvertHexStringToInt32();

                // Setting the count to 0 through the mode-selected parameter removes every remote
                // rack.
                return SetRemoteModuleCount(workingMode, 0);
            }
            finally
            {
                ChangeGroupCountEventNotify.ResumeNotify();
            }
        }

        public override bool RemoveRemoteRack()
        {
            try
            {
                ChangeGroupCountEventNotify.SuspendNotify();
                if (IsMainModule == false)
                {
                    return false;
                }

                var workingMode = DdfParameterValueList.FirstOrDefault(x => x.Param_N == CAN_PORT_Working_Mode).Value.ConvertHexStringToInt32();
                int count;
                // The success flag is ignored. In RTU mode the count stays 0 and the following
                // SetRemoteModuleCount returns false. For example, a count of 3 is set to 2.
                GetRemoteModuleCount(workingMode, out count);
                return SetRemoteModuleCount(workingMode, count - 1);
            }
            finally
            {
                ChangeGroupCountEventNotify.ResumeNotify();
            }
        }

        public override bool IsRtuCountParameter(int paramN)
        {
            // Both count parameters count here, whichever working mode is active.
            return paramN == AS_Remote_Module_No || paramN == Number_Of_Remote_Module_For_ASDA;
        }

        /// <summary>
        /// Checks one connection, taking the proposed setting if one is given and otherwise the
        /// stored one. Rows[0] is the read row and Rows[1] the write row, matching the order
        /// SetDataExchangeTable adds them.
        /// </summary>
        public override MyResult IsNewSettingValid(int tableId, int connectionId, IDdfDataExchangeInfo newSetting)
        {
            var table = ModbusDataExchangeList.FirstOrDefault(x => x.Id == tableId);
            if (table == null)
            {
                return MyResult.Failure("Table not found");
            }
            var connection = table.DdfDataExchangeInfoList.FirstOrDefault(x => x.IdCellMerge == connectionId);
            if (connection == null)
            {
                return MyResult.Failure("Connection not found");
            }
            IDdfDataExchangeInfoRow readRow, writeRow;
            bool isEnabled;
            if (newSetting == null)
            {
                readRow = connection.Rows[0];
                writeRow = connection.Rows[1];
                isEnabled = connection.IsEnabled;
            }
            else
            {
                readRow = newSetting.Rows[0];
                writeRow = newSetting.Rows[1];
                isEnabled = newSetting.IsEnabled;
            }

            var readQuantity = readRow.Quantity;
            var writeQuantity = writeRow.Quantity;
            // Only an enabled connection with both quantities 0 in a block-mode table with
            // first-time auto scan fails. ErrorInfo1 and ErrorInfo2 name the offending setting and
            // field.
            if (table.AutoScanFirstTime && table.DataExchangeMode == DataExchangeMode.BlockMode && isEnabled && readQuantity == 0 && writeQuantity == 0)
            {
                // 避免在自動掃描的情況下，通訊項目生效表的讀寫數量都為 0 導致韌體跳 panic 問題
                var result = MyResult.Failure(Message.AsCpuOlderFirmwareBugPreventionMessage1);
                result.ErrorInfo1 = "AutoScanFirstTime";
                result.ErrorInfo2 = "Quantity";
                return result;
            }
            return MyResult.OK();
        }

        public override MyResult IsDataExchangeTableSettingValid(int tableId)
        {
            var table = ModbusDataExchangeList.FirstOrDefault(x => x.Id == tableId);
            if (table == null)
            {
                return MyResult.Failure("Table not found");
            }
            var isModeBlock = table.DataExchangeMode == DataExchangeMode.BlockMode;
            var isAutoScan = table.AutoScanFirstTime;
            // Applies the same zero-quantity rule to every existing entry of the table, not just
            // one connection.
            if (isModeBlock && isAutoScan && HasDataExchangeTableEntryEnabledWithReadWriteLengthSetToZero(table))
            {
                // 避免在自動掃描的情況下，通訊項目生效表的讀寫數量都為 0 導致韌體跳 panic 問題
                return MyResult.Failure(Message.AsCpuOlderFirmwareBugPreventionMessage1);
            }
            var canDiffst = CanDataExchangeTableSlaveIdDiffer(tableId);
            // When slave IDs may not differ but the table uses more than one distinct slave
            // address, the failure from CanDataExchangeTableSlaveIdDiffer is returned as is.
            if (!canDiffst.Result && GetAllSlaveAddressUnderDataExchangeTable(tableId).Count > 1)
            {
                return canDiffst;
            }
            return MyResult.OK();
        }

        /// <summary>
        /// Rebuilds each matching table from a project AsDataExchange. List-change events are held
        /// while entries are added, and a single ResetBindings in finally updates bound views.
        /// </summary>
        public override void SetDataExchangeTable(IEnumerable<object> dataExchangeList)
        {
            foreach (var dataExchangeTable in dataExchangeList.Cast<AsDataExchange>())
            {
                var dataExchangeTableInstance = ModbusDataExchangeList.FirstOrDefault(x => x.Id == dataExchangeTable.Id);
                // A table with an unknown id is skipped; later tables are still loaded.
                if (dataExchangeTableInstance == null) continue;
                int id = 0;
                dataExchangeTableInstance.DdfDataExchangeInfoList.Clear();
                try
                {
                    dataExchangeTableInstance.DdfDataExchangeInfoList.RaiseListChangedEvents = false;
                    // Entries are loaded only when at least one item has a non-zero read or write
                    // quantity. If all are zero, nothing is loaded and at most a warning is
                    // logged.
                    if (dataExchangeTable.DataExchangeItemList.Where(dataExchange => dataExchange.ReadQuantity == 0 && dataExchange.WriteQuantity == 0).Count() != dataExchangeTable.DataExchangeItemList.Count)
                    {
                        foreach (var dataExchange in dataExchangeTable.DataExchangeItemList)
                        {
                            if(dataExchangeTable.ProtocolType == ProtocolType.Ethernet)
                            {
                                // An Ethernet item whose remote IP bytes are all zero is treated
                                // as unused and skipped.
                                if (dataExchange.RemoteIp.All(x => x == 0))
                                {
                                    continue;
                                }
                            }
                            // An RS485 item with station 0 is treated as unused and skipped.
                            if (dataExchangeTable.ProtocolType== ProtocolType.Rs485 && dataExchange.StationId == 0) continue;
                            var readRow = GetDataExchangeRow(dataExchangeTable.Id, dataExchange, isRead: true);
                            var writeRow = GetDataExchangeRow(dataExchangeTable.Id, dataExchange, isRead: false);
                            // A row comes back null when the remote device type is Null or cannot
                            // be mapped. The item is logged as an error and skipped.
                            if (readRow == null || writeRow == null)
                            {
                                Log.Write(Level.Error, Message.LoadDataExchangeFailed);
                                continue;
                            }
                            // Ids are numbered from 1 in the order of added entries, so skipped
                            // items leave no gaps.
                            DdfDataExchangeInfo ddfDataExchangeInfo = new DdfDataExchangeInfo(++id)
                            {
                                IsEnabled = Convert.ToBoolean(dataExchange.Enabled),
                                SlaveAddress = dataExchange.StationId,
                            };
                            if (dataExchangeTable.ProtocolType == ProtocolType.Ethernet)
                            {
                                // The remote IP byte array becomes dotted text through IPAddress.
                                ddfDataExchangeInfo.IpAddress = new IPAddress(dataExchange.RemoteIp).ToString();
                            }
                            ddfDataExchangeInfo.ConnectionTimeout = dataExchange.Timeout;
                            ddfDataExchangeInfo.UpdateCycle = dataExchange.RequestPacketInterval;
                            // Read/write synchronization support is derived from the read function
                            // code alone.
                            ddfDataExchangeInfo.IsSupportReadWriteSynchronization = DdfMappingTable.IsSyncReadWriteFunctionCode(dataExchange.ReadFunctionCode);
                            ddfDataExchangeInfo.RemoteDeviceType = DdfMappingTable.GetRemoteDeviceTypeEnumByByteArray(dataExchange.RemoteDeviceType);
                            ddfDataExchangeInfo.Rows.Add(readRow);
                            ddfDataExchangeInfo.Rows.Add(writeRow);
                            dataExchangeTableInstance.DdfDataExchangeInfoList.Add(ddfDataExchangeInfo);
                        }
                    }
                    else
                    {
                        foreach (var dataExchange in dataExchangeTable.DataExchangeItemList)
                        {
                            bool needWarning = false;
                            // All quantities are zero here. A warning is raised only if some item
                            // still looks configured, with a non-zero station or a non-zero IP.
                            if (dataExchangeTable.ProtocolType== ProtocolType.Rs485 && dataExchange.StationId!=0)
                            {
                                needWarning = true;
                            }
                            else if (dataExchangeTable.ProtocolType == ProtocolType.Ethernet)
                            {
                                if (!dataExchange.RemoteIp.All(x => x == 0))
                                {
                                    needWarning = true;
                                }
                            }

                            if (needWarning)
                            {
                                var warningMessage = $"{ProductInfo.Name}: All amount is 0 in {dataExchangeTableInstance.Name} data exchange table";
                                Log.Write(Level.Warning, warningMessage);
                                // One warning per table is enough, so the scan stops at the first
                                // configured item.
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    dataExchangeTableInstance.DdfDataExchangeInfoList.RaiseListChangedEvents = true;
                    dataExchangeTableInstance.DdfDataExchangeInfoList.ResetBindings();
                }
                // Mode and auto-scan flag are applied after the entries, even when no entries were
                // loaded.
                dataExchangeTableInstance.DataExchangeMode = dataExchangeTable.OpMode.ChangeToEnum<DataExchangeMode>();
                dataExchangeTableInstance.AutoScanFirstTime = Convert.ToBoolean(dataExchangeTable.AutoScanEnable);
            }
        }

        /// <param name="checkCardDetectionMode">
        /// true = use only for data loading and verifying Card2 or 3 detecting mode,
        /// false = use it when change working mode and remote module count.
        /// </param>
        protected void ChangeRTUGroup(bool checkCardDetectionMode)
        {
            // With the check on, a Card2 detection mode of 0, or a disabled or hidden parameter,
            // sets the group count to 0 before the working mode is looked at.
            if (checkCardDetectionMode)
            {
                var cardDetectionModeN = 0;

                cardDetectionModeN = DdfParameterValueList.FirstOrDefault(x =>x.Enabled == true && x.Visible == true && x.Param_N == Card2_Detect_Mode)?.Value.ConvertHexStringToInt32() ?? 0;

                if (cardDetectionModeN == 0)
                {
                    ChangeGroupCountEventNotify.Invoke(index: 0);//Change the group count.
                    return;
                }
            }


            // The working mode counts only when it is enabled and visible. Otherwise the group
            // count becomes 0.
            var workingModeParameter = DdfParameterValueList.FirstOrDefault(x => x.Enabled == true && x.Visible == true && x.Param_N == CAN_PORT_Working_Mode);

            if (workingModeParameter == null)
            {
                ChangeGroupCountEventNotify.Invoke(index: 0);//Change the group count.
                return;
            }


            var isRTUMode = IsRtuMode;


            // When IsRtuMode is false, meaning parameter 615 holds 2, the group count becomes 0.
            switch (isRTUMode)
            {
                case false:
                    ChangeGroupCountEventNotify.Invoke(index: 0);//Change the group count.
                    return;

            }

            var workingModeType = (ASCanPortWorkingMode)workingModeParameter.Value.ConvertHexStringToInt32();

            // The count is taken from the parameter that matches the mode, and a disabled or
            // hidden count parameter gives 0. In RTU mode and in unknown modes the method returns
            // without notifying, so the previous group count stays.
            switch (workingModeType)
            {
                case ASCanPortWorkingMode.CANopen:

                    var remoteModuleCountParameter = DdfParameterValueList.FirstOrDefault(x => x.Enabled == true && x.Visible == true && x.Param_N == AS_Remote_Module_No);

                    if (remoteModuleCountParameter == null)
                    {
                        ChangeGroupCountEventNotify.Invoke(index: 0);//Change the group count.
                        return;
                    }

                    ChangeGroupCountEventNotify.Invoke(remoteModuleCountParameter.Value.ConvertHexStringToInt32());//Change the group count.

                    break;
                case ASCanPortWorkingMode.RTU:
                    return;
                case ASCanPortWorkingMode.Canopen_Speed_Optimize:
                case ASCanPortWorkingMode.Canopen_FcOPM:

                    var remoteModuleCountForAsDaa3Parameter = DdfParameterValueList.FirstOrDefault(x => x.Enabled == true && x.Visible == true && x.Param_N == Number_Of_Remote_Module_For_ASDA);

                    if (remoteModuleCountForAsDaa3Parameter == null)
                    {
                        ChangeGroupCountEventNotify.Invoke(index: 0);//Change the group count.
                        return;
                    }

                    ChangeGroupCountEventNotify.Invoke(remoteModuleCountForAsDaa3Parameter.Value.ConvertHexStringToInt32());//Change the group count.
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Builds the read or write row of one project exchange item. It returns null when the
        /// remote device type is Null or the address cannot be separated for that device type.
        /// </summary>
        private DdfDataExchangeInfoRow GetDataExchangeRow(int dataExchangeTableId, AsDataExchangeItem dataExchange, bool isRead)
        {
            var remoteDeviceType = DdfMappingTable.GetRemoteDeviceTypeEnumByByteArray(dataExchange.RemoteDeviceType);
            var functionCode = isRead ? dataExchange.ReadFunctionCode : dataExchange.WriteFunctionCode;
            var quantity = isRead ? dataExchange.ReadQuantity : dataExchange.WriteQuantity;
            var localRegisterStartAddress = isRead ? dataExchange.InAddress : dataExchange.OutAddress;
            var remoteRegisterStartAddress = isRead ? dataExchange.ReadAddress : dataExchange.WriteAddress;			
			var addressType = dataExchange.AddressType;

            if (remoteDeviceType == DeviceType.Null)
            {
                return null;
            }
            try
            {
                var row = new DdfDataExchangeInfoRow()
                {
                    RowType = isRead ? DataExchangeInfoRowTypeOptions.Read : DataExchangeInfoRowTypeOptions.Write,
                    Quantity = quantity,
                    FunctionCode = functionCode,
                };
                // The register type of the remote device follows from the function code, remote
                // start address, address type and direction.
                var registerType = DdfMappingTable.DevicesRegisterInfo[remoteDeviceType].GetRegisterType(functionCode, remoteRegisterStartAddress, addressType, isRead);
                row.RemoteStartAddressType = registerType;
                // The remote address is split into an integer part and a decimal-point part, which
                // are stored separately on the row.
                DdfMappingTable.GetSeparateAddress(remoteDeviceType, registerType, remoteRegisterStartAddress, out uint remoteStartAddress, out uint remoteStartAddressDecimalPoint);
                row.RemoteStartAddressInteger = remoteStartAddress;
                row.RemoteStartAddressDecimalPoint = remoteStartAddressDecimalPoint;
                var dataUnit = DdfMappingTable.DevicesRegisterInfo[remoteDeviceType].RegistersInfo[row.RemoteStartAddressType].GetDataUnitByFunctionCode(row.FunctionCode);
                // Bit data lands in local M registers and word data in D registers, and a local
                // address never has a decimal part.
                row.LocalStartAddressType = dataUnit == DataUnit.Bit ? RegisterType.M : RegisterType.D;
                row.LocalStartAddressInteger = localRegisterStartAddress;
                row.LocalStartAddressDecimalPoint = 0;
                return row;
            }
            catch (ArgumentException)
            {
                // DdfMappingTable.GetSeparateAddress(remoteDeviceType, registerType...) may throw ArgumentException if remoteDeviceType not defined in SupportAddress
                return null;
            }
        }

        /// <summary>
        /// Returns true as soon as one enabled entry has both read (Rows[0]) and write (Rows[1])
        /// quantity 0. Disabled entries never count.
        /// </summary>
        private bool HasDataExchangeTableEntryEnabledWithReadWriteLengthSetToZero(IDdfDataExchange table)
        {
            foreach (var entry in table.DdfDataExchangeInfoList)
            {
                if (entry.IsEnabled)
                {
                    var readQuantity = entry.Rows[0].Quantity;
                    var writeQuantity = entry.Rows[1].Quantity;
                    if (readQuantity == 0 && writeQuantity == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collects distinct slave addresses, so duplicates count once. A missing table gives an
        /// empty set.
        /// </summary>
        private HashSet<uint> GetAllSlaveAddressUnderDataExchangeTable(int tableId)
        {

            var slaveAddresses = new HashSet<uint>();
            var table = ModbusDataExchangeList.FirstOrDefault(x => x.Id == tableId);
            if (table == null)
                return slaveAddresses;

            foreach (var item in table.DdfDataExchangeInfoList)
            {
                slaveAddresses.Add(item.SlaveAddress);
            }

            return slaveAddresses;
        }

        public override bool IsParameterValueNeedWordSwapOnCommunication(IDdfParameterValue val)
        {
            // Only u32, s32 and fl32 values in a BIT32 field need their two words swapped on the
            // wire. Every other type keeps its word order.
            return (val.Type == "u32" || val.Type == "s32" || val.Type == "fl32") && val.FieldType == FieldType.BIT32;
        }

        #region Rx New_Read_Write_DataExchange Position Address

        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE => 0;
        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE => 0;
        public uint START_DEVICERANGE_TYPE_X { get; }
        public uint START_DEVICERANGE_TYPE_Y { get; }

        #endregion
    }
}

/*
 * Holds the scanned I/O layout of a Corner controller: local CPU-side modules in CPUModuleList and
 * remote rack groups in RTUGroupList, both held by the base class, plus derived counts that the UI
 * binds to. The internal setters fill it from scan responses in steps. SetCPUConfigData and
 * SetRTUConfigData build modules from slot config records. The address-mapping methods then stamp
 * rack and slot numbers. The parameter and function-card setters attach data to modules already in
 * the lists, so they depend on the earlier calls. CalculateIOTableCode folds every populated
 * module's config fields and parameter values into one weighted sum, and CalculateIOTableCodeV2
 * does the same for a single rack.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Tunnel.Corner;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    public class CornerIOModuleDataInfo : IOModuleDataInfo
    {
        #region Properties

        /// <summary>
        /// Selects which field the function-card setters write. SetCPUFunctionCard handles CARD1,
        /// CARD2 and CARD2_FCOPM_MODE, while the per-module setters handle only CARD1 and CARD2.
        /// INVAILD, and any value the setters do not handle, falls to a default branch that changes
        /// no card value.
        /// </summary>
        public enum FunctionCard : uint
        {
            CARD1 = 0x107,
            CARD2 = 0x109,
            CARD2_FCOPM_MODE = 0xCF,
            INVAILD = 0xD0,
        }

        /// <summary>
        /// Rebuilt from scratch on every read of MPUSectionAmount, so each read hands the caller a
        /// new collection rather than updating an existing one.
        /// </summary>
        private ObservableCollection<int> mpuSectionAmount;

        //ETNA-39-OLD:for ModuleGroupView's ItemSource
        public ObservableCollection<int> MPUSectionAmount
        {
            // Splits MPUModuleAmount into consecutive chunks of at most FragmentModuleAmount (9)
            // modules each. For example, 20 modules give 9, 9, 2, and exactly 9 gives a single 9.
            // A count of zero or less skips the loop and returns an empty collection.
            get
            {
                int amount = MPUModuleAmount;
                mpuSectionAmount = new ObservableCollection<int>();
                while (amount > 0)
                {
                    int currentGroupAmount;
                    if (amount > FragmentModuleAmount)
                    {
                        currentGroupAmount = FragmentModuleAmount;
                    }
                    else
                    {
                        currentGroupAmount = amount;
                    }

                    amount -= currentGroupAmount;
                    mpuSectionAmount.Add(currentGroupAmount);
                }

                return mpuSectionAmount;
            }
        }

        //ETNA-39-OLD:For MPU模塊組範圍:3.1 ~ 8.2
        public int MPUSectionNo { get; set; }

        //ETNA-39-OLD:For MPU模塊Count
        public int MPUModuleAmount { get; set; }

        //ETNA-39-OLD:CornerIOModel has CP-MPU-RTU or not?
        public bool HasMPUModule
        {
            // True only when MPUModuleAmount is positive, so a zero or negative count both read as
            // having no MPU module.
            get
            {
                bool result = false;
                if (MPUModuleAmount > 0)
                    result = true;
                return result;
            }
        }

        //ETNA-39-OLD:For Fragment模塊 MAX number
        public int FragmentModuleAmount
        {
            get
            {
                return fragmentModuleAmount;
            }
        }

        //ETNA-40-NEW:Current RTU模塊 Count
        public int RTUAmount
        {
            get
            {
                // The null-conditional comparison is false for a null list, so a missing
                // RTUGroupList reports 0 instead of throwing.
                if (RTUGroupList?.Count > 0)
                    return RTUGroupList.Count;
                else
                    return 0;
            }
        }

        //ETNA-40-NEW:UI Display Rack Selected.
        public int CurRTUIndex { get; set; }

        //0329UI ETNA-88:目前有幾機架(各機架名稱Ex:Remote Modules 1、Remote Modules 2)
        public ObservableCollection<byte> RemoteModuleAmountList { get; set; }

        //0329UI ETNA-88:Set RacK is Remote Module
        public bool HasRemoteModule
        {
            // True if any entry in RemoteModuleAmountList is nonzero. The loop does not stop
            // early, and an empty list gives false. RemoteModuleAmountList must be assigned before
            // this is read, because the foreach does not check it for null.
            get
            {
                bool hasRack = false;

                foreach (var ioModel in RemoteModuleAmountList)
                {
                    if (ioModel > 0)
                        hasRack = true;
                }

                return hasRack;
            }
        }

        //1220 ETNAA-214_Planning_Incremental Build
        public object Guid { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// The flag is passed unchanged to the base constructor; this class adds no setup of its
        /// own.
        /// </summary>
        public CornerIOModuleDataInfo(bool scanParameter = false) : base(scanParameter) { }
        #endregion

        #region ---Public Methods---

        #region Converter

        //快-CIM掃完,返回給CIM host utilty
        public uint CalculateIOTableCode()
        {
            // Sum is an int, so large totals wrap silently in the default unchecked context. Order
            // is a 1-based weight that rises once per populated module and is shared by the CPU
            // and RTU passes. For example, two populated CPU modules make the first RTU module
            // weigh 3.
            int sum = 0;
            int order = 1;//第幾個RTU/CIM
            int rtuGroupOrder;

            //For CIM
            //XML順序1 1 1 1 1 1 ...可以用12345678順序直接排列，由於以CIMCP+DO開始且不會在CP中間穿插
            for (int i = 0; i < CPUModuleList?.Count; i++)
            {
                // Slots with moduleID 0 add nothing and do not advance order, but the position i
                // still counts them. A module at list position 3 therefore adds 3 times its weight
                // even when earlier slots are empty.
                if (CPUModuleList[i].ConfigData.moduleID != 0)
                {
                    // The constant 2 and the position i give each CPU module a fixed location
                    // term. For example, the first populated module at i = 0 adds 1*2 + 1*0 = 2
                    // before its config fields.
                    sum += order * 2;

                    sum += order * i;

                    sum += order * CPUModuleList[i].ConfigData.ConvertModuleID();

                    sum += order * CPUModuleList[i].ConfigData.ConvertVersion();

                    sum += order * CPUModuleList[i].ConfigData.ConvertInputDeviceName();

                    sum += order * CPUModuleList[i].ConfigData.ConvertInputStartNo();

                    sum += order * CPUModuleList[i].ConfigData.ConvertInputLength();

                    sum += order * CPUModuleList[i].ConfigData.ConvertOutputDeviceName();

                    sum += order * CPUModuleList[i].ConfigData.ConvertOutputStartNo();

                    sum += order * CPUModuleList[i].ConfigData.ConvertOutputLength();

                    //Start --- CIM Parameter
                    var cimParaList = CPUModuleList[i].ParameterData?.AllParameterDataList.Select(x => x.Value) ?? Enumerable.Empty<object>();
                    int index = 1;
                    foreach (var cimPara in cimParaList)
                    {
                        var type = cimPara.GetType();
                        // Byte arrays are detected by type name, decoded as UTF-8, and each
                        // character code is added weighted by order alone, without the parameter
                        // index. For example, the bytes for "AB" at order 1 add 65 + 66.
                        if (type.Name.Equals("Byte[]"))
                        {
                            var strArray = Encoding.UTF8.GetString(cimPara as byte[]).ToCharArray();
                            foreach (var str in strArray)
                            {
                                sum += order * Convert.ToInt32(str);
                            }
                        }
                        else if (type.Equals(typeof(float)) || type.Equals(typeof(double)))
                        {
                            // Float and double values are turned into bytes with the host's
                            // endianness flag, written as a hex string without dashes, and parsed
                            // as a base-16 Int64 before the cast to int. For example, bytes 01-02
                            // become "0102", which parses to 258.
                            bool flag = BitConverter.IsLittleEndian;
                            int realVaule = (int)Convert.ToInt64(BitConverter.ToString(CommProcessUtilies.ToByteArray(cimPara, flag)).Replace("-", ""), 16);
                            sum += order * index * realVaule;
                        }
                        else
                        {
                            // Any other value goes through Convert.ToInt64 and a cast to int,
                            // weighted by order and the 1-based parameter index. For example, at
                            // order 2 a third parameter of 5 adds 2*3*5 = 30.
                            int realVaule = (int)Convert.ToInt64(cimPara);
                            sum += order * index * realVaule;
                        }

                        index++;
                    }
                    //End --- CIM Parameter

                    order++;
                }
            }

            //For NIM ETNA-50:
            //UI印出NIM排序與XML一致CIM要印出groupOrder
            //每個RCU都有PowerID
            if (RTUGroupList != null)
            {
                for (int i = 0; i < RTUGroupList.Count; i++)
                {
                    // The rack number is 1-based, so the first group contributes 1 times its
                    // weight for each of its populated modules.
                    rtuGroupOrder = i + 1;
                    for (var j = 0; j < RTUGroupList[i].RTUModuleList?.Count; j++)
                    {
                        if (RTUGroupList[i].RTUModuleList[j].ConfigData.moduleID != 0)
                        {
                            // Module 0 of a rack counts as group 1, slot 0. Module j >= 1 counts
                            // as group 2, slot j-1: j = 1 gives slot 0 and j = 3 gives slot 2. The
                            // first two modules share slot 0 but differ in groupNo.
                            int groupNo = j == 0 ? 1 : 2;//1是1~8 2是9~16
                            int slotNo = j == 0 ? 0 : j - 1;//慎防excel印出和實際值少一
                            sum += order * rtuGroupOrder;

                            sum += order * groupNo;

                            sum += order * slotNo;

                            sum += order * RTUGroupList[i].RTUModuleList[j].ConfigData.ConvertModuleID();

                            sum += order * RTUGroupList[i].RTUModuleList[j].ConfigData.ConvertVersion();

                            sum += order * RTUGroupList[i].RTUModuleList[j].ConfigData.ConvertInputDeviceName();

                            sum += order * RTUGroupList[i].RTUModuleList[j].ConfigData.ConvertInputStartNo();

                            sum += order * RTUGroupList[i].RTUModuleList[j].ConfigData.ConvertInputLength();

                            sum += order * RTUGroupList[i].RTUModuleList[j].ConfigData.ConvertOutputDeviceName();

                            sum += order * RTUGroupList[i].RTUModuleList[j].ConfigData.ConvertOutputStartNo();

                            sum += order * RTUGroupList[i].RTUModuleList[j].ConfigData.ConvertOutputLength();

                            //Start --- RTU-NIM Parameter
                            var nimParaList = RTUGroupList[i].RTUModuleList[j].ParameterData?.AllParameterDataList.Select(x => x.Value) ?? Enumerable.Empty<object>();
                            int index = 1;
                            foreach (var nimPara in nimParaList)
                            {
                                var type = nimPara.GetType();
                                if (type.Name.Equals("Byte[]"))
                                {
                                    var strArray = Encoding.UTF8.GetString(nimPara as byte[]).ToCharArray();
                                    foreach (var str in strArray)
                                    {
                                        sum += order * Convert.ToInt32(str);
                                    }
                                }
                                else if (type.Equals(typeof(float)) || type.Equals(typeof(double)))
                                {
                                    bool flag = BitConverter.IsLittleEndian;
                                    int realVaule = (int)Convert.ToInt64(BitConverter.ToString(CommProcessUtilies.ToByteArray(nimPara, flag)).Replace("-", ""), 16);
                                    sum += order * index * realVaule;
                                }
                                else
                                {
                                    int realVaule = (int)Convert.ToInt64(nimPara);
                                    sum += order * index * realVaule;
                                }

                                index++;
                            }
                            //End --- RTU-NIM Parameter

                            order++;
                        }
                    }
                }
            }
            //EOF NIM

            return (uint)Convert.ToInt64(sum);
        }

        //ETNA-40-NEW:Calculate by each rack
        public uint CalculateIOTableCodeV2(int curRTUIndex)
        {
            // Order starts at 1 and rises only for populated modules in the selected rack, so CPU
            // modules and other racks do not shift the weights. If curRTUIndex matches no rack,
            // the result is 0.
            int sum = 0;
            int order = 1;//第幾個RTU
            int rtuGroupOrder;

            // Every rack is walked, but the i == curRTUIndex test lets only one rack's modules add
            // anything. The rack number term still uses i + 1, so rack index 2 adds 3 times each
            // weight.
            for (int i = 0; i < RTUGroupList?.Count; i++)
            {
                rtuGroupOrder = i + 1;
                for (var j = 0; j < RTUGroupList[i].RTUModuleList?.Count; j++)
                {
                    // The index compared with curRTUIndex is the rack position i, not the module
                    // position j inside a rack.
                    if (RTUGroupList[i].RTUModuleList[j].ConfigData.moduleID != 0
                        && i == curRTUIndex)
                    {
                        int groupNo = j == 0 ? 1 : 2;//1是1~8 2是9~16
                        int slotNo = j == 0 ? 0 : j - 1;//慎防excel印出和實際值少一

                        sum += order * rtuGroupOrder;

                        sum += order * groupNo;

                        sum += order * slotNo;

                        sum += order * RTUGroupList[i].RTUModuleList[j].ConfigData.ConvertModuleID();

                        sum += order * RTUGroupList[i].RTUModuleList[j].ConfigData.ConvertVersion();

                        sum += order * RTUGroupList[i].RTUModuleList[j].ConfigData.ConvertInputDeviceName();

                        sum += order * RTUGroupList[i].RTUModuleList[j].ConfigData.ConvertInputStartNo();

                        sum += order * RTUGroupList[i].RTUModuleList[j].ConfigData.ConvertInputLength();

                        sum += order * RTUGroupList[i].RTUModuleList[j].ConfigData.ConvertOutputDeviceName();

                        sum += order * RTUGroupList[i].RTUModuleList[j].ConfigData.ConvertOutputStartNo();

                        sum += order * RTUGroupList[i].RTUModuleList[j].ConfigData.ConvertOutputLength();

                        var nimParaList = RTUGroupList[i].RTUModuleList[j].ParameterData?.AllParameterDataList.Select(x => x.Value) ?? Enumerable.Empty<object>();
                        int index = 1;
                        foreach (var nimPara in nimParaList)
                        {
                            var type = nimPara.GetType();
                            if (type.Name.Equals("Byte[]"))
                            {
                                var strArray = Encoding.UTF8.GetString(nimPara as byte[]).ToCharArray();
                                foreach (var str in strArray)
                                {
                                    sum += order * Convert.ToInt32(str);
                                }
                            }
                            else if (type.Equals(typeof(float)) || type.Equals(typeof(double)))
                            {
                                bool flag = BitConverter.IsLittleEndian;
                                int realVaule = (int)Convert.ToInt64(BitConverter.ToString(CommProcessUtilies.ToByteArray(nimPara, flag)).Replace("-", ""), 16);
                                sum += order * index * realVaule;
                            }
                            else
                            {
                                int realVaule = (int)Convert.ToInt64(nimPara);
                                sum += order * index * realVaule;
                            }

                            index++;
                        }

                        order++;
                    }
                }
            }

            // Convert.ToInt64 keeps the sign, and the cast to uint reinterprets a negative total.
            // For example, a sum of -1 is returned as 4294967295.
            return (uint)Convert.ToInt64(sum);
        }

        #endregion

        #region Seter

        /// <summary>
        /// Keeps the passed object itself; later changes to it are visible through
        /// SystemInformation.
        /// </summary>
        internal void SetSystemInformation(CornerSystemInformation asSystemInformation)
        {
            SystemInformation = asSystemInformation;
        }

        /// <summary>
        /// Gives every CPU module the same rack number and consecutive slot numbers starting at
        /// moduleNo, in list order. For example, moduleNo 1 with three modules gives slots 1, 2, 3.
        /// It only touches modules already added, so SetCPUConfigData must run first.
        /// </summary>
        internal void SetCPUAddressMapping(int cpuNo, int moduleNo)
        {
            if (CPUModuleList != null)
            {
                int slotNo = moduleNo;
                foreach (var cpuModule in CPUModuleList)
                {
                    cpuModule.RackNo = cpuNo;
                    cpuModule.SlotNo = slotNo;
                    slotNo++;
                }
            }
        }

        /// <summary>
        /// Stamps the group's own RackNo and each module's rack and consecutive slot, starting at
        /// moduleNo. The group is changed in place and the ref is never reassigned. A null group is
        /// ignored.
        /// </summary>
        internal void SetRTUAddressMapping(ref RTUGroup rtuGroup, int cpuNo, int moduleNo)
        {
            if (rtuGroup != null)
            {
                int slotNo = moduleNo;
                rtuGroup.RackNo = cpuNo;

                foreach (var rtuModule in rtuGroup.RTUModuleList)
                {
                    rtuModule.RackNo = cpuNo;
                    rtuModule.SlotNo = slotNo;
                    slotNo++;
                }
            }
        }

        /// <summary>
        /// Each slot record is shallow-copied into a new ConfigData and appended. The list is not
        /// cleared, so repeated calls add duplicate modules. Nothing is added when CPUModuleList is
        /// null.
        /// </summary>
        internal void SetCPUConfigData(ushort powerModuleID, List<ReadLocalIOTableDataResponse0x4252.SlotConfigData> configDataList)
        {
            if (CPUModuleList != null)
            {
                foreach (var configData in configDataList)
                {
                    object _aConfigData = new ConfigData();
                    CommProcessUtilies.ShallowCopy(ref _aConfigData, configData);
                    PhysicalModule _aModule = new PhysicalModule()
                    {
                        ConfigData = _aConfigData as ConfigData
                    };
                    CPUModuleList.Add(_aModule);
                }
            }
        }

        /// <summary>
        /// Same as the overload above, for slot records from the 0x4258 response type.
        /// </summary>
        internal void SetCPUConfigData(ushort powerModuleID, List<ReadLocalIOTableDataResponse0x4258.SlotConfigData> configDataList)
        {
            if (CPUModuleList != null)
            {
                foreach (var configData in configDataList)
                {
                    object _aConfigData = new ConfigData();
                    CommProcessUtilies.ShallowCopy(ref _aConfigData, configData);
                    PhysicalModule _aModule = new PhysicalModule()
                    {
                        ConfigData = _aConfigData as ConfigData
                    };
                    CPUModuleList.Add(_aModule);
                }
            }
        }

        /// <summary>
        /// Builds a new group from the slot records and returns it without adding it to
        /// RTUGroupList. Rack and slot numbers stay unset until SetRTUAddressMapping runs on the
        /// group.
        /// </summary>
        internal RTUGroup SetRTUConfigData(ushort powerModuleID, List<ReadLocalIOTableDataResponse0x4252.SlotConfigData> configDataList)
        {
            RTUGroup rtuGroup = new RTUGroup();

            foreach (var configData in configDataList)
            {
                object _aConfigData = new ConfigData();
                CommProcessUtilies.ShallowCopy(ref _aConfigData, configData);
                PhysicalModule _aModule = new PhysicalModule()
                {
                    ConfigData = _aConfigData as ConfigData
                };
                rtuGroup.RTUModuleList.Add(_aModule);
            }

            return rtuGroup;
        }

        /// <summary>
        /// Same as the overload above, for slot records from the 0x4258 response type.
        /// </summary>
        internal RTUGroup SetRTUConfigData(ushort powerModuleID, List<ReadLocalIOTableDataResponse0x4258.SlotConfigData> configDataList)
        {
            RTUGroup rtuGroup = new RTUGroup();

            foreach (var configData in configDataList)
            {
                object _aConfigData = new ConfigData();
                CommProcessUtilies.ShallowCopy(ref _aConfigData, configData);
                PhysicalModule _aModule = new PhysicalModule()
                {
                    ConfigData = _aConfigData as ConfigData
                };
                rtuGroup.RTUModuleList.Add(_aModule);
            }

            return rtuGroup;
        }

        internal void SetCPUParaData(int moduleNo, byte[] paraData)
        {
            // ModuleNo is 1-based here and selects a list position, not the SlotNo property. For
            // example, moduleNo 1 sets the first module in CPUModuleList.
            int slotNo = moduleNo - 1;
            if (CPUModuleList != null)
            {
                ParameterData _aParameterData = new ParameterData()
                {
                    Raw = new byte[paraData.Length],
                };
                // ToArray gives a separate copy, which replaces the array allocated just above, so
                // later changes to the caller's buffer are not seen.
                _aParameterData.Raw = paraData.ToArray();
                CPUModuleList[slotNo].ParameterData = _aParameterData;
            }
        }

        internal void SetRTUParaData(int rtuNo, int moduleNo, byte[] paraData)
        {
            // RtuNo is offset by 2 to reach the RTUGroupList index, so rtuNo 2 is the first group.
            // Unlike SetCPUParaData, moduleNo is used directly as a 0-based index into the rack's
            // module list.
            int rackNo = rtuNo - 2;
            if (RTUGroupList != null)
            {
                ParameterData _aParameterData = new ParameterData()
                {
                    Raw = new byte[paraData.Length],
                };
                _aParameterData.Raw = paraData.ToArray();
                RTUGroupList[rackNo].RTUModuleList[moduleNo].ParameterData = _aParameterData;
            }
        }

        /// <summary>
        /// Writes controller-wide card settings, not a module's own FunctionCardType; only the
        /// three handled values change anything.
        /// </summary>
        internal void SetCPUFunctionCard(FunctionCard functionCard, int value)
        {
            switch (functionCard)
            {
                case FunctionCard.CARD1:
                    ManualSelectFunctionCard.Card1 = value;
                    break;
                case FunctionCard.CARD2:
                    ManualSelectFunctionCard.Card2 = value;
                    break;
                //2024/10/11原本CIB談選項改到CIM上
                case FunctionCard.CARD2_FCOPM_MODE:
                    FCOPMWorkingMode = value;
                    break;
                default:
                    break;
            }
        }

        internal void SetCPUModuleFunctionCard(FunctionCard functionCard, int cpuNo, int moduleNo, int value)
        {
            if (CPUModuleList != null)
            {
                //cpuNo為實際值
                var targetModule = CPUModuleList.FirstOrDefault(cpuModule => cpuModule.RackNo == cpuNo && cpuModule.SlotNo == moduleNo);
                targetModule.IsSupportFunctionCard = true;
                switch (functionCard)
                {
                    case FunctionCard.CARD1:
                        targetModule.FunctionCardType.Card1 = value;
                        break;
                    case FunctionCard.CARD2:
                        targetModule.FunctionCardType.Card2 = value;
                        break;
                    default:
                        break;
                }
            }
        }

        internal void SetRTUModuleFunctionCard(FunctionCard functionCard, int cpuNo, int moduleNo, int value)
        {
            if (RTUGroupList != null)
            {
                // CpuNo - 2 picks the group, the same offset SetRTUParaData uses; for example,
                // cpuNo 3 selects index 1. Within that group the module is matched on the RackNo
                // and SlotNo that SetRTUAddressMapping stamps.
                var targetModule = RTUGroupList[cpuNo - 2].RTUModuleList.FirstOrDefault(cpuModule => cpuModule.RackNo == cpuNo && cpuModule.SlotNo == moduleNo);
                targetModule.IsSupportFunctionCard = true;
                switch (functionCard)
                {
                    case FunctionCard.CARD1:
                        targetModule.FunctionCardType.Card1 = value;
                        break;
                    case FunctionCard.CARD2:
                        targetModule.FunctionCardType.Card2 = value;
                        break;
                    default:
                        break;
                }
            }
        }

        internal void SetExceptionCode(string exceptionCode)
        {
            // Replaces any earlier value; nothing here clears it.
            ExceptionCode = exceptionCode;
        }
        #endregion
        #endregion

        #region ---Private Methods---

        /// <summary>
        /// Caps each MPU section at 9 modules for MPUSectionAmount. The value is static and
        /// read-only, so every instance splits the same way.
        /// </summary>
        private static readonly int fragmentModuleAmount = 9;

        #endregion
    }
}

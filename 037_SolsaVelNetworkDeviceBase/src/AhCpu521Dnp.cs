/*
 * Models the DNP3 slave settings of a CPU device as eight data points, each a block of DDF
 * parameters holding an enable flag, a type code, a start address and a count. Validation methods
 * read stored values from ParameterBehavior.DdfParameterValueList and sort type codes into bit or
 * analog categories. They then compare a data point's address section with those of the other data
 * points in the same category, either for one proposed value or for all data points at once.
 * InitializeDataExchange builds Modbus or DNP3 exchange tables for each physical port. The DNP3
 * tables are handed GetBound, which reads register bounds from RegisterInfo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Network.DeviceBase.Protocols.HWCONFIG;
using SolsaVel.Network.DeviceBase.Protocols.HWCONFIG.DataExchange.Dnp3;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Interface.Communication;

namespace SolsaVel.Network.DeviceBase
{
    public sealed class AhCpu521Dnp : AhCpu5x1Base, IDnp3DataPoint
    {
        /// <summary>
        /// Offsets from a data point's first parameter number: 0 holds the enable flag (stored 1
        /// means enabled), 1 the type code, 2 the start address and 6 the count; no check here
        /// reads offsets 3 to 5.
        /// </summary>
        private readonly uint DATA_POINT_ENABLE_OFFSET = 0;
        private readonly uint DATA_POINT_TYPE_OFFSET = 1;
        private readonly uint DATA_POINT_ADDRESS_OFFSET = 2;
        private readonly uint DATA_POINT_COUNT_OFFSET = 6;
        /// <summary>
        /// First parameter number of each of the eight data points, ascending and spaced 8 apart;
        /// the list index is the zero-based data point index used throughout, and the list must
        /// stay sorted for the binary search in GetDataPointIndex.
        /// </summary>
        private readonly List<uint> DATA_POINT_START = new List<uint>{ 950, 958, 966, 974, 982, 990, 998, 1006};
        /// <summary>
        /// Highest value in DataPointParamsId, which is 6, so this is the largest valid offset
        /// inside a data point rather than a count of its parameters.
        /// </summary>
        private readonly int DATA_POINT_PARAM_LENGTH = ((DataPointParamsId[])Enum.GetValues(typeof(DataPointParamsId))).Cast<int>().Max();

        /// <summary>
        /// Names offsets 0 to 6 inside one data point block; only its maximum is read, through
        /// DATA_POINT_PARAM_LENGTH.
        /// </summary>
        private enum DataPointParamsId
        {
            Data_point_Enable = 0,
            Data_point_Type = 1,
            Data_point_Number = 2,
            Data_point_Local_Device_Type = 3,
            Data_point_Local_Device_Address_1 = 4,
            Data_point_Local_Device_Address_2 = 5,
            Data_point_Device_Count = 6
        }
        
        /// <summary>
        /// Category returned by CheckRemoteDataTypeIsBitOrAnalogDataPointType; NONE marks type
        /// codes outside 0 to 9.
        /// </summary>
        private enum DataPointType { NONE = -1, BIT, ANALOG}

        /// <summary>
        /// The register info is looked up again for the DNP slave device type, and the session
        /// table starts empty instead of being taken from the source instance.
        /// </summary>
        public AhCpu521Dnp(AhCpu521Dnp hardwareConfiguration) : base(hardwareConfiguration)
        {
            RegisterInfo = DdfMappingTable.DevicesRegisterInfo[DeviceType.L2DNPSLAVE];

            InitSessionDataDdfParaMappingTable();
        }

        public AhCpu521Dnp(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) : base(deviceId, isMainModule, isGroupMaster,hostDevice)
        {
            RegisterInfo = DdfMappingTable.DevicesRegisterInfo[DeviceType.L2DNPSLAVE];

            InitSessionDataDdfParaMappingTable();
        }
        
        /// <summary>
        /// Both constructors create this empty, so it is non-null after construction; the private
        /// setter lets only this class replace it.
        /// </summary>
        public Dictionary<ushort, (ushort, ushort)> SessionIPStationNoDdfParaMappingTable { get; private set; }
        
        /// <summary>
        /// Register layout for DeviceType.L2DNPSLAVE; GetBound reads register intervals from it.
        /// </summary>
        public DeviceRegistersInfo RegisterInfo { get; }

        public override uint START_DEVICERANGE_CPU_TYPE_D => 0x00000;
        public override uint END_DEVICERANGE_CPU_TYPE_D => 0x18000;
        public override uint START_DEVICERANGE_TYPE_X => 0x00000;
        public override uint END_DEVICERANGE_TYPE_X => 0x0400;
        public override uint START_DEVICERANGE_TYPE_Y => 0x00000;
        public override uint END_DEVICERANGE_TYPE_Y => 0x0400;
        public override uint TYPE_XADDY_DEVICERANGE_COUNT => 272;
        /// <summary>
        /// A new array is built on each access; CurrentSupportBuilder returns the same set.
        /// </summary>
        public override Builder[] SupportBuilder => new[] { EIP_BUILDER, FIRMWARE_UPDATE_TOOL };
        public override Builder[] CurrentSupportBuilder => SupportBuilder;

        /// <summary>
        /// Maps a parameter number to the data point whose block contains it, returning false when
        /// the number lies before the first block or past offset 6 of its block.
        /// </summary>
        public bool GetDataPointIndex(uint param_n, out int dataPointIdx)
        {
            dataPointIdx = DATA_POINT_START.BinarySearch(param_n);
            if (dataPointIdx < 0)
            {
                // ~dataPointIdx is the insertion point, the first start greater than param_n, so
                // subtracting one picks the greatest start not above it. Example: 960 gives
                // insertion point 2, so index 1 with start 958 and offset 2.
                dataPointIdx = ~dataPointIdx - 1;
            }

            // Below 950 the insertion point is 0 and the index becomes -1; dataPointIdx keeps that
            // value when false is returned.
            if (dataPointIdx < 0)
            {
                return false;
            }

            var relativeIdx = param_n - DATA_POINT_START[dataPointIdx];
            // Offsets 7 fall in the gap before the next block: 957 is 950 + 7, so index 0 is found
            // but false is returned, and the out value still holds 0.
            if (relativeIdx > DATA_POINT_PARAM_LENGTH || relativeIdx < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks a proposed section for data point dataPointStartIdx against the sections of the
        /// other data points whose type is in the same category as myType; disabled data points are
        /// left out unless checkUnabled is set.
        /// </summary>
        public bool IsLegalSection(uint startValue, uint length, int myType, int dataPointStartIdx, bool checkUnabled = false)
        {
            // Pairs each data point index with its enable and type parameters; Select is lazy, so
            // these lookups run when GetSectionsInSameType enumerates it, and First throws
            // InvalidOperationException if a parameter number is absent.
            var dataPointsParams = DATA_POINT_START.Select((val, idx) =>
                new ValueTuple<int ,IDdfParameterValue, IDdfParameterValue>(idx, ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == val),
                        ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == val + 1)));
            var analogAddress = ParameterBehavior.DdfParameterValueList.First(x =>
                x.Param_N == DATA_POINT_START[dataPointStartIdx] + DATA_POINT_ADDRESS_OFFSET);
            var countParam = ParameterBehavior.DdfParameterValueList.First(x =>
                x.Param_N == DATA_POINT_START[dataPointStartIdx] + DATA_POINT_COUNT_OFFSET);
            // The range passed to RangeUtility is built from the address parameter's Min and the
            // count parameter's Max.
            var addressRange = new RangeUtility.Section(analogAddress.Min.ConvertHexStringToUInt32(), countParam.Max.ConvertHexStringToUInt32());
            // A zero-length section occupies nothing and is legal; the lookups above still run
            // first, so missing parameters throw even here.
            if (length == 0)
            {
                return true;
            }

            var mySection = new RangeUtility.Section(startValue, length);

            var dataPointOfEachSection = GetSectionsInSameType(dataPointStartIdx, myType, dataPointsParams, checkUnabled);

            return RangeUtility.IsLegalSection(addressRange, dataPointOfEachSection, mySection);
        }

        /// <summary>
        /// Validates a pending edit: setValue is the new text for parameter param_n of data point
        /// dataPointStartIdx, checked against stored values with only that one parameter replaced.
        /// </summary>
        public bool IsLegalSection(string setValue, uint param_n, int dataPointStartIdx, bool checkUnabled = false)
        {
            var dataPointsParams = DATA_POINT_START.Select((val, idx) => new ValueTuple<int, IDdfParameterValue, IDdfParameterValue>(idx,
                    ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == val + DATA_POINT_ENABLE_OFFSET),
                    ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == val + DATA_POINT_TYPE_OFFSET)));
            // Type code currently stored for this data point; replaced below when the edit targets
            // the type itself.
            var myType = dataPointsParams.First(x => x.Item3.Param_N == DATA_POINT_START[dataPointStartIdx] + DATA_POINT_TYPE_OFFSET)
                .Item3.Value.ConvertHexStringToInt32();
            var param = ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == param_n);
            var analogAddress = ParameterBehavior.DdfParameterValueList.First(x =>
                x.Param_N == DATA_POINT_START[dataPointStartIdx] + DATA_POINT_ADDRESS_OFFSET);
            var countParam = ParameterBehavior.DdfParameterValueList.First(x =>
                x.Param_N == DATA_POINT_START[dataPointStartIdx] + DATA_POINT_COUNT_OFFSET);
            var addressRange = new RangeUtility.Section(analogAddress.Min.ConvertHexStringToUInt32(), countParam.Max.ConvertHexStringToUInt32());
            // Section from the stored address and count, before any substitution.
            var mySection = new RangeUtility.Section(analogAddress.Value.ConvertHexStringToUInt32(), countParam.Value.ConvertHexStringToUInt32());
            var isEnabledMySection = dataPointsParams.First(x => x.Item1 == dataPointStartIdx).Item2.Value.ConvertHexStringToUInt16() == 1;
            // The offset of the edited parameter decides what is replaced; both operands are uint,
            // so a param_n below the block start wraps to a large value and falls to default.
            switch (param_n - DATA_POINT_START[dataPointStartIdx])
            {
                case 0:
                    // An edited enable flag arrives as text compared case-insensitively with
                    // "true", unlike stored flags, which are parsed as numbers.
                    isEnabledMySection = setValue.ToLower() == "true";
                    break;
                case 1:
                    myType = setValue.ConvertHexStringToInt32();
                    break;
                case 2:
                    // A new start address keeps the stored count as the length.
                    mySection = new RangeUtility.Section(setValue.ConvertHexStringToUInt32(), countParam.Value.ConvertHexStringToUInt32());
                    break;
                // Local device type and addresses take no part in the overlap check, so any value
                // passes.
                case 3:
                case 4:
                case 5:
                    return true;
                case 6:
                    // A new count keeps the stored start address.
                    mySection = new RangeUtility.Section(analogAddress.Value.ConvertHexStringToUInt32(), setValue.ConvertHexStringToUInt32());
                    break;
                default:
                    return true;
            }

            // A disabled data point can't conflict unless checkUnabled asks for it; when the
            // enable flag is the edit, the new flag decides.
            if (!isEnabledMySection && !checkUnabled)
            {
                return true;
            }

            // A count of zero yields an empty section, which is always legal.
            if (mySection.Length == 0)
            {
                return true;
            }

            var dataPointOfEachSection = GetSectionsInSameType(dataPointStartIdx, myType, dataPointsParams, checkUnabled);

            return RangeUtility.IsLegalSection(addressRange, dataPointOfEachSection, mySection);
        }
        
        /// <summary>
        /// Returns the index and section of each other data point that intersects the given
        /// section, limited to enabled ones (unless checkUnabled), with a type in myType's category
        /// and a nonzero count.
        /// </summary>
        public IEnumerable<ValueTuple<int, RangeUtility.Section>> GetOverlapingDataPoints(uint startValue,
            uint length, int myType, int dataPointStartIdx, bool checkUnabled = false)
        {
            var dataPointStartSectionList = new List<ValueTuple<int, RangeUtility.Section>>();
            // With zero length an empty list is returned before any parameter is read.
            if (length == 0)
            {
                return dataPointStartSectionList;
            }

            var mySection = new RangeUtility.Section(startValue, length);
            for (var i = 0; i < DATA_POINT_START.Count; i++)
            {
                if (i == dataPointStartIdx)
                {
                    continue;
                }

                if (ParameterBehavior.DdfParameterValueList
                        .First(x => x.Param_N ==
                            DATA_POINT_START[i] + DATA_POINT_ENABLE_OFFSET).Value.ConvertHexStringToUInt16() == 0 &&
                    !checkUnabled)
                {
                    continue;
                }

                // If either type code maps to NONE, the data point is skipped.
                if (!IsSameDataPointType(
                    ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == DATA_POINT_START[i] + DATA_POINT_TYPE_OFFSET).Value
                        .ConvertHexStringToInt32(), myType))
                {
                    continue;
                }

                var length2 = ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == DATA_POINT_START[i] + DATA_POINT_COUNT_OFFSET).Value
                    .ConvertHexStringToUInt32();
                if (length2 == 0)
                {
                    continue;
                }

                dataPointStartSectionList.Add((i, new RangeUtility.Section(ParameterBehavior.DdfParameterValueList.First(x =>
                            x.Param_N == DATA_POINT_START[i] + DATA_POINT_ADDRESS_OFFSET).Value
                        .ConvertHexStringToUInt32(), length2)));
            }

            // Where is lazy, so intersection is tested only when the caller enumerates the result.
            return dataPointStartSectionList.Where(x => RangeUtility.IsIntersectWith(mySection, x.Item2));
        }
        
        /// <summary>
        /// Under ConditionalAttribute, calls to this method are compiled only when DEBUG is
        /// defined.
        /// </summary>
        [Conditional("DEBUG")]
        public void CheckDdfDataPointsParam()
        {
            // Reads the parameter number list of the second subgroup of the sixth parameter group
            // and walks it DATA_POINT_PARAM_LENGTH entries at a time.
            var paramNos = DdfInfo.Parameter.GroupList.ElementAt(5).Sub1GroupList.ElementAt(1).ParamNo
                .SplitParamNoToList();
            var groups = paramNos.Count() / DATA_POINT_PARAM_LENGTH;
            var paramNoIdx = 0;
            for (var i = 0; i < groups; i++)
            {
                var dataPointStart = paramNos[paramNoIdx];
                var dataPointEnable =
                    ParameterBehavior.DdfParameterValueList.FirstOrDefault(y => y.Param_N == dataPointStart + DATA_POINT_ENABLE_OFFSET).Parameter.Name;
                var dataType =
                    ParameterBehavior.DdfParameterValueList.FirstOrDefault(y => y.Param_N == dataPointStart + DATA_POINT_TYPE_OFFSET).Parameter.Name;
                var dataCount =
                    ParameterBehavior.DdfParameterValueList.FirstOrDefault(y => y.Param_N == dataPointStart + DATA_POINT_COUNT_OFFSET).Parameter.Name;
                var dataPointAddress =
                    ParameterBehavior.DdfParameterValueList.FirstOrDefault(y => y.Param_N == dataPointStart + DATA_POINT_ADDRESS_OFFSET).Parameter.Name;
                paramNoIdx += DATA_POINT_PARAM_LENGTH;
            }

        }

        /// <summary>
        /// Reports every overlapping pair among data points in the same category, with one message
        /// per affected data point, or OK when none overlap.
        /// </summary>
        public MyResult CheckAllDataPointRangeLegal(bool checkUnabled = false)
        {
            // Groups zero-based data point indices by the category of their stored type; IndexOf
            // works because all starts differ. Codes outside 0 to 9 form a NONE group, whose
            // members are also compared with each other.
            var typeGroup = DATA_POINT_START.GroupBy(x => CheckRemoteDataTypeIsBitOrAnalogDataPointType(ParameterBehavior.DdfParameterValueList
                .First(y => y.Param_N == x + DATA_POINT_TYPE_OFFSET).Value.ConvertHexStringToInt32()), val => DATA_POINT_START.IndexOf(val));
            var overlapDataPointErr = new List<string>();
            // One list per data point of the 1-based numbers of the data points it overlaps.
            var overlapDataPointErrTable = new List<List<int>>();
            for (var i = 0; i < DATA_POINT_START.Count; i++)
            {
                overlapDataPointErrTable.Add(new List<int>());
            }
            foreach (var group in typeGroup)
            {
                var dataPointSectionInSameType = new List<(int, RangeUtility.Section)>();
                foreach (var dataPointStartIdx in group)
                {
                    var length2 = ParameterBehavior.DdfParameterValueList
                        .First(x => x.Param_N == DATA_POINT_START[dataPointStartIdx] + DATA_POINT_COUNT_OFFSET).Value
                        .ConvertHexStringToUInt32();
                    // Disabled data points are dropped unless checkUnabled is set, and zero counts
                    // are dropped too, since an empty section can't overlap.
                    if (ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == DATA_POINT_START[dataPointStartIdx] + DATA_POINT_ENABLE_OFFSET).Value.ConvertHexStringToUInt16() == 0 && !checkUnabled)
                    {
                        continue;
                    }
                    if (length2 == 0)
                    {
                        continue;
                    }
                    dataPointSectionInSameType.Add((dataPointStartIdx, new RangeUtility.Section(ParameterBehavior.DdfParameterValueList
                        .First(x => x.Param_N == DATA_POINT_START[dataPointStartIdx] + DATA_POINT_ADDRESS_OFFSET).Value
                        .ConvertHexStringToUInt32(), length2)));
                }

                // Each pair in a group is tested once (j > i) and a hit is recorded in both
                // directions. Example: if data points 0 and 2 overlap, list 0 gets 3 and list 2
                // gets 1.
                for (var i = 0; i < dataPointSectionInSameType.Count - 1; i++)
                {
                    var mySectionInfo = dataPointSectionInSameType[i];
                    var mydataPointStartIdx = mySectionInfo.Item1;
                    var mySection = mySectionInfo.Item2;
                    for (var j = i + 1; j < dataPointSectionInSameType.Count; j++)
                    {
                        var anotherDataPointSectionInfo = dataPointSectionInSameType[j];
                        var anotherDataPointStartIdx = anotherDataPointSectionInfo.Item1;
                        var anotherSection = anotherDataPointSectionInfo.Item2;
                        if (!RangeUtility.IsIntersectWith(mySection, anotherSection))
                        {
                            continue;
                        }
                        overlapDataPointErrTable[mydataPointStartIdx].Add(anotherDataPointStartIdx + 1);
                        overlapDataPointErrTable[anotherDataPointStartIdx].Add(mydataPointStartIdx + 1);
                    }
                }
            }

            for(var i = 0; i < DATA_POINT_START.Count; i++)
            {
                if (overlapDataPointErrTable[i].Any())
                {
                    // The message receives the 1-based data point number, a space, and the
                    // comma-separated numbers it overlaps.
                    var s = string.Format(Message.Dnp3NoXDataPointSetOverlapsFollowing, i + 1, " ", string.Join(", ", overlapDataPointErrTable[i]));
                    overlapDataPointErr.Add(s);
                }
            }

            if (overlapDataPointErr.Any())
            {
                // All messages are joined one per line into a single failure.
                return MyResult.Failure(string.Join(Environment.NewLine, overlapDataPointErr));
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Type parameter of the data point at a zero-based index; an index outside 0 to 7 throws
        /// from the list indexer, and a missing parameter throws from First.
        /// </summary>
        public IDdfParameterValue GetTypeDdfParameterValue(int dataPointIdx)
        {
            return ParameterBehavior.DdfParameterValueList.First(x =>
                x.Param_N == DATA_POINT_START[dataPointIdx] + DATA_POINT_TYPE_OFFSET);
        }
        
        /// <summary>
        /// Start address parameter of the data point at a zero-based index, with the same failure
        /// cases.
        /// </summary>
        public IDdfParameterValue GetAddressDdfParameterValue(int dataPointIdx)
        {
            return ParameterBehavior.DdfParameterValueList.First(x =>
                x.Param_N == DATA_POINT_START[dataPointIdx] + DATA_POINT_ADDRESS_OFFSET);
        }

        /// <summary>
        /// Count parameter of the data point at a zero-based index, with the same failure cases.
        /// </summary>
        public IDdfParameterValue GetCountDdfParameterValue(int dataPointIdx)
        {
            return ParameterBehavior.DdfParameterValueList.First(x =>
                x.Param_N == DATA_POINT_START[dataPointIdx] + DATA_POINT_COUNT_OFFSET);
        }

        #region Data Exchange

        /// <summary>
        /// Builds one exchange table per data exchange on each physical port, sorted into the
        /// Modbus list or the DNP3 list by protocol.
        /// </summary>
        protected override void InitializeDataExchange()
        {
            foreach (var commPort in GetPhysicalPorts())
            {
                foreach (var dataExchange in commPort.DataExchangeList)
                {
                    // Protocols other than ASCII, RTU and DNP3 get no table.
                    switch (dataExchange.ProtocolType)
                    {
                        case ProtocolType.Ascii:
                        case ProtocolType.Rtu:
                            var ddfModbusExchange = new DdfDataExchange((int)dataExchange.Id, dataExchange);
                            _modbusDataExchangeList.Add(ddfModbusExchange);
                            break;
                        case ProtocolType.Dnp3:
                            // DNP3 tables also receive GetBound, which maps a register type to its
                            // overall lower and upper bounds.
                            _moreDataExchangeList.Add(new Dnp3DataExchangeTable((int) dataExchange.Id, dataExchange,
                                0x001F, 0x0020,
                                0xFFFF, 0x17FFF,
                                GetBound));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Under ConditionalAttribute, calls to this method are compiled only when DEBUG is
        /// defined.
        /// </summary>
        [Conditional("DEBUG")]
        private void CheckDdfConsistency()
        {
            var groups = DdfInfo.Parameter.GroupList.ToList();
            // Returns without work when the sixth group or its second subgroup is absent, so the
            // indexing below stays in range.
            if (groups.Count() < 6)
            {
                return;
            }
            if (groups[5].Sub1GroupList.Count() < 2)
            {
                return;
            }

            var paramNos = groups[5].Sub1GroupList[1].ParamNo.SplitParamNoToList();
            var dataPointsParamNos = new List<uint>();
            // Collects offsets 0 through 6 of each data point, seven parameter numbers per block
            // and 56 in total.
            foreach (var paramId in DATA_POINT_START)
            {
                var upper = paramId + 7u;
                for (var i = paramId; i < upper; i++)
                {
                    dataPointsParamNos.Add(i);
                }
            }
            // Only the row count of this table is used: seven rows, one per offset in
            // DataPointParamsId.
            var perDataPointLength = new List<List<string>> {
                new List<string>{ "Data point Enable", "組資料點啟動", "组数据点启动"},
                new List<string>{ "Data point Type", "組資料點型態", "组数据点型态"},
                new List<string>{ "Data point Number", "組資料點位址", "组数据点地址"},
                new List<string>{ "Data point Local Device Type", "組資料點本機裝置", "组数据点本机装置"},
                new List<string>{ "Data point Local Device Address", "組資料點本機裝置位址", "组数据点本机装置地址"},
                new List<string>{ "Data point Local Device Address", "組資料點本機裝置位址", "组数据点本机装置地址"},
                new List<string>{ "Data point Device Count", "組資料點個數", "组数据点个数"}
            }.Count();
            foreach (var paramId in DATA_POINT_START)
            {
                for (var i = 0u; i < perDataPointLength; i++)
                {
                    var p = DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == paramId + i);
                }
            }
        }

        #endregion

        /// <summary>
        /// Collects the sections of every data point except dataPointStartIdx whose type shares
        /// myType's category, that is enabled or checkUnabled is set, and whose count is nonzero.
        /// </summary>
        private IEnumerable<RangeUtility.Section> GetSectionsInSameType(int dataPointStartIdx, int myType,
            IEnumerable<ValueTuple<int, IDdfParameterValue, IDdfParameterValue>> dataPointsParams, bool checkUnabled)
        {
            var dataPointOfEachSectionInTheSameType = new List<RangeUtility.Section>();
            // The data point being checked is excluded so it is never compared with itself.
            var dataPointsParamm = dataPointsParams.Where(x => x.Item1 != dataPointStartIdx);
            foreach (var (_, isEnableOfDataPoint, dataTypeOfDataPoint) in dataPointsParamm)
            {
                // && binds tighter than ||, so a data point is skipped when its category differs,
                // or when it is disabled while checkUnabled is false.
                if (!IsSameDataPointType(dataTypeOfDataPoint.Value.ConvertHexStringToInt32(), myType) ||
                    isEnableOfDataPoint.Value.ConvertHexStringToUInt16() == 0 && !checkUnabled)
                {
                    continue;
                }
                // The block start is recovered from the type parameter's number, which sits at
                // offset 1.
                var startN = dataTypeOfDataPoint.Param_N - DATA_POINT_TYPE_OFFSET;
                var length = ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == startN + DATA_POINT_COUNT_OFFSET).Value
                    .ConvertHexStringToUInt32();
                // A zero count would give an empty section, so it is left out.
                if (length == 0)
                {
                    continue;
                }

                var address = ParameterBehavior.DdfParameterValueList.First(x => x.Param_N == startN + DATA_POINT_ADDRESS_OFFSET).Value
                    .ConvertHexStringToUInt32();

                dataPointOfEachSectionInTheSameType.Add(new RangeUtility.Section(address, length));
            }
            return dataPointOfEachSectionInTheSameType;
        }

        /// <summary>
        /// Codes mapping to NONE never match, not even two NONE codes; otherwise the categories
        /// must be equal. Example: types 0 and 1 are both BIT, while 1 and 2 differ.
        /// </summary>
        private bool IsSameDataPointType(int type1, int type2)
        {

            var dataType1 = CheckRemoteDataTypeIsBitOrAnalogDataPointType(type1);
            var dataType2 =  CheckRemoteDataTypeIsBitOrAnalogDataPointType(type2);
            if (dataType1 == DataPointType.NONE || dataType2 == DataPointType.NONE)
            {
                return false;
            }

            return dataType1 == dataType2;
        }

        /// <summary>
        /// Codes 0 and 1 are bit types, 2 through 9 analog, and every other value NONE.
        /// </summary>
        private DataPointType CheckRemoteDataTypeIsBitOrAnalogDataPointType(int type)
        {
            switch (type)
            {
                case 0:
                case 1:
                    return DataPointType.BIT;
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                    return DataPointType.ANALOG;
                default:
                    return DataPointType.NONE;
            }
        }

        /// <summary>
        /// Merges a register type's intervals into one bound, the Min of the first interval and the
        /// Max of the last, so at least one interval is expected; throws InvalidOperationException
        /// when RegisterInfo has no entry for the type.
        /// </summary>
        private (uint, uint) GetBound(RegisterType t)
        {
            if (!RegisterInfo.RegistersInfo.TryGetValue(t, out RegisterInfo registerInfo))
            {
                throw new InvalidOperationException();
            }
            var lowerBound = registerInfo.Intervals[0].Min.Integer;
            var upperBound = registerInfo.Intervals.Last().Max.Integer;
            return (lowerBound, upperBound);
        }

        /// <summary>
        /// Called by both constructors, so the session table starts empty but non-null.
        /// </summary>
        private void InitSessionDataDdfParaMappingTable()
        {
            SessionIPStationNoDdfParaMappingTable = new Dictionary<ushort, (ushort, ushort)>();
        }
    }
}

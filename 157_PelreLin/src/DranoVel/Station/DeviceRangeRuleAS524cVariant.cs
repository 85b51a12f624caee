/*
 * Lays out and checks the device address ranges (X inputs, Y outputs, D read and write registers)
 * of the modules of a station that has a single virtual rack. The constructor takes the limit and
 * start constants from the main module's hardware configuration and runs a full layout at once.
 * Update and Rearrange repeat that layout: start addresses are reset from the constants and each
 * module gets the next free address. CheckIfCreateModule sizes the rack as if a new module were
 * added and tests the totals against the same constants. It does not write any start values.
 */
using PelreLin.DIAStudio.Station;
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Network.Structure;
using SolsaVel.Common.Utility;
using SolsaVel.DeviceRule.DeviceRangeInterface;
using SolsaVel.Network.EtherNetIP.Structure;
using DeviceRange = SolsaVel.Network.DeviceBase.DeviceRange;
using MoreLinq;

namespace PelreLin.DranoVel.Station
{
    /// <summary>
    /// Address rule for the single-rack station variant. Moving a module between racks is refused,
    /// and start values cannot be set per module or per function card.
    /// </summary>
    public class DeviceRangeRuleAs524cVariant : DeviceRangeRuleBase
    {
        #region [Public method]
        /// <summary>
        /// The base constructor runs first and registers this object with the master node. Only
        /// after that are the constants fetched and the first layout done.
        /// </summary>
        public DeviceRangeRuleAs524cVariant(StationBase station) : base(station)
        {
            // The hardware configuration must also implement IDeviceRangeRule. Every start and end
            // constant used below comes from it, so any other configuration type is rejected at
            // once.
            var deviceRangeRule = station.MasterNode.GetMainModuleBase().FieldBus.HardwareConfiguration as SolsaVel.Network.DeviceBase.IDeviceRangeRule;
            if (deviceRangeRule == null) throw new InvalidOperationException();

            _deviceRangeRule = deviceRangeRule;

            // Start addresses are assigned here, so they are already valid when the constructor
            // returns.
            Update();
        }

        #region Properties
        /// <summary>
        /// Null when the master node is not an AS node info. Every caller below dereferences it
        /// without a check, so such a station fails on first use.
        /// </summary>
        private SolsaVel.Network.Structure.NodeInfo_AS AsMasterNodeInfo => _station.MasterNode as SolsaVel.Network.Structure.NodeInfo_AS;
        #endregion

        /// <summary>
        /// Flattens the ranges of every module of the master node into one list. Each module
        /// contributes its parameter mapping entries, then its register input range and then its
        /// output range.
        /// </summary>
        public override IList<IDeviceRangeInformation> GetStationAllDeviceRanges(Action<Guid, List<IDeviceRangeInformation>> postProcessing, bool includeNormalExchangeInfo)
        {
            return _station.MasterNode.GetAllModuleInfoList().Select(x => x.Modulebase).ToList().SelectMany(x =>
            {
                List<IDeviceRangeInformation> tmpResult =
                    x.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.Where(
                            d => d.MappingInformation != null).Select(d => d.MappingInformation).Cast<IDeviceRangeInformation>()
                        .ToList();
                // Register ranges of size zero are left out, so a module with no I/O contributes
                // only its parameter mappings.
                if (x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.Size > 0)
                {
                    tmpResult.Add(x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input);
                }

                if (x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.Size > 0)
                {
                    tmpResult.Add(x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output);
                }

                // The callback gets the module id and that module's list before it is merged.
                // Anything it adds or removes ends up in the returned list.
                postProcessing?.Invoke(x.Id, tmpResult);

                return tmpResult;
            }).ToList();
        }
        public override void Update()
        {
            UpdateDeviceRangeInVirtualRack();
        }

        /// <summary>
        /// Rearranging is a full re-layout from the constant start addresses. It cannot fail short
        /// of an exception, so it always reports success.
        /// </summary>
        public override MyResult Rearrange()
        {
            UpdateDeviceRangeInVirtualRack();
            return MyResult.OK();
        }

        public override void UpdateFunctionCard()
        {
            return;
        }
        /// <summary>
        /// Returns where the used area of one data type ends in the rack at rackIndex. If no module
        /// uses that type, the rack's start address for it is returned instead.
        /// </summary>
        public override uint GetEndValueOfRackIndex(int rackIndex, DataType type)
        {
            var rackInfos = AsMasterNodeInfo.GetRackInfoList().ToList();
            if (!rackInfos.Any()) throw new InvalidOperationException("Cannot find rackInfo.");
            // The rack list is indexed by position, so the index must be between 0 and Count - 1.
            if (rackIndex < 0 || rackIndex >= rackInfos.Count) throw new ArgumentOutOfRangeException("Cannot find rackInfo.");

            var rackInfo = rackInfos[rackIndex];
            uint endIndex = 0;

            switch (type)
            {
                case DataType.X:
                    var inputModule = rackInfo.GetModuleBaseList().Where(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType.Equals(type));
                    if (inputModule.Any())
                    {
                        // The module with the highest start value holds the end of the area,
                        // because layout hands out addresses in rising order. When several modules
                        // tie, FirstOrDefault takes the first of them.
                        var maxInputRange = inputModule.MaxBy(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue).FirstOrDefault();
                        var startPosition = maxInputRange.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
                        var range = maxInputRange.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
                        // Gives the first address past the last module. Example: start 10 and
                        // WordCountFillSize 2 give 12.
                        endIndex = startPosition + range;
                    }
                    else
                    {
                        endIndex = rackInfo.DeviceRangeStartAddressTypeX.Value;
                    }
                    break;
                case DataType.Y:
                    var outputModule = rackInfo.GetModuleBaseList().Where(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType.Equals(type));
                    if (outputModule.Any())
                    {
                        var maxOutputRange = outputModule.MaxBy(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue).FirstOrDefault();
                        var startPosition = maxOutputRange.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                        var range = maxOutputRange.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;
                        endIndex = startPosition + range;
                    }
                    else
                    {
                        endIndex = rackInfo.DeviceRangeStartAddressTypeY.Value;
                    }
                    break;
                case DataType.D:
                    var readModule = rackInfo.GetModuleBaseList().Where(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType.Equals(type));
                    if (readModule.Any())
                    {
                        var maxReadRange = readModule.MaxBy(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue).FirstOrDefault();
                        var startPosition = maxReadRange.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                        // Unlike X and Y, D uses the plain Size minus one, which is the last
                        // address in use. It also reads the output range. Example: start 100 and
                        // Size 4 give 103.
                        endIndex = startPosition + maxReadRange.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.Size - 1;
                    }
                    else
                    {
                        endIndex = rackInfo.DeviceRangeStartAddressTypeD.Value;
                    }
                    break;
                default:
                    throw new InvalidOperationException("Unable to calculate device range");
            }
            return endIndex;
        }
        /// <summary>
        /// The start value is stored on the rack only after CheckDeviceRangeIfSetStartValue
        /// succeeds. Update then lays out the modules again.
        /// </summary>
        public MyResult SetStartValue(Guid rackId, DataType type, uint value)
        {
            MyResult checkResult = CheckDeviceRangeIfSetStartValue(rackId, type, value);
            if (checkResult.Result == false)
            {
                return checkResult;
            }

            RackInfo currentRackInfo = AsMasterNodeInfo.GetRackInfoByRackId(rackId);
            switch (type)
            {
                case DataType.X:
                    currentRackInfo.DeviceRangeStartAddressTypeX = value;
                    break;
                case DataType.Y:
                    currentRackInfo.DeviceRangeStartAddressTypeY = value;
                    break;
                case DataType.D:
                    currentRackInfo.DeviceRangeStartAddressTypeD = value;
                    break;
            }
            Update();
            return MyResult.OK();
        }
        /// <summary>
        /// Moving a module inside one rack is always accepted. A move between two different racks
        /// throws.
        /// </summary>
        public override MyResult CheckIfMoveModule(Guid srcRackId, Guid dstRackId, ModuleBase moduleBase)
        {
            if (srcRackId == dstRackId)
            {
                return MyResult.OK();
            }

            throw new InvalidOperationException("AS524C has no RTU");
        }

        /// <summary>
        /// Answers whether adding createModuleBase to the target rack keeps every data type inside
        /// its limits. Nothing is changed. First the combined X+Y size of the whole station is
        /// checked, then the per-type ends are worked out from the target rack down to the last
        /// rack.
        /// </summary>
        public override MyResult<string> CheckIfCreateModule(Guid targetRackId, ModuleBase createModuleBase, Func<string, bool> isIgnoreEipRtuRegisterOverlapping)
        {
            RackInfo targetRackInfo = AsMasterNodeInfo.GetRackInfoByRackId(targetRackId);
            if (targetRackInfo == null) throw new InvalidOperationException();

            // The combined X+Y limit comes first, so when it fails its message is the one
            // returned.
            var checkResult = CheckDeviceRangeTotalXYSizeIfCreateModule(createModuleBase);
            if (checkResult.Result == false)
            {
                return new MyResult<string>(checkResult);
            }

            // Sizing starts from the rack's stored start addresses, in the same way as the layout
            // does.
            uint accumulateValueX = targetRackInfo.DeviceRangeStartAddressTypeX.Value;
            uint accumulateValueY = targetRackInfo.DeviceRangeStartAddressTypeY.Value;
            uint accumulateValueD = targetRackInfo.DeviceRangeStartAddressTypeD.Value;

            List<ModuleBase> tmpModuleBaseList = targetRackInfo.GetModuleBaseList();
            tmpModuleBaseList.Add(createModuleBase);
            // The new module is added to the list before sizing, so its X, Y and D-read sizes are
            // counted with the existing modules.
            CalculateDeviceRangeAllTypeAccumulateValue(tmpModuleBaseList, ref accumulateValueX, ref accumulateValueY, ref accumulateValueD);
            // D outputs are kept in their own total, which starts at the write start constant and
            // adds each D output padded to even. Example: a write start of 500 plus outputs of
            // size 3 and 2 gives 500 + 4 + 2 = 506.
            uint accumulateValueDWrite = _deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D_WRITE + GetDeviceRangeWriteSizeTypeD(tmpModuleBaseList);

            // Only racks after the target are walked. If the rack is not in the list, IndexOf
            // gives -1 and the walk starts from rack 0.
            var start = GetRackIndexByRackId(targetRackId) + 1;
            var rackList = AsMasterNodeInfo.GetRackInfoList().ToList();
            // Check the racks below the target rack
            for (int i = start; i < rackList.Count; i++)
            {
                RackInfo rackInfoBelow = rackList[i];
                if (rackInfoBelow == null) throw new InvalidOperationException();

                // A rack below whose stored start address lies past the running total moves the
                // total up to that start. Any gap left before it counts as used.
                if (rackInfoBelow.DeviceRangeStartAddressTypeX > accumulateValueX)
                {
                    accumulateValueX = rackInfoBelow.DeviceRangeStartAddressTypeX.Value;
                }

                if (rackInfoBelow.DeviceRangeStartAddressTypeY > accumulateValueY)
                {
                    accumulateValueY = rackInfoBelow.DeviceRangeStartAddressTypeY.Value;
                }

                if (rackInfoBelow.DeviceRangeStartAddressTypeD > accumulateValueD)
                {
                    accumulateValueD = rackInfoBelow.DeviceRangeStartAddressTypeD.Value;
                }

                CalculateDeviceRangeAllTypeAccumulateValue(rackInfoBelow.GetModuleBaseList(), ref accumulateValueX, ref accumulateValueY, ref accumulateValueD);
                accumulateValueDWrite += GetDeviceRangeWriteSizeTypeD(rackInfoBelow.GetModuleBaseList());
            }

            // The last rack's index decides the D limits. CheckDeviceRangeInRangeByTypeD accepts
            // only index 0, so more than one rack throws there.
            int rackIndex = rackList.Count - 1;
            MyResult checkAllTypeResult = CheckDeviceRangeInRangeByAllType(rackIndex, accumulateValueX, accumulateValueY, accumulateValueD);
            // D outputs grow from the write start up to the write end, not the read end.
            if (checkAllTypeResult.Result && accumulateValueDWrite > _deviceRangeRule.END_DEVICERANGE_CPU_TYPE_D_WRITE)
            {
                string deviceRangeOverflowString = string.Format(Message.TypeAndRange, DataType.D, _deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D_WRITE, _deviceRangeRule.END_DEVICERANGE_CPU_TYPE_D_WRITE - 1);
                checkAllTypeResult = MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + deviceRangeOverflowString);
            }
            return new MyResult<string>(checkAllTypeResult);
        }

        public override MyResult SetCreateModule(ModuleBase createModuleBase)
        {
            return MyResult.OK();
        }
        public override bool CanSetModuleStartValue(Guid rackId, ModuleBase moduleBase, DeviceRangeInOut deviceRangeInOut)
        {
            return false;
        }
        public override bool CanSetFunctionCardStartValue(DeviceRangeInOut deviceRangeInOut)
        {
            return false;
        }
        public override string GetDeviceRangeDescription(DataType dataType)
        {
            return string.Empty;
        }
        public override MyResult ResetStartValue(Guid rackId, DataType type, uint value, DeviceRangeInOut deviceRangeInOut)
        {
            throw new InvalidOperationException("Main group cannot reset value.");
        }

        public override MyResult ResetDeviceRange(ModuleBase moduleBase)
        {
            return MyResult.OK();
        }
        #endregion
        #region [Private method]
        /// <summary>
        /// Lays out every module of the one virtual rack. X, Y and D-read start again from the
        /// rule's start constants, and those are stored on the rack. D-write starts from its own
        /// constant, which is not stored on the rack.
        /// </summary>
        private void UpdateDeviceRangeInVirtualRack()
        {
            uint defaultStartAddressTypeX = 0;
            uint defaultStartAddressTypeY = 0;
            uint startAddressTypeDWrite = 0;
            uint startAddressTypeDRead = 0;

            var rackInfos = AsMasterNodeInfo.GetRackInfoList().ToList();
            if (!rackInfos.Any()) // If there is no VirtualRack then directly return.
            {
                return;
            }

            for (int i = 0; i < rackInfos.Count; i++)
            {
                if (i > 0) // If there is more then one VirtualRack then throw exception.
                {
                    throw new InvalidOperationException("invalid rack");
                }
                RackInfo rackInfo = rackInfos[i];

                // The only rack must be a VirtualRack; any other rack type throws.
                if (!(rackInfos[i] is VirtualRack)) throw new InvalidOperationException();
                defaultStartAddressTypeX = _deviceRangeRule.START_DEVICERANGE_TYPE_X;
                rackInfo.DeviceRangeStartAddressTypeX = defaultStartAddressTypeX;

                defaultStartAddressTypeY = _deviceRangeRule.START_DEVICERANGE_TYPE_Y;
                rackInfo.DeviceRangeStartAddressTypeY = defaultStartAddressTypeY;

                startAddressTypeDRead = _deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D;
                rackInfo.DeviceRangeStartAddressTypeD = startAddressTypeDRead;

                startAddressTypeDWrite = _deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D_WRITE;
                // The four totals are passed by ref and advance module by module. The totals left
                // at the end are not used afterwards.
                SetAllModuleDeviceRangeInVirtualRack(rackInfo, ref defaultStartAddressTypeX, ref defaultStartAddressTypeY, ref startAddressTypeDRead, ref startAddressTypeDWrite);

            }
        }
        /// <summary>
        /// Visits the modules in list order and gives each one the current total for its input type
        /// and its output type. The total then grows by that range's size, so modules follow each
        /// other with no gaps.
        /// </summary>
        private void SetAllModuleDeviceRangeInVirtualRack(RackInfo rackInfo, ref uint accumulateX, ref uint accumulateY, ref uint accumulateDRead, ref uint accumulateDWrite)
        {
            uint devieRangeSize;
            var moduleBaseList = rackInfo.GetModuleBaseList();
            foreach (ModuleBase moduleBase in moduleBaseList)
            {
                DeviceRange tmpDeviceRange = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
                // Both ranges of every module are switched to IEC representation, whatever their
                // data type.
                tmpDeviceRange.Input.UseIecRepresentation = true;
                tmpDeviceRange.Output.UseIecRepresentation = true;
                switch (tmpDeviceRange.Input.DataType)
                {
                    case DataType.X:
                        // Example: with accumulateX at 0, a module with WordCountFillSize 2 starts
                        // at 0, and the next X module starts at 2.
                        tmpDeviceRange.Input.StartValue = accumulateX;
                        devieRangeSize = tmpDeviceRange.Input.WordCountFillSize;
                        accumulateX += devieRangeSize;
                        break;

                    case DataType.D:
                        tmpDeviceRange.Input.StartValue = accumulateDRead;

                        // D areas are padded to an even size. Example: a D input of size 3 at
                        // address 100 uses 100 to 103, and the next one starts at 104.
                        if (tmpDeviceRange.Input.Size % 2 == 1)
                        {
                            accumulateDRead += (tmpDeviceRange.Input.Size + 1);
                        }
                        else
                        {
                            accumulateDRead += tmpDeviceRange.Input.Size;
                        }
                        break;

                    // A range typed NONE gets no start value and uses no address.
                    case DataType.NONE:
                        break;

                    // An input may only be X, D or NONE. Any other type stops the layout with an
                    // exception, and the modules already visited keep their new start values.
                    default:
                        throw new InvalidOperationException();
                }

                switch (tmpDeviceRange.Output.DataType)
                {
                    case DataType.Y:
                        tmpDeviceRange.Output.StartValue = accumulateY;
                        devieRangeSize = tmpDeviceRange.Output.WordCountFillSize;
                        accumulateY += devieRangeSize;
                        break;

                    case DataType.D:
                        // D outputs take addresses from the separate write total, never from the
                        // read total used by D inputs.
                        tmpDeviceRange.Output.StartValue = accumulateDWrite;

                        if (tmpDeviceRange.Output.Size % 2 == 1)
                        {
                            accumulateDWrite += (tmpDeviceRange.Output.Size + 1);
                        }
                        else
                        {
                            accumulateDWrite += tmpDeviceRange.Output.Size;
                        }
                        break;

                    case DataType.NONE:
                        break;

                    default:
                        // An output may only be Y, D or NONE. Any other type throws.
                        throw new InvalidOperationException();
                }
            }
        }
        private MyResult CheckDeviceRangeIfSetStartValue(Guid targetRackId, DataType type, uint value)
        {
            throw new InvalidOperationException("Main group cannot reset value.");
        }
        /// <summary>
        /// This only counts sizes; start values are not written. Only D inputs go into the D
        /// total, padded to an even size as in the layout; D outputs are counted separately
        /// from the write start.
        /// </summary>
        private void CalculateDeviceRangeAllTypeAccumulateValue(List<ModuleBase> moduleBaseList, ref uint accumulateValueX, ref uint accumulateValueY, ref uint accumulateValueD)
        {
            foreach (ModuleBase moduleBase in moduleBaseList)
            {
                DeviceRange tmpDeviceRange = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;

                switch (tmpDeviceRange.Input.DataType)
                {
                    case DataType.X:
                        // Example: X sizes of 2 and 3 on top of a start of 10 leave
                        // accumulateValueX at 15.
                        accumulateValueX += tmpDeviceRange.Input.WordCountFillSize;
                        break;
                    case DataType.D:
                        accumulateValueD += tmpDeviceRange.Input.Size + tmpDeviceRange.Input.Size % 2;
                        break;

                    case DataType.NONE:
                        break;

                    default:
                        throw new InvalidOperationException();
                }

                switch (tmpDeviceRange.Output.DataType)
                {
                    case DataType.Y:
                        accumulateValueY += tmpDeviceRange.Output.WordCountFillSize;
                        break;
                    case DataType.D:
                        // D outputs are counted from the write start in GetDeviceRangeWriteSizeTypeD.
                        break;

                    case DataType.NONE:
                        break;

                    default:
                        throw new InvalidOperationException();
                }
            }
        }
        /// <summary>
        /// Sums the D outputs of the given modules, each padded to even. Example: sizes 1, 2 and 5
        /// give 2 + 2 + 6 = 10. The result is added to the write start by the caller.
        /// </summary>
        private static uint GetDeviceRangeWriteSizeTypeD(List<ModuleBase> moduleBaseList)
        {
            uint size = 0;
            foreach (ModuleBase moduleBase in moduleBaseList)
            {
                DeviceRange tmpDeviceRange = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
                if (tmpDeviceRange.Output.DataType == DataType.D)
                {
                    size += tmpDeviceRange.Output.Size + tmpDeviceRange.Output.Size % 2;
                }
            }
            return size;
        }
        /// <summary>
        /// The checks run in the order X, Y, D, and the first failure is returned, so the message
        /// names only one data type.
        /// </summary>
        private MyResult CheckDeviceRangeInRangeByAllType(int rackIndex, uint accumulateValueX, uint accumulateValueY, uint accumulateValueD)
        {
            MyResult checkResultX = CheckDeviceRangeInRangeByTypeX(accumulateValueX);
            if (checkResultX.Result == false)
            {
                return checkResultX;
            }

            MyResult checkResultY = CheckDeviceRangeInRangeByTypeY(accumulateValueY);
            if (checkResultY.Result == false)
            {
                return checkResultY;
            }

            MyResult checkResultD = CheckDeviceRangeInRangeByTypeD(rackIndex, accumulateValueD);
            if (checkResultD.Result == false)
            {
                return checkResultD;
            }

            return MyResult.OK();
        }
        private MyResult CheckDeviceRangeInRangeByTypeX(uint accumulateValueX)
        {
            // The X end constant is exclusive: a total equal to it fails, and the message gives
            // END - 1 as the last valid address. Example: with an end of 100, a total of 100 fails
            // and 99 passes.
            if (accumulateValueX >= _deviceRangeRule.END_DEVICERANGE_TYPE_X)
            {
                string deviceRangeOverflowString = string.Format(Message.TypeAndRange, DataType.X, _deviceRangeRule.START_DEVICERANGE_TYPE_X, _deviceRangeRule.END_DEVICERANGE_TYPE_X - 1);
                return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + deviceRangeOverflowString);
            }

            return MyResult.OK();
        }
        private MyResult CheckDeviceRangeInRangeByTypeY(uint accumulateValueY)
        {
            if (accumulateValueY >= _deviceRangeRule.END_DEVICERANGE_TYPE_Y)
            {
                string deviceRangeOverflowString = string.Format(Message.TypeAndRange, DataType.Y, _deviceRangeRule.START_DEVICERANGE_TYPE_Y, _deviceRangeRule.END_DEVICERANGE_TYPE_Y - 1);
                return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + deviceRangeOverflowString);
            }

            return MyResult.OK();
        }
        private MyResult CheckDeviceRangeInRangeByTypeD(int rackIndex, uint accumulateValueD)
        {
            uint dStartValue;
            uint dEndValue;

            // Only the first rack has D limits. Any other index throws instead of returning a
            // failure.
            if (rackIndex == 0)
            {
                dStartValue = _deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D;
                dEndValue = _deviceRangeRule.END_DEVICERANGE_CPU_TYPE_D;
            }
            else
            {
                throw new InvalidOperationException("invalid rack");
            }

            // Here a total equal to the end still passes, unlike the X and Y checks, which use >=.
            if (accumulateValueD > dEndValue)
            {
                string deviceRangeOverflowString = string.Format(Message.TypeAndRange, DataType.D, dStartValue, dEndValue - 1);
                return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + deviceRangeOverflowString);
            }

            return MyResult.OK();
        }
        /// <summary>
        /// Adds the X input and Y output word sizes of every module in every rack, plus the new
        /// module, and tests the sum against one shared limit. Example: existing totals of 30 and
        /// 20 plus a new module of 4 give 54.
        /// </summary>
        private MyResult CheckDeviceRangeTotalXYSizeIfCreateModule(ModuleBase createModuleBase)
        {
            var rackList = AsMasterNodeInfo.GetRackInfoList().ToList();
            uint totalSizeXY = 0;

            foreach (RackInfo rackInfo in rackList)
            {
                foreach (ModuleBase moduleBase in rackInfo.GetModuleBaseList())
                {
                    DeviceRange tmpDeviceRange = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
                    if (tmpDeviceRange.Input.DataType.Equals(DataType.X))
                    {
                        totalSizeXY += tmpDeviceRange.Input.WordCountFillSize;
                    }

                    if (tmpDeviceRange.Output.DataType.Equals(DataType.Y))
                    {
                        totalSizeXY += tmpDeviceRange.Output.WordCountFillSize;
                    }
                }
            }

            DeviceRange createDeviceRange = createModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
            if (createDeviceRange.Input.DataType == DataType.X)
            {
                totalSizeXY += createDeviceRange.Input.WordCountFillSize;
            }

            if (createDeviceRange.Output.DataType == DataType.Y)
            {
                totalSizeXY += createDeviceRange.Output.WordCountFillSize;
            }

            if (totalSizeXY > _deviceRangeRule.TYPE_XADDY_DEVICERANGE_COUNT)
            {
                // The message shows the word limit multiplied by 16.
                string deviceRangeOverflowString = string.Format(Message.DigitalIoPointsShouldBeSmallerThanValue, _deviceRangeRule.TYPE_XADDY_DEVICERANGE_COUNT * 16);
                return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + deviceRangeOverflowString);
            }

            return MyResult.OK();
        }
        /// <summary>
        /// Position of the rack in the master node's rack list. List.IndexOf returns -1 when the
        /// rack is not in the list.
        /// </summary>
        private int GetRackIndexByRackId(Guid rackId)
        {
            VirtualRack rackInfoFirst = AsMasterNodeInfo.GetRackInfoByRackId(rackId);
            return AsMasterNodeInfo.GetRackInfoList().ToList().IndexOf(rackInfoFirst);
        }
        #endregion
        #region [Private variable]
        /// <summary>
        /// Source of every start and end constant used for layout and checks. It is set once in the
        /// constructor and must not be null.
        /// </summary>
        private readonly SolsaVel.Network.DeviceBase.IDeviceRangeRule _deviceRangeRule;
        #endregion
    }
}

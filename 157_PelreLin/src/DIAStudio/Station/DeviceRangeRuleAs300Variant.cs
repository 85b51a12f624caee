/*
 * Computes, stores and checks the X, Y and D address ranges of the modules in the master node's
 * racks, plus the function card address blocks of its NIO modules. Update and Rearrange walk the
 * racks in list order with running X, Y and D totals, writing each rack's start addresses and each
 * compiled module's start values; the first rack always restarts at the rule's fixed starts, and
 * the second rack restarts D at the RTU D start. The Check methods replay the same accumulation on
 * rack start values and module lists to predict the totals a create, move or start-value change
 * would give, then test them against the bounds held in _deviceRangeRule. Compile and
 * GetStationAllDeviceRanges read the stored values back to report overlaps, overflow and the
 * station-wide X plus Y limit.
 */
using DataExchangeInfoRowTypeOptions = SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions;
using PelreLin.DranoVel.Station;
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Network.Structure;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Network.EtherNetIP;
using SolsaVel.Define.Protocol.HWCONFIG.MappingTable;
using MoreLinq;
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using PelreLin.DranoVel.Station.DeviceRangeRule;

namespace PelreLin.DIAStudio.Station
{
    /// <summary>
    /// Device range rule for a station whose master node is a NodeInfo_AS with VirtualRack racks;
    /// every public entry point ends up reading or rewriting the start values kept on RackInfo and
    /// on each module's DeviceRange.
    /// </summary>
    public class DeviceRangeRuleAs300Variant : DeviceRangeRuleBase
    {
        /// <summary>
        /// Source of every bound and size used here: the START and END values per type, the CPU and
        /// RTU D windows, DEVICERANGE_D_SIZE and the X plus Y word limit. END values are exclusive,
        /// which is why they are shown and compared as END - 1.
        /// </summary>
        private readonly IDeviceRangeRule _deviceRangeRule;

        /// <summary>
        /// Throws InvalidOperationException when the main module's hardware configuration does not
        /// implement IDeviceRangeRule. Construction also calls Update, so building this rule
        /// renumbers the start values of every module in the station straight away.
        /// </summary>
        public DeviceRangeRuleAs300Variant(StationBase station) : base(station)
        {
            var deviceRangeRule = station.MasterNode.GetMainModuleBase().FieldBus.HardwareConfiguration as IDeviceRangeRule;
            if (deviceRangeRule == null)
            {
                throw new InvalidOperationException();
            }

            this._deviceRangeRule = deviceRangeRule;
            // Must run after the field is set, because the rack walk reads the rule's start
            // constants.
            this.Update();
        }

        /// <summary>
        /// Null when the master node is not a NodeInfo_AS; the members that go through it assume it
        /// is one.
        /// </summary>
        private NodeInfo_AS AsMasterNodeInfo => _station.MasterNode as NodeInfo_AS;

        /// <summary>
        /// Get all station device ranges with the node postfix.
        /// </summary>
        /// <param name="postProcessing">
        /// The function used to process the device ranges.
        /// </param>
        /// <param name="includeNormalExchangeInfo">
        /// If include the device ranges of the normal exchange info (boolean i/o and integer i/o).
        /// </param>
        /// <returns>The device ranges.</returns>
        public override IList<IDeviceRangeInformation> GetStationAllDeviceRanges(Action<Guid, List<IDeviceRangeInformation>> postProcessing, bool includeNormalExchangeInfo)
        {
            // The master node's ranges come first, then one block per EtherNet/IP network for each
            // AS RTU slave connected to the master.
            List<IDeviceRangeInformation> ret = new List<IDeviceRangeInformation>();
            ret.AddRange(this.GetNodeAllDeviceRanges(_station.MasterNode, postProcessing, includeNormalExchangeInfo));
            foreach (SolsaVel.Network.EtherNetIP.Network network in _station.Networks.OfType<SolsaVel.Network.EtherNetIP.Network>())
            {
                foreach (NodeInfo_EIP_AsRtu eipNode in network.GetConnectedToMasterNodeAsRtuSlaves())
                {
                    NodeInfoBase nodeBase = eipNode.NodeInfoShell as NodeInfoBase;
                    // Prefix taken from the EtherNet/IP user-defined name of the slave's first
                    // communication module; First throws if that module list is empty.
                    string nodeComment = eipNode.CommunicationModuleBaseList.First().FieldBus.EtherNetIp.UserDefineName;
                    var devicerange = this.GetNodeAllDeviceRanges(nodeBase, postProcessing, includeNormalExchangeInfo);
                    // Only detailed entries get the prefix; the implicit D entries made in
                    // GetNodeAllDeviceRanges keep their own description. With the name RTU1, a
                    // description d becomes "RTU1: d".
                    foreach (var dr in devicerange.OfType<DetailedDeviceRangeInformation>())
                    {
                        dr.Description = nodeComment + ": " + dr.Description;
                    }

                    ret.AddRange(devicerange);
                }
            }

            return ret;
        }


        /// <summary>
        /// Passing false lets remote racks keep a user-set start address when it lies above the
        /// running total, so values set through ResetStartValue survive.
        /// </summary>
        public override void Update()
        {
            this.UpdateDeviceRangeInVirtualRack(false);
        }

        /// <summary>
        /// Rearrange.
        /// </summary>
        public override MyResult Rearrange()
        {
            // True makes every remote rack start right where the previous rack ended, dropping any
            // larger stored start addresses and closing the gaps they left.
            this.UpdateDeviceRangeInVirtualRack(true);
            return MyResult.OK();
        }

        /// <summary>
        /// Update function card.
        /// </summary>
        public override void UpdateFunctionCard()
        {
            // The list order (rack by rack, module by module) gives each NIO module its block
            // index i. The loop stops at the first failed update; since index 4 and above always
            // fail, a fifth or later NIO module is left unchanged.
            var nioModuleList = this.GetNioModuleList();

            for (var i = (uint)0; i < nioModuleList.Count; i++)
            {
                var hardwareConfiguration = nioModuleList[(int)i].FieldBus.HardwareConfiguration;
                if (!this.UpdateFunctionCardDeviceRange(hardwareConfiguration, i).Result)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Gets the rack's end value (rackIndex array).
        /// </summary>
        /// <param name="rackIndex">RackIndex is an array index, the master group is index 0, and the remote extension group is from index1.</param>
        /// <param name="type">DataType.</param>
        /// <returns>The end value of specified group with specified type.</returns>
        public override uint GetEndValueOfRackIndex(int rackIndex, DataType type)
        {
            // The result is the next free address after the given rack. X and Y take the module
            // with the highest start value of that type and add its fill size, or fall back to the
            // rack's stored start when it has no such module; D is rebuilt from the rack's D start
            // instead.
            var rackInfoList = AsMasterNodeInfo.GetRackInfoList().ToList();
            if (!rackInfoList.Any())
            {
                throw new InvalidOperationException("Cannot find rackInfo.");
            }

            // Index 0 is the master group; any index outside the rack list throws
            // ArgumentOutOfRangeException rather than returning a failure.
            if (rackIndex < 0 || rackIndex >= rackInfoList.Count)
            {
                throw new ArgumentOutOfRangeException("Cannot find rackInfo.");
            }

            RackInfo rackInfo = rackInfoList[rackIndex];
            var endValue = (uint)0;
            var moduleList = rackInfo.GetModuleBaseList();
            switch (type)
            {
                case DataType.X:
                    var inputCalculateList = moduleList.Where(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType.Equals(type));
                    if (inputCalculateList.Any())
                    {
                        // MoreLinq's MaxBy yields every module tied for the highest start value,
                        // and FirstOrDefault keeps one. For X modules at start 0 fill 4 and start
                        // 4 fill 2, the last one gives 4 + 2 = 6.
                        var lastModule = inputCalculateList
                            .MaxBy(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue)
                            .FirstOrDefault();
                        var startAddress = lastModule.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
                        var fillsize = lastModule.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
                        endValue = startAddress + fillsize;
                    }
                    else
                    {
                        // The start address is nullable; Value throws InvalidOperationException if
                        // the rack has none stored.
                        endValue = rackInfo.DeviceRangeStartAddressTypeX.Value;
                    }

                    break;
                case DataType.Y:
                    var outputCalculateList = moduleList.Where(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType.Equals(type));
                    if (outputCalculateList.Any())
                    {
                        var lastModule = outputCalculateList
                            .MaxBy(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue)
                            .FirstOrDefault();
                        var startAddress = lastModule.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                        var fillsize = lastModule.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;

                        endValue = startAddress + fillsize;
                    }
                    else
                    {
                        endValue = rackInfo.DeviceRangeStartAddressTypeY.Value;
                    }

                    break;
                case DataType.D:
                    // D is not taken from module start values but summed from the rack's D start.
                    // Example: D start 100, one module with X input adds DEVICERANGE_D_SIZE, one
                    // with D input fill 8 and D output fill 4 adds 12.
                    endValue = rackInfo.DeviceRangeStartAddressTypeD.Value;
                    foreach (var module in moduleList)
                    {
                        // Main modules and PhysicalSlot16Points modules take no D space in this
                        // sum.
                        if (!module.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType
                                .Equals(DetailModuleType.PhysicalSlot16Points)
                        &&
                        !module.IsMainModule)
                        {
                            DeviceRange deviceRange = module.FieldBus.HardwareConfiguration.Register.DeviceRange;
                            // A module with an X input, a Y output or NONE on either side counts
                            // only DEVICERANGE_D_SIZE; continue then skips its D fill sizes, so
                            // only modules with D on both sides add fill sizes below.
                            if (deviceRange.Input.DataType.Equals(DataType.X)
                                || deviceRange.Output.DataType.Equals(DataType.Y)
                                || deviceRange.Input.DataType.Equals(DataType.NONE)
                                || deviceRange.Output.DataType.Equals(DataType.NONE))
                            {
                                endValue += _deviceRangeRule.DEVICERANGE_D_SIZE;
                                continue;
                            }
                            if (deviceRange.Input.DataType.Equals(DataType.D))
                            {
                                endValue += deviceRange.Input.WordCountFillSize;
                            }
                            if (deviceRange.Output.DataType.Equals(DataType.D))
                            {
                                endValue += deviceRange.Output.WordCountFillSize;
                            }
                        }
                    }

                    break;
                default:
                    throw new InvalidOperationException("Unable to calculate device range");
            }

            return endValue;
        }

        /// <summary>
        /// Reset the group start value.
        /// </summary>
        public override MyResult ResetStartValue(Guid rackId, DataType type, uint value, DeviceRangeInOut deviceRangeInOut)
        {
            // Validation runs before anything is written, so a failed check leaves the rack's
            // start addresses unchanged.
            MyResult ret = this.CheckDeviceRangeIfSetStartValue(rackId, type, value);
            if (!ret.Result)
            {
                return ret;
            }

            // Only the start address of the given type is replaced; an unknown type writes nothing
            // but still triggers the update below.
            RackInfo targetRackInfo = AsMasterNodeInfo.GetRackInfoByRackId(rackId);
            switch (type)
            {
                case DataType.X:
                    targetRackInfo.DeviceRangeStartAddressTypeX = value;
                    break;
                case DataType.Y:
                    targetRackInfo.DeviceRangeStartAddressTypeY = value;
                    break;
                case DataType.D:
                    targetRackInfo.DeviceRangeStartAddressTypeD = value;
                    break;
                default:
                    break;
            }

            // Update renumbers all module start values from the new rack starts. A stored X or Y
            // start is only kept there when the rack holds a non-group-master module of that type
            // and the value is above the running total.
            this.Update();
            return MyResult.OK();
        }

        /// <summary>
        /// Always succeeds without touching the module.
        /// </summary>
        public override MyResult ResetDeviceRange(ModuleBase moduleBase)
        {
            return MyResult.OK();
        }

        /// <summary>
        /// Check if you can move module to another group.
        /// </summary>
        public override MyResult CheckIfMoveModule(Guid srcRackId, Guid dstRackId, ModuleBase moduleBase)
        {
            // No need to check if it is the same rack.
            if (srcRackId == dstRackId)
            {
                return MyResult.OK();
            }

            // The move is simulated rack by rack in list order: the module is taken out of the
            // source list, added to the destination list, and running X, Y and D totals are built
            // the same way Update would build them.
            var accumulateValueX = (uint)0;
            var accumulateValueY = (uint)0;
            var accumulateValueD = (uint)0;
            var newAccumulateValueX = (uint)0;
            var newAccumulateValueY = (uint)0;
            var newAccumulateValueD = (uint)0;

            // Set all rackInfo accumulateValue.
            var rackInfoList = AsMasterNodeInfo.GetRackInfoList().ToList();
            for (var i = 0; i < rackInfoList.Count; i++)
            {
                RackInfo rackInfo = rackInfoList[i];
                // The module list of each rack is changed in place for the simulation, with the
                // moved module removed from the source and added at the destination.
                var moduleBaseList = rackInfo.GetModuleBaseList();
                if (rackInfo.Id == srcRackId)
                {
                    moduleBaseList.Remove(moduleBase);
                }

                // Each rack first proposes its own stored start addresses as the new start for
                // every type.
                newAccumulateValueX = rackInfo.DeviceRangeStartAddressTypeX.Value;
                newAccumulateValueY = rackInfo.DeviceRangeStartAddressTypeY.Value;
                newAccumulateValueD = rackInfo.DeviceRangeStartAddressTypeD.Value;

                // Calculate overlap value.
                DataType moveInputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
                // When no module left in this rack shares the moved module's input type, this rack
                // would lose its start for that type, so the type falls back to the running total.
                // For D, rack 0 uses the CPU D start and rack 1 the RTU D start instead.
                if (!moduleBaseList.Any(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType == moveInputDataType))
                {
                    switch (moveInputDataType)
                    {
                        case DataType.NONE:
                            break;
                        case DataType.X:
                            newAccumulateValueX = accumulateValueX;
                            break;
                        case DataType.Y:
                            newAccumulateValueY = accumulateValueY;
                            break;
                        case DataType.D:
                            if (i == 0)
                            {
                                newAccumulateValueD = this._deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D;
                            }
                            else if (i == 1)
                            {
                                newAccumulateValueD = this._deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D;
                            }
                            else
                            {
                                newAccumulateValueD = accumulateValueD;
                            }

                            break;
                        default:
                            throw new InvalidOperationException();
                    }
                }

                // Same fallback for the output type of the moved module; a module whose input and
                // output differ can move two starts.
                DataType moveOutputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
                if (!moduleBaseList.Any(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType == moveOutputDataType))
                {
                    switch (moveOutputDataType)
                    {
                        case DataType.NONE:
                            break;
                        case DataType.X:
                            newAccumulateValueX = accumulateValueX;
                            break;
                        case DataType.Y:
                            newAccumulateValueY = accumulateValueY;
                            break;
                        case DataType.D:
                            if (i == 0)
                            {
                                newAccumulateValueD = this._deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D;
                            }
                            else if (i == 1)
                            {
                                newAccumulateValueD = this._deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D;
                            }
                            else
                            {
                                newAccumulateValueD = accumulateValueD;
                            }

                            break;
                        default:
                            throw new InvalidOperationException();
                    }
                }

                // Added after the type checks above, so the destination rack keeps its stored
                // start when the moved module is its only module of that type.
                if (rackInfo.Id == dstRackId)
                {
                    moduleBaseList.Add(moduleBase);
                }

                // A rack start never moves backward: the running total only grows, so a stored
                // start below the previous rack's end is replaced by that end. Example: running X
                // 12 and stored X 10 keep 12; stored X 20 gives 20.
                if (newAccumulateValueX > accumulateValueX)
                {
                    accumulateValueX = newAccumulateValueX;
                }

                if (newAccumulateValueY > accumulateValueY)
                {
                    accumulateValueY = newAccumulateValueY;
                }

                if (newAccumulateValueD > accumulateValueD)
                {
                    accumulateValueD = newAccumulateValueD;
                }

                // Adds the footprint of every module now in this rack, giving the start for the
                // next rack.
                this.CalculateDeviceRangeAllTypeAccumulateValue(moduleBaseList, ref accumulateValueX, ref accumulateValueY, ref accumulateValueD);
                // A main module rack used as destination is checked for D right away with its own
                // index, so index 0 is tested against the CPU D window rather than the RTU one.
                if (AsMasterNodeInfo.IsMainModuleRack(rackInfo.Id) && rackInfo.Id == dstRackId)
                {
                    MyResult checkResult = this.CheckDeviceRangeInRangeByTypeD(i, (uint)accumulateValueD);
                    if (!checkResult.Result)
                    {
                        return checkResult;
                    }
                }
            }

            // The final check uses the last index, so D is compared with the RTU window unless the
            // station has only one rack.
            int index = rackInfoList.Count - 1;

            return this.CheckDeviceRangeInRangeByAllType(index, accumulateValueX, accumulateValueY, accumulateValueD);
        }

        /// <summary>
        /// After trying to create a new module to ModuleListView, it detects that a module can be created
        /// when the point's accumulated count exceeds the range.
        /// </summary>
        /// <param name="targetRackId">If a module can be created, module will be placed in this group.</param>
        /// <param name="createModuleBase">Create "Module object".</param>
        /// <returns>A string if there is an error.
        /// a null, if can put.</returns>
        public override MyResult<string> CheckIfCreateModule(Guid targetRackId, ModuleBase createModuleBase, Func<string, bool> isIgnoreEipRtuRegisterOverlapping)
        {
            // The check runs in stages: the station-wide X plus Y total, then the target rack with
            // the new module appended, then, for the main module rack, overlap with the RTU
            // slaves' ranges, and last the knock-on effect on every later rack.
            var rackInfo = AsMasterNodeInfo.GetRackInfoByRackId(targetRackId);
            if (rackInfo == null)
            {
                throw new InvalidOperationException();
            }

            // If the total value of input or output of all routers exceeds the limit, cannot be created
            var totalWordSizeCheck = this.CheckDeviceRangeTotalXYSizeIfCreateModule(createModuleBase);
            if (!totalWordSizeCheck.Result)
            {
                // The result converts the failure; nothing has been added to any rack yet at this
                // point.
                return new MyResult<string>(totalWordSizeCheck);
            }

            uint accumulateValueX;
            uint accumulateValueY;
            uint accumulateValueD;

            // For creating new module in target group
            // use the device range as the initial value of the main module.
            accumulateValueX = (uint)rackInfo.DeviceRangeStartAddressTypeX;
            accumulateValueY = (uint)rackInfo.DeviceRangeStartAddressTypeY;
            accumulateValueD = (uint)rackInfo.DeviceRangeStartAddressTypeD;

            // Add virtual module device range size in the target group. (D device range will be usefull only in remote extension group)
            var targetModuleBaseList = rackInfo.GetModuleBaseList();
            // The new module goes at the end of the target list, so after the sum its own range is
            // the last block of each type.
            targetModuleBaseList.Add(createModuleBase);
            CalculateDeviceRangeAllTypeAccumulateValue(targetModuleBaseList, ref accumulateValueX, ref accumulateValueY, ref accumulateValueD);

            // Remote extension group will be behind the master group at least.
            var targetRackIndex = GetRackIndexByRackId(targetRackId) + 1;

            // Check if module device ranges overlapp with xref (eip or rtu register).
            var isOverlappingIgnored = false;
            // The overlap check runs only for the main module rack; other racks skip straight to
            // propagation.
            if (AsMasterNodeInfo.IsMainModuleRack(targetRackId))
            {
               var  allModuleIdInMasterNode = AsMasterNodeInfo.GetAllModuleId();
               // The callback clears the ranges of every master-node module that is not in the
               // target list, so only the target rack's modules and the RTU slaves' modules remain
               // to collide with. The new module is in no rack yet and adds no entry of its own.
               var deviceRanges = this.GetStationAllDeviceRanges(
                   (moduleId, ret) =>
                   {
                       if (!targetModuleBaseList.Any(x => x.Id == moduleId) &&
                       allModuleIdInMasterNode.Any(x => x == moduleId))
                       {
                           ret.Clear();
                       }
                   },
                   false);
                DeviceRange createModuleRange = createModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;

                // The new module's X range is the last X block, so it starts at accumulateValueX
                // minus its fill size. Example: rack X start 0, existing fills 4 and 2, new fill 2
                // give a total of 8 and a range of 6 to 7.
                if(createModuleRange.Input.DataType == DataType.X)
                {
                    var result = IsSpaceAvailable(
                        DataType.X, 
                        accumulateValueX - createModuleRange.Input.WordCountFillSize, 
                        createModuleRange.Input.WordCountFillSize, 
                        deviceRanges);

                    // If occupied by eip or rtu device range, ask to set start value or not.
                    if (!result.Result)
                    {
                        // With a callback the user decides: a false answer ends with a failure
                        // carrying an empty message, while true accepts the overlap and also skips
                        // the Y check below. Without a callback the overlap result is returned as
                        // it is.
                        if (isIgnoreEipRtuRegisterOverlapping != null)
                        {
                            string title = Message.ConfirmReallocateRtuRegister + Environment.NewLine + Environment.NewLine + result.ErrorMessage + Environment.NewLine + Environment.NewLine + "*" + Message.RemindUseTag;
                            var dialogResult = isIgnoreEipRtuRegisterOverlapping(title);
                            if (!dialogResult)
                            {
                                return MyResult<string>.Failure(string.Empty);
                            }

                            isOverlappingIgnored = true;
                        }
                        else
                        {
                            return new MyResult<string>(result);
                        }
                    }    
                }
                
                // Same placement rule for the Y output range; an accepted overlap here just lets
                // the check continue.
                if(!isOverlappingIgnored && createModuleRange.Output.DataType == DataType.Y)
                {
                    var result = IsSpaceAvailable(
                    DataType.Y,
                    accumulateValueY - createModuleRange.Output.WordCountFillSize,
                    createModuleRange.Output.WordCountFillSize, 
                    deviceRanges);

                    // If occupied by eip or rtu device range, ask to set start value or not.
                    if (!result.Result)
                    {
                        if (isIgnoreEipRtuRegisterOverlapping != null)
                        {
                            string title = Message.ConfirmReallocateRtuRegister + Environment.NewLine + Environment.NewLine + result.ErrorMessage + Environment.NewLine + Environment.NewLine + "*" + Message.RemindUseTag;
                            var dialogResult = isIgnoreEipRtuRegisterOverlapping(title);
                            if (!dialogResult)
                            {
                                return MyResult<string>.Failure(string.Empty);
                            }
                        }
                        else
                        {
                            return new MyResult<string>(result);
                        }
                    }
                }
            }


            // RackInfo: Calculate the position of each group.
            var rackInfoList = AsMasterNodeInfo.GetRackInfoList().ToList();
            // Later racks keep their stored start when it lies above the running total, otherwise
            // they are pushed to it; each rack's modules are then added so the final totals
            // reflect the whole station.
            for (var index = targetRackIndex; index < rackInfoList.Count; index++)
            {
                RackInfo eachRackInfo = rackInfoList[index];
                if (eachRackInfo == null)
                {
                    throw new InvalidOperationException();
                }

                if (eachRackInfo.DeviceRangeStartAddressTypeX > accumulateValueX)
                {
                    accumulateValueX = (uint)eachRackInfo.DeviceRangeStartAddressTypeX;
                }

                if (eachRackInfo.DeviceRangeStartAddressTypeY > accumulateValueY)
                {
                    accumulateValueY = (uint)eachRackInfo.DeviceRangeStartAddressTypeY;
                }

                if (eachRackInfo.DeviceRangeStartAddressTypeD > accumulateValueD)
                {
                    accumulateValueD = (uint)eachRackInfo.DeviceRangeStartAddressTypeD;
                }

                this.CalculateDeviceRangeAllTypeAccumulateValue(eachRackInfo.GetModuleBaseList(), ref accumulateValueX, ref accumulateValueY, ref accumulateValueD);
            }

            int finalIndex = rackInfoList.Count - 1;
            // The last index is used, so the D total is compared with the RTU window whenever
            // there is more than one rack.
            var rangeResult = this.CheckDeviceRangeInRangeByAllType(finalIndex, accumulateValueX, accumulateValueY, accumulateValueD);

            return new MyResult<string>(rangeResult);
        }

        /// <summary>
        /// Set module properties,
        /// after module creation
        /// to avoid conflicts with different methods.
        /// </summary>
        /// <param name="createModuleBase"> Create "Module object"</param>
        public override MyResult SetCreateModule(ModuleBase createModuleBase)
        {
            // Always succeeds without changing the module.
            return MyResult.OK();
        }

        /// <summary>
        /// If set the module start value.
        /// </summary>
        /// <param name="rackId">The rack location.</param>
        /// <param name="moduleBase">The module object.</param>
        /// <param name="deviceRangeInOut">See DeviceRangeInOut Enum.</param>
        /// <returns></returns>
        public override bool CanSetModuleStartValue(Guid rackId, ModuleBase moduleBase, DeviceRangeInOut deviceRangeInOut)
        {
            // Starts in the main module rack are fixed, since the first rack always restarts at
            // the rule's starts.
            if (AsMasterNodeInfo.IsMainModuleRack(rackId))
            {
                return false;
            }

            // A group master may only change its input start, and it does so before any of the
            // type checks below.
            if (moduleBase.IsGroupMaster)
            {
                if (deviceRangeInOut.Equals(DeviceRangeInOut.Input))
                {
                    return true;
                }

                return false;
            }

            var rackInfo = AsMasterNodeInfo.GetRackInfoByRackId(rackId);
            var moduleList = rackInfo.GetModuleBaseList();

            // Only the first module in the rack with an X input may change the input start, and
            // only the first with a Y output may change the output start; the check uses reference
            // equality on the FirstOrDefault result. With modules A and B both X in that order,
            // only A qualifies.
            if (deviceRangeInOut == DeviceRangeInOut.Input)
            {
                DataType inputCalculatedObjectTypeInThisGroup = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
                if (inputCalculatedObjectTypeInThisGroup != DataType.X)
                {
                    return false;
                }

                return (moduleList.FirstOrDefault(x =>
                    x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType == inputCalculatedObjectTypeInThisGroup))
                    == moduleBase;
            }
            else
            {
                DataType outputCalculatedObjectTypeInThisGroup = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
                if (outputCalculatedObjectTypeInThisGroup != DataType.Y)
                {
                    return false;
                }

                return (moduleList.FirstOrDefault(x =>
                    x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType == outputCalculatedObjectTypeInThisGroup))
                    == moduleBase;
            }
        }

        /// <summary>
        /// Function card starts are never user-settable here; they come from
        /// UpdateFunctionCardDeviceRange.
        /// </summary>
        public override bool CanSetFunctionCardStartValue(DeviceRangeInOut deviceRangeInOut)
        {
            return false;
        }

        /// <summary>
        /// Get the start address and end address of specified group with specified type.
        /// </summary>
        /// <param name="dataType">Specified data type.</param>
        /// <returns>Start address and end address of specified group with specified type.</returns>
        public override string GetDeviceRangeDescription(DataType dataType)
        {
            // D shows the RTU window, not the CPU one. With START_X 0 and END_X 64, X gives "X0 -
            // X63".
            uint startValue = 0;
            uint endValue = 0;
            switch (dataType)
            {
                case DataType.X:
                    startValue = this._deviceRangeRule.START_DEVICERANGE_TYPE_X;
                    endValue = this._deviceRangeRule.END_DEVICERANGE_TYPE_X - 1;
                    break;
                case DataType.Y:
                    startValue = this._deviceRangeRule.START_DEVICERANGE_TYPE_Y;
                    endValue = this._deviceRangeRule.END_DEVICERANGE_TYPE_Y - 1;
                    break;
                case DataType.D:
                    startValue = this._deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D;
                    endValue = this._deviceRangeRule.END_DEVICERANGE_RTU_TYPE_D - 1;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            return $"{dataType.ToString()}{startValue} - {dataType.ToString()}{endValue}";
        }

        /// <summary>
        /// Compile device range.
        /// </summary>
        /// <returns>Error message list.</returns>
        public override List<string> Compile()
        {
            // Each compiled module of the master node's racks is checked at the running address
            // its rack's stored starts imply. The outcome is written back into the module's
            // Compile result, and the messages of the failures are collected.
            List<string> errorMessageList = new List<string>();

            uint totalPointCount = 0;

            foreach (RackInfo rackInfo in this._station.MasterNode.GetRackInfoList())
            {
                // Kept nullable; the casts in the IsSpaceAvailable calls throw if a rack has no
                // start stored for a type that is used.
                uint? accumulateValueX = rackInfo.DeviceRangeStartAddressTypeX;
                uint? accumulateValueY = rackInfo.DeviceRangeStartAddressTypeY;
                uint? accumulateValueD = rackInfo.DeviceRangeStartAddressTypeD;

                foreach (var module in rackInfo.GetModuleBaseList())
                {
                    // Modules already marked as failed are skipped without advancing the totals,
                    // so a module failed by an earlier run is not rechecked here.
                    if (!module.FieldBus.HardwareConfiguration.Compile.Result)
                    {
                        continue;
                    }

                    // The callback clears this module's own entries, so it is checked only against
                    // the other modules of the master node and never against itself.
                    var devicerange = GetNodeAllDeviceRanges(_station.MasterNode, (moduleId, ret) =>
                    {
                        if (moduleId == module.Id)
                        {
                            ret.Clear();
                        }
                    }, false);
                    DeviceRange deviceRange = module.FieldBus.HardwareConfiguration.Register.DeviceRange;

                    uint addressX = 0;
                    uint addressY = 0;
                    uint addressD = 0;

                    // Here only main modules are left out of the DEVICERANGE_D_SIZE reservation;
                    // group masters with X or Y also reserve it, which
                    // CalculateDeviceRangeAllTypeAccumulateValue leaves out.
                    if (!module.IsMainModule)
                    {
                        if (deviceRange.Input.DataType == DataType.X || deviceRange.Output.DataType == DataType.Y)
                        {
                            addressD += this._deviceRangeRule.DEVICERANGE_D_SIZE;
                        }
                    }

                    if (deviceRange.Input.DataType == DataType.X)
                    {
                        addressX += deviceRange.Input.WordCountFillSize;
                        totalPointCount += deviceRange.Input.WordCountFillSize;
                    }
                    else
                    {
                        // Any input that is not X counts toward D by its fill size, NONE included;
                        // the same holds for outputs that are not Y.
                        addressD += deviceRange.Input.WordCountFillSize;
                    }

                    if (deviceRange.Output.DataType == DataType.Y)
                    {
                        addressY += deviceRange.Output.WordCountFillSize;
                        totalPointCount += deviceRange.Output.WordCountFillSize;
                    }
                    else
                    {
                        addressD += deviceRange.Output.WordCountFillSize;
                    }

                    // Later failures replace earlier ones, so only the last failing check of the
                    // module is kept and reported.
                    var result = MyResult.OK();
                    if (addressX > 0)
                    {
                        var available = this.IsSpaceAvailable(DataType.X, (uint)(accumulateValueX), addressX, devicerange);
                        if (!available.Result)
                        {
                            result = available;
                        }
                    }

                    if (addressY > 0)
                    {
                        var available = this.IsSpaceAvailable(DataType.Y, (uint)accumulateValueY, addressY, devicerange);
                        if (!available.Result)
                        {
                            result = available;
                        }
                    }

                    if (addressD > 0)
                    {
                        var available = this.IsSpaceAvailable(DataType.D, (uint)accumulateValueD, addressD, devicerange);
                        if (!available.Result)
                        {
                            result = available;
                        }
                    }

                    // totalPointCount is never reset, so it accumulates X and Y fill sizes over
                    // all racks; once past the limit, this module and every later compiled one
                    // fail. The message shows the limit multiplied by 16.
                    if (totalPointCount > this._deviceRangeRule.TYPE_XADDY_DEVICERANGE_COUNT)
                    {
                        var temp = string.Format(Message.RangeWithDescription, string.Format("X + Y ≦ {0}", this._deviceRangeRule.TYPE_XADDY_DEVICERANGE_COUNT * 16));
                        result = MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + string.Format(temp));
                    }

                    // Written back so that GetNodeAllDeviceRanges,
                    // SetAllModuleDeviceRangeInVirtualRack and later Compile runs skip the module
                    // when it failed.
                    module.FieldBus.HardwareConfiguration.Compile = result;
                    if (!result.Result)
                    {
                        errorMessageList.Add(result.ErrorMessage);
                    }


                    // Totals advance by the module's footprint even when it failed, so the modules
                    // after it are checked at the positions they would have with it in place.
                    accumulateValueX = accumulateValueX + addressX;
                    accumulateValueY = accumulateValueY + addressY;
                    accumulateValueD = accumulateValueD + addressD;
                }
            }

            return errorMessageList;
        }


        /// <summary>
        /// Rack 0 restarts X, Y and D at the rule's starts, and every later rack continues from the
        /// running X and Y totals. An empty rack list returns at once and leaves the function cards
        /// untouched.
        /// </summary>
        private void UpdateDeviceRangeInVirtualRack(bool isAllRemoteContinuous)
        {
            var accumulateValueX = (uint)0;
            var accumulateValueY = (uint)0;
            var accumulateValueD = (uint)0;

            var rackInfoList = this._station.MasterNode.GetRackInfoList().ToList();
            if (!rackInfoList.Any())
            {
                return;
            }

            // Every rack must be a VirtualRack; a different type throws in the middle of the walk,
            // after the earlier racks have already been renumbered.
            for (var i = 0; i < rackInfoList.Count; i++)
            {
                var rackInfo = rackInfoList[i] as VirtualRack;
                if (rackInfo == null)
                {
                    throw new InvalidOperationException();
                }

                if (i == 0)
                {
                    // The D total of rack 0 is not passed back, since rack 1 restarts D at the RTU
                    // start in any case.
                    SetDeviceRangeInFirstVirtualRack(
                        rackInfo,
                        ref accumulateValueX,
                        ref accumulateValueY);

                }
                else
                {
                    this.SetDeviceRangeInRemoteVirtualRack(
                        rackInfo,
                        ref accumulateValueX,
                        ref accumulateValueY,
                        ref accumulateValueD,
                        isAllRemoteContinuous);

                }
            }

            // Function card blocks are refreshed after every renumbering, not only from an
            // explicit UpdateFunctionCard call.
            this.UpdateFunctionCard();
        }

        /// <summary>
        /// The first rack's starts are always reset to the rule's fixed values, whatever was stored
        /// before; CheckDeviceRangeIfSetStartValue refuses rack 0 for the same reason.
        /// </summary>
        private void SetDeviceRangeInFirstVirtualRack(
            RackInfo rackInfo,
            ref uint accumulateX,
            ref uint accumulateY)
        {
            if (!(rackInfo is VirtualRack))
            {
                throw new InvalidOperationException();
            }

            accumulateX = _deviceRangeRule.START_DEVICERANGE_TYPE_X;
            rackInfo.DeviceRangeStartAddressTypeX = accumulateX;

            accumulateY = _deviceRangeRule.START_DEVICERANGE_TYPE_Y;
            rackInfo.DeviceRangeStartAddressTypeY = accumulateY;

            // D is local here, so the first rack's D total stays in this method.
            var accumulateD = _deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D;
            rackInfo.DeviceRangeStartAddressTypeD = accumulateD;

            this.SetAllModuleDeviceRangeInVirtualRack(rackInfo, ref accumulateX, ref accumulateY, ref accumulateD);
        }

        /// <summary>
        /// The module start values are assigned in list order, each taking the current running
        /// address of its type and advancing it by the module's fill size. The ref totals leave
        /// holding the next free address of each type.
        /// </summary>
        private void SetAllModuleDeviceRangeInVirtualRack(
            RackInfo rackInfo,
            ref uint accumulateX,
            ref uint accumulateY,
            ref uint accumulateD)
        {
            if (!(rackInfo is VirtualRack))
            {
                throw new InvalidOperationException();
            }

            foreach (ModuleBase module in rackInfo.GetModuleBaseList())
            {
                // Modules with a failed Compile keep their old start values and take no space, so
                // the modules after them close up.
                if (!module.FieldBus.HardwareConfiguration.Compile.Result)
                {
                    continue;
                }

                DeviceRange deviceRange = module.FieldBus.HardwareConfiguration.Register.DeviceRange;
                // A non-main, non-group-master module with an X input or Y output reserves
                // DEVICERANGE_D_SIZE in D before its own D ranges. Example: D at 100 with a size
                // of 2 and a module with X input fill 4 and D output fill 6: D moves to 102, the
                // output starts at 102, and D ends at 108.
                if (!module.IsMainModule && !module.IsGroupMaster)
                {
                    if (deviceRange.Input.DataType == DataType.X || deviceRange.Output.DataType == DataType.Y)
                    {
                        accumulateD += this._deviceRangeRule.DEVICERANGE_D_SIZE;
                    }
                }

                var usedWordCount = (uint)0;
                // An input may only be X, D or NONE, and an output only Y, D or NONE; anything
                // else throws partway through, leaving earlier modules already renumbered.
                switch (deviceRange.Input.DataType)
                {
                    case DataType.X:
                        deviceRange.Input.StartValue = accumulateX;
                        usedWordCount = deviceRange.Input.WordCountFillSize;
                        accumulateX += usedWordCount;
                        break;
                    case DataType.D:
                        deviceRange.Input.StartValue = accumulateD;
                        accumulateD += deviceRange.Input.WordCountFillSize;
                        break;
                    case DataType.NONE:
                        break;
                    default:
                        throw new InvalidOperationException();
                }

                switch (deviceRange.Output.DataType)
                {
                    case DataType.NONE:
                        break;
                    case DataType.Y:
                        deviceRange.Output.StartValue = accumulateY;
                        usedWordCount = deviceRange.Output.WordCountFillSize;
                        accumulateY += usedWordCount;
                        break;
                    case DataType.D:
                        deviceRange.Output.StartValue = accumulateD;
                        accumulateD += deviceRange.Output.WordCountFillSize;
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// When a device range rackInfo virtual module is moved.
        /// Assign this rackInfo and renumber the device range of all other types.
        /// X,Y will be less than the limit that D device range in the last rackInfo.
        /// </summary>
        /// <param name="isAllRemoteContinuous">
        /// if all remote device ranges are continuous.
        /// </param>
        private void SetDeviceRangeInRemoteVirtualRack(
            RackInfo rackInfo,
            ref uint accumulateX,
            ref uint accumulateY,
            ref uint accumulateD,
            bool isAllRemoteContinuous)
        {
            // A later rack starts from the running totals of the racks before it; when not
            // continuous, a larger stored start is honoured, leaving a gap.
            var vRack = rackInfo as VirtualRack;

            if (vRack == null)
            {
                throw new InvalidOperationException();
            }

            var rackInfoList = AsMasterNodeInfo.GetRackInfoList().ToList();
            // The position in the master list decides whether this is the first remote rack.
            var rackInfoIndex = rackInfoList.IndexOf(vRack);

            // The first remote rack starts from the RTU D device range.
            if (rackInfoIndex == 1)
            {
                // Later remote racks continue D from the previous remote rack's total, while rack
                // 1 drops the CPU D total of rack 0.
                accumulateD = this._deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D;
            }

            var modules = rackInfo.GetModuleBaseList();
            // Stored starts can only push a rack forward, never below the running total. Example:
            // running X 12, stored X 20 and an X module in the rack give a start of 20, leaving 12
            // to 19 unused.
            if (!isAllRemoteContinuous)
            {
                // Use the X device range module start value as the initial value.(if it is remote rack and exists X module)
                if (modules.Any(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType.Equals(DataType.X) && x.IsGroupMaster == false))
                {
                    if (rackInfo.DeviceRangeStartAddressTypeX > accumulateX)
                    {
                        accumulateX = (uint)rackInfo.DeviceRangeStartAddressTypeX;
                    }
                }

                // Use the Y device range module start value as the initial value。(if it is remote rack and exists Y module)
                if (modules.Any(x => x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType.Equals(DataType.Y) && x.IsGroupMaster == false))
                {
                    if (rackInfo.DeviceRangeStartAddressTypeY > accumulateY)
                    {
                        accumulateY = (uint)rackInfo.DeviceRangeStartAddressTypeY;
                    }
                }

                // Use the D device range module start value as the initial value。(if it is remote rack and exists D module)
                if (rackInfo.DeviceRangeStartAddressTypeD > accumulateD)
                {
                    accumulateD = (uint)rackInfo.DeviceRangeStartAddressTypeD;
                }
            }

            // The starts written back replace the stored ones, so a stored X start in a rack with
            // no X module is overwritten by the running total.
            rackInfo.DeviceRangeStartAddressTypeX = accumulateX;
            rackInfo.DeviceRangeStartAddressTypeY = accumulateY;
            rackInfo.DeviceRangeStartAddressTypeD = accumulateD;

            this.SetAllModuleDeviceRangeInVirtualRack(rackInfo, ref accumulateX, ref accumulateY, ref accumulateD);
        }

        /// <summary>
        /// The new value first has to fall inside the type's absolute window, then at or above the
        /// end of the previous rack for that type. After that the whole chain of later racks is
        /// replayed to check the final totals.
        /// </summary>
        private MyResult CheckDeviceRangeIfSetStartValue(Guid targetRackId, DataType type, uint value)
        {
            var targetRack = AsMasterNodeInfo.GetRackInfoByRackId(targetRackId);
            if (targetRack == null)
            {
                throw new InvalidOperationException();
            }

            int rackIndex = GetRackIndexByRackId(targetRackId);

            // Rack 0 cannot be changed; this throws rather than returning a failure.
            if (rackIndex == 0)
            {
                throw new InvalidOperationException("Main group cannot reset value.");
            }
            switch (type)
            {
                case DataType.X:
                    // Values at or above END fail at once. A value just below END passes here but
                    // may still overflow once the rack's own modules are added further down.
                    if (value >= _deviceRangeRule.END_DEVICERANGE_TYPE_X)
                    {
                        var area = string.Format(Message.TypeAndRange, DataType.X, _deviceRangeRule.START_DEVICERANGE_TYPE_X, this._deviceRangeRule.END_DEVICERANGE_TYPE_X - 1);
                        return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + area);
                    }

                    break;
                case DataType.Y:
                    if (value >= _deviceRangeRule.END_DEVICERANGE_TYPE_Y)
                    {
                        var area = string.Format(Message.TypeAndRange, DataType.Y, _deviceRangeRule.START_DEVICERANGE_TYPE_Y, this._deviceRangeRule.END_DEVICERANGE_TYPE_Y - 1);
                        return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + area);
                    }

                    break;
                case DataType.D:
                    // D has a lower bound too: it may not start inside the CPU D window.
                    if (value < _deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D)
                    {
                        return MyResult.Failure(string.Format(Message.AddressStartsFrom, this._deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D));
                    }
                    if (value >= _deviceRangeRule.END_DEVICERANGE_RTU_TYPE_D)
                    {
                        var area = string.Format(Message.TypeAndRange, DataType.D, _deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D, this._deviceRangeRule.END_DEVICERANGE_RTU_TYPE_D - 1);
                        return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + area);
                    }

                    break;
                default:
                    throw new InvalidOperationException();
            }

            var rackInfoList = AsMasterNodeInfo.GetRackInfoList().ToList();

            // Calculate the point of all other rackInfos.
            int endOfRackIndex = rackIndex - 1;

            // New point for target group
            var newAccumulateValueX = GetEndValueOfRackIndex(endOfRackIndex, DataType.X);
            var newAccumulateValueY = GetEndValueOfRackIndex(endOfRackIndex, DataType.Y);
            var newAccumulateValueD = GetEndValueOfRackIndex(endOfRackIndex, DataType.D);

            // In this group, a group can modify another group's already calculated points excluding itself,
            // so increasing the room between it and the next group.
            if (type == DataType.X)
            {
                // Example: previous X end 16 with value 12 fails, quoting 16, while 20 becomes the
                // target rack's X start.
                if (value < newAccumulateValueX)
                {
                    return MyResult.Failure(string.Format(Message.DeviceRangeSettingConflict, newAccumulateValueX));
                }

                newAccumulateValueX = value;
            }
            else
            {
                // The types not being changed keep the target rack's stored starts as their
                // proposed start.
                newAccumulateValueX = (uint)targetRack.DeviceRangeStartAddressTypeX;
            }

            if (type == DataType.Y)
            {
                if (value < newAccumulateValueY)
                {
                    return MyResult.Failure(string.Format(Message.DeviceRangeSettingConflict, newAccumulateValueY));
                }

                newAccumulateValueY = value;
            }
            else
            {
                newAccumulateValueY = (uint)targetRack.DeviceRangeStartAddressTypeY;
            }

            if (type == DataType.D)
            {
                if (value < newAccumulateValueD)
                {
                    return MyResult.Failure(string.Format(Message.DeviceRangeSettingConflict, newAccumulateValueD));
                }

                newAccumulateValueD = value;
            }
            else
            {
                newAccumulateValueD = (uint)targetRack.DeviceRangeStartAddressTypeD;
            }

            // Adds the target rack's own modules to the new starts to find where the next rack
            // would begin.
            this.CalculateDeviceRangeAllTypeAccumulateValue(targetRack.GetModuleBaseList(), ref newAccumulateValueX, ref newAccumulateValueY, ref newAccumulateValueD);

            // Calculate the point of all other rackInfos.
            for (int index = rackIndex + 1; index < rackInfoList.Count; index++)
            {
                RackInfo rackInfo = rackInfoList[index];
                if (rackInfo == null)
                {
                    throw new InvalidOperationException();
                }

                if (rackInfo.DeviceRangeStartAddressTypeX > newAccumulateValueX)
                {
                    newAccumulateValueX = (uint)rackInfo.DeviceRangeStartAddressTypeX;
                }

                if (rackInfo.DeviceRangeStartAddressTypeY > newAccumulateValueY)
                {
                    newAccumulateValueY = (uint)rackInfo.DeviceRangeStartAddressTypeY;
                }

                if (rackInfo.DeviceRangeStartAddressTypeD > newAccumulateValueD)
                {
                    newAccumulateValueD = (uint)rackInfo.DeviceRangeStartAddressTypeD;
                }

                this.CalculateDeviceRangeAllTypeAccumulateValue(rackInfo.GetModuleBaseList(), ref newAccumulateValueX, ref newAccumulateValueY, ref newAccumulateValueD);
            }

            int rackIndexOfLast = rackInfoList.Count - 1;
            return this.CheckDeviceRangeInRangeByAllType(rackIndexOfLast, newAccumulateValueX, newAccumulateValueY, newAccumulateValueD);
        }

        /// <summary>
        /// Maps a zero-based row from 0 to 3 and column 0 or 1 to its position; row 2, column 1
        /// gives Row3_Column2. Any other pair throws ArgumentException.
        /// </summary>
        private FunctionCardPosition GetFunctionCardPosition(int row, int column)
        {
            if (row == 0 && column == 0)
            {
                return FunctionCardPosition.Row1_Column1;
            }

            if (row == 0 && column == 1)
            {
                return FunctionCardPosition.Row1_Column2;
            }

            if (row == 1 && column == 0)
            {
                return FunctionCardPosition.Row2_Column1;
            }

            if (row == 1 && column == 1)
            {
                return FunctionCardPosition.Row2_Column2;
            }

            if (row == 2 && column == 0)
            {
                return FunctionCardPosition.Row3_Column1;
            }

            if (row == 2 && column == 1)
            {
                return FunctionCardPosition.Row3_Column2;
            }

            if (row == 3 && column == 0)
            {
                return FunctionCardPosition.Row4_Column1;
            }

            if (row == 3 && column == 1)
            {
                return FunctionCardPosition.Row4_Column2;
            }

            throw new ArgumentException();
        }

        /// <summary>
        /// calculate Accumulate Value Of Diveice Range by All Types.
        /// </summary>
        /// <param name="moduleBaseList">ModuleBaseList.</param>
        /// <param name="accumulateValueX">Input Value.</param>
        /// <param name="accumulateValueY">Output Value.</param>
        /// <param name="accumulateValueD">Hold Value.</param>
        /// <remarks>
        /// If module is not in the first rack, then it should remove the first 4 devicerange value (X Y), because those two could not be used.
        /// After synchronous all groups, it will calculate X Y in anyway.
        /// </remarks>
        private void CalculateDeviceRangeAllTypeAccumulateValue(List<ModuleBase> moduleBaseList, ref uint accumulateValueX, ref uint accumulateValueY, ref uint accumulateValueD)
        {
            // Uses the same footprint rules as SetAllModuleDeviceRangeInVirtualRack but writes no
            // start values. It also counts modules whose Compile failed, which the assigning walk
            // skips.
            foreach (ModuleBase module in moduleBaseList)
            {
                DeviceRange deviceRange = module.FieldBus.HardwareConfiguration.Register.DeviceRange;
                if (!module.IsMainModule && !module.IsGroupMaster)
                {
                    if (deviceRange.Input.DataType == DataType.X || deviceRange.Output.DataType == DataType.Y)
                    {
                        accumulateValueD += _deviceRangeRule.DEVICERANGE_D_SIZE;
                    }
                }

                // Inputs other than X, D or NONE and outputs other than Y, D or NONE throw, as in
                // the assigning walk.
                switch (deviceRange.Input.DataType)
                {
                    case DataType.X:
                        accumulateValueX += deviceRange.Input.WordCountFillSize;
                        break;
                    case DataType.D:
                        accumulateValueD += deviceRange.Input.WordCountFillSize;
                        break;
                    case DataType.NONE:
                        break;
                    default:
                        throw new InvalidOperationException();
                }

                switch (deviceRange.Output.DataType)
                {
                    case DataType.NONE:
                        break;
                    case DataType.Y:
                        accumulateValueY += deviceRange.Output.WordCountFillSize;
                        break;
                    case DataType.D:
                        accumulateValueD += deviceRange.Output.WordCountFillSize;
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Check if the device range of X Y D are all in ranges.
        /// </summary>
        /// <param name="rackIndex">RackIndex.</param>
        /// <param name="accumulateValueX">TotalCount of X.</param>
        /// <param name="accumulateValueY">TotalCount of Y.</param>
        /// <param name="accumulateValueD">TotalCount of D.</param>
        /// <returns>If all DeviceRange are in the ranges,
        /// return OK.
        /// Other wise,
        /// return the failure of the first type out of range.</returns>
        private MyResult CheckDeviceRangeInRangeByAllType(int rackIndex, uint accumulateValueX, uint accumulateValueY, uint accumulateValueD)
        {
            // The checks run in the order X, Y, D and stop at the first failure, so an X overflow
            // hides any D overflow.
            MyResult result = this.CheckDeviceRangeInRangeByTypeX(accumulateValueX);
            if (!result.Result)
            {
                return result;
            }

            result = this.CheckDeviceRangeInRangeByTypeY(accumulateValueY);
            if (!result.Result)
            {
                return result;
            }

            result = this.CheckDeviceRangeInRangeByTypeD(rackIndex, accumulateValueD);
            if (!result.Result)
            {
                return result;
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Check If TypeX Reaches Its Maximum DeviceRange.
        /// </summary>
        /// <param name="accumulateValueX">Input Value.</param>
        /// <returns>
        /// Return true if not over max range.
        /// Return false if over max range.
        /// </returns>
        private MyResult CheckDeviceRangeInRangeByTypeX(uint accumulateValueX)
        {
            // The total is the next free address, so a total equal to END fails. With END 64, a
            // total of 63 passes and 64 fails.
            if (accumulateValueX >= _deviceRangeRule.END_DEVICERANGE_TYPE_X)
            {
                var area = string.Format(Message.TypeAndRange, DataType.X, _deviceRangeRule.START_DEVICERANGE_TYPE_X, this._deviceRangeRule.END_DEVICERANGE_TYPE_X - 1);
                return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + area);
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Check If TypeY Reaches Its Maximum DeviceRange.
        /// </summary>
        /// <param name="accumulateValueY">Output value.</param>
        /// <returns>
        /// Return true if not over max range.
        /// Return false if over max range.
        /// </returns>
        private MyResult CheckDeviceRangeInRangeByTypeY(uint accumulateValueY)
        {
            if (accumulateValueY >= _deviceRangeRule.END_DEVICERANGE_TYPE_Y)
            {
                var area = string.Format(Message.TypeAndRange, DataType.Y, _deviceRangeRule.START_DEVICERANGE_TYPE_Y, this._deviceRangeRule.END_DEVICERANGE_TYPE_Y - 1);
                return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + area);
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Check If TypeD Reaches Its Maximum DeviceRange.
        /// </summary>
        /// <param name="rackIndex">RackIndex.</param>
        /// <param name="accumulateValueD">HoldValue.</param>
        /// <returns>
        /// Return true if not over max range.
        /// Return false if over max range.
        /// </returns>
        private MyResult CheckDeviceRangeInRangeByTypeD(int rackIndex, uint accumulateValueD)
        {
            // Only the upper bound is tested; rack 0 uses the CPU D window and any other index the
            // RTU window, and the message quotes the matching window.
            var startValue = (uint)0;
            var endValue = (uint)0;
            if (rackIndex == 0)
            {
                startValue = this._deviceRangeRule.START_DEVICERANGE_CPU_TYPE_D;
                endValue = this._deviceRangeRule.END_DEVICERANGE_CPU_TYPE_D - 1;
            }
            else
            {
                startValue = this._deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D;
                endValue = this._deviceRangeRule.END_DEVICERANGE_RTU_TYPE_D - 1;
            }

            // endValue is already END - 1, so this fails at the same total as the >= END tests for
            // X and Y.
            if (accumulateValueD > endValue)
            {
                var area = string.Format(Message.TypeAndRange, DataType.D, startValue, endValue);
                return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + area);
            }

            return MyResult.OK();
        }

        private MyResult CheckDeviceRangeTotalXYSizeIfCreateModule(ModuleBase createModuleBase)
        {
            // The limit covers the whole station: the master node plus every AS RTU slave
            // connected to it on each EtherNet/IP network.
            uint totalWordSizeXY = this.GetTotalWordSizeXY(AsMasterNodeInfo);
            foreach (SolsaVel.Network.EtherNetIP.Network network in _station.Networks.OfType<SolsaVel.Network.EtherNetIP.Network>())
            {
                foreach (NodeInfo_EIP_AsRtu rtu in network.GetConnectedToMasterNodeAsRtuSlaves())
                {
                    // Each slave shell is cast to NodeInfo_AS and then read by GetTotalWordSizeXY,
                    // which dereferences it.
                    totalWordSizeXY += this.GetTotalWordSizeXY(rtu.NodeInfoShell as NodeInfo_AS);
                }
            }

            DeviceRange deviceRange = createModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
            // Only the new module's X input and Y output count; its D ranges are not part of this
            // limit.
            if (deviceRange.Input.DataType == DataType.X)
            {
                totalWordSizeXY += deviceRange.Input.WordCountFillSize;
            }

            if (deviceRange.Output.DataType == DataType.Y)
            {
                totalWordSizeXY += deviceRange.Output.WordCountFillSize;
            }

            // Strictly greater fails, so a total equal to the limit is still allowed.
            if (totalWordSizeXY > this._deviceRangeRule.TYPE_XADDY_DEVICERANGE_COUNT)
            {
                var temp = string.Format(Message.RangeWithDescription, string.Format("X + Y ≦ {0}", this._deviceRangeRule.TYPE_XADDY_DEVICERANGE_COUNT * 16));
                return MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + string.Format(temp));
            }

            return MyResult.OK();
        }

        private uint GetTotalWordSizeXY(NodeInfo_AS nodeInfo_AS)
        {
            // Adds X input and Y output fill sizes over every rack and module of the node, whether
            // or not their Compile passed.
            var totalWordSizeXY = (uint)0;
            foreach (RackInfo rack in nodeInfo_AS.GetRackInfoList().ToList())
            {
                foreach (var module in rack.GetModuleBaseList())
                {
                    DeviceRange deviceRange = module.FieldBus.HardwareConfiguration.Register.DeviceRange;
                    if (deviceRange.Input.DataType.Equals(DataType.X))
                    {
                        totalWordSizeXY += deviceRange.Input.WordCountFillSize;
                    }

                    if (deviceRange.Output.DataType.Equals(DataType.Y))
                    {
                        totalWordSizeXY += deviceRange.Output.WordCountFillSize;
                    }
                }
            }

            return totalWordSizeXY;
        }

        /// <summary>
        /// Get all module which has nio 16 point.
        /// </summary>
        /// <returns>Specified module list.</returns>
        private List<ModuleBase> GetNioModuleList()
        {
            // Group masters are left out; the order of this list sets each NIO module's block
            // index in UpdateFunctionCard.
            List<ModuleBase> nioModuleList = new List<ModuleBase>();
            foreach (RackInfo rack in AsMasterNodeInfo.GetRackInfoList().ToList())
            {
                foreach (var module in rack.GetModuleBaseList())
                {
                    if (module.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.NioModule16Points && !module.IsGroupMaster)
                    {
                        nioModuleList.Add(module);
                    }
                }
            }

            return nioModuleList;
        }

        private int GetRackIndexByRackId(Guid rackId)
        {
            var rackInfo = AsMasterNodeInfo.GetRackInfoByRackId(rackId);
            // IndexOf returns -1 when the looked-up rack is not in the list.
            return AsMasterNodeInfo.GetRackInfoList().ToList().IndexOf(rackInfo);
        }

        /// <summary>
        /// Update device range of function card.
        /// </summary>
        /// <param name="hardwareConfiguration">The hardware configuration which has function card.</param>
        /// <param name="nioModuleIndex">The group index.</param>
        private MyResult UpdateFunctionCardDeviceRange(HardwareConfiguration hardwareConfiguration, uint nioModuleIndex)
        {
            // Indexes 0 to 3 are accepted, and anything above fails without changes.
            if (nioModuleIndex > 3)
            {
                return new MyResult
                {
                    Result = false,
                    ErrorMessage = "NIO module limit count is 4.",
                };
            }

            FunctionCardDeviceRange fcDeviceRange = new FunctionCardDeviceRange();
            // Each NIO module owns a block of 400 starting at 400 times its index, with outputs
            // following INPUT_LENGTH after the inputs. For index 1, input starts at 26000 + 400 =
            // 26400 and output at 26400 + INPUT_LENGTH.
            var nioInputStartValue = 400 * nioModuleIndex;
            var nioOutputStartValue = nioInputStartValue + FunctionCardDeviceRange.INPUT_LENGTH;

            switch (hardwareConfiguration)
            {
                case As00Scm _:
                    IEnumerable<FunctionCardSlot> functionCardSlotList = (hardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.FunctionCardSlotList;

                    var basicStartValue = nioInputStartValue;
                    // Slots are handled in PhysicalPortId order, and each slot owns one input plus
                    // output block in sequence.
                    foreach (FunctionCardSlot functionCardSlot in functionCardSlotList.OrderBy(x => x.PhysicalPortId))
                    {
                        // An empty slot still uses up its block, so the cards after it keep their
                        // position.
                        if (functionCardSlot.Type == FunctionCardSlotType.Empty)
                        {
                            basicStartValue += FunctionCardDeviceRange.INPUT_LENGTH + FunctionCardDeviceRange.OUTPUT_LENGTH;
                            continue;
                        }

                        // A two-slot card skips one extra block, so its addresses fall in the
                        // second slot's block.
                        if (FunctionCardMap.IsTwoSlotFunctionCard(functionCardSlot.Type))
                        {
                            basicStartValue += FunctionCardDeviceRange.INPUT_LENGTH + FunctionCardDeviceRange.OUTPUT_LENGTH;
                        }

                        fcDeviceRange = functionCardSlot.HardwareConfigurationWithoutFwValue.FunctionCardDeviceRange;
                        fcDeviceRange.InputStartValue = 26000 + basicStartValue;
                        basicStartValue += FunctionCardDeviceRange.INPUT_LENGTH;
                        fcDeviceRange.OutputStartValue = 26000 + basicStartValue;
                        basicStartValue += FunctionCardDeviceRange.OUTPUT_LENGTH;

                        // The slot's physical port is looked up by PhysicalPortId, and its data
                        // exchanges are matched by Id in the Modbus data exchange list.
                        var hardwareConfigurationCore = hardwareConfiguration.GetPhysicalPorts().FirstOrDefault(x => x.Id == functionCardSlot.PhysicalPortId);
                        foreach (IDataExchange dataExchange in hardwareConfigurationCore.DataExchangeList)
                        {
                            var ddfDataExchange = hardwareConfiguration.DataExchangeBehavior.ModbusDataExchangeList.FirstOrDefault(x => x.Id == dataExchange.Id);
                            foreach (IDdfDataExchangeInfo ddfDataExchangeInfo in ddfDataExchange.DdfDataExchangeInfoList)
                            {
                                foreach (IDdfDataExchangeInfoRow row in ddfDataExchangeInfo.Rows)
                                {
                                    // Read rows outside the card's new input window are moved to
                                    // its start, and write rows outside the output window to the
                                    // output start. Rows already inside keep their offset.
                                    // Example: input window 26400 to 26400 + INPUT_LENGTH - 1; a
                                    // row at 26000 moves to 26400.
                                    if (row.RowType == DataExchangeInfoRowTypeOptions.Read)
                                    {
                                        if (row.LocalStartAddressInteger < fcDeviceRange.InputStartValue ||
                                            row.LocalStartAddressInteger >= fcDeviceRange.InputStartValue + FunctionCardDeviceRange.INPUT_LENGTH)
                                        {
                                            row.LocalStartAddressInteger = fcDeviceRange.InputStartValue;
                                        }
                                    }

                                    if (row.RowType == DataExchangeInfoRowTypeOptions.Write)
                                    {
                                        if (row.LocalStartAddressInteger < fcDeviceRange.OutputStartValue ||
                                            row.LocalStartAddressInteger >= fcDeviceRange.OutputStartValue + FunctionCardDeviceRange.OUTPUT_LENGTH)
                                        {
                                            row.LocalStartAddressInteger = fcDeviceRange.OutputStartValue;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    break;
                case As01DeviceNet _:
                    // These card types get a single input and output block at the module's base;
                    // As04Sil also updates its process data addresses afterwards.
                    fcDeviceRange = (hardwareConfiguration as As01DeviceNet).DataExchange;
                    fcDeviceRange.InputStartValue = 26000 + nioInputStartValue;
                    fcDeviceRange.OutputStartValue = 26000 + nioOutputStartValue;
                    break;
                case As04Sil _:
                    fcDeviceRange = (hardwareConfiguration as As04Sil).ProcessDataDeviceRange;
                    fcDeviceRange.InputStartValue = 26000 + nioInputStartValue;
                    fcDeviceRange.OutputStartValue = 26000 + nioOutputStartValue;
                    (hardwareConfiguration as As04Sil).UpdateProcessDataAddress();
                    break;
                // Accepted without any change; every other configuration type throws.
                case As00ScmFEN02 _:
                    break;
                default:
                    throw new InvalidOperationException();
            }

            return new MyResult
            {
                Result = true,
            };
        }

        /// <summary>
        /// Returns inclusive bounds; D always uses the RTU window, so placement checks for D never
        /// look at the CPU window.
        /// </summary>
        private (uint start, uint end) GetBoundByDataType(DataType dataType)
        {
            var start = (uint)0;
            var end = (uint)0;
            switch (dataType)
            {
                case DataType.X:
                    start = this._deviceRangeRule.START_DEVICERANGE_TYPE_X;
                    end = this._deviceRangeRule.END_DEVICERANGE_TYPE_X - 1;
                    break;
                case DataType.Y:
                    start = this._deviceRangeRule.START_DEVICERANGE_TYPE_Y;
                    end = this._deviceRangeRule.END_DEVICERANGE_TYPE_Y - 1;
                    break;
                case DataType.D:
                    start = this._deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D;
                    end = this._deviceRangeRule.END_DEVICERANGE_RTU_TYPE_D - 1;
                    break;
                default:
                    throw new InvalidOperationException(dataType.ToString());
            }

            return (start, end);
        }

        private MyResult<uint> GetFirstAvailableValue(DataType dataType, IEnumerable<IDeviceRangeInformation> deviceRangeList, uint fillsize)
        {
            // First-fit search over the ranges of this type sorted by start. Example: bounds 0 to
            // 63, ranges at 0 fill 4 and at 10 fill 4, fillsize 6: the cursor moves to 4, the gap
            // 10 - 4 = 6 fits, and 4 is returned.
            IOrderedEnumerable<IDeviceRangeInformation> deviceRanges = deviceRangeList.Where(x => x != null && x.DataType.Equals(dataType))
             .OrderBy(x => x.StartValue);

            (uint start, uint end) = this.GetBoundByDataType(dataType);

            var current = start;
            foreach (var deviceRange in deviceRanges)
            {
                var drs = deviceRange.StartValue;
                if (current < drs && drs - current >= fillsize)
                {
                    break;
                }

                // The cursor jumps to the end of each range in start order, even when that end
                // lies before the cursor's previous position.
                current = deviceRange.StartValue + deviceRange.WordCountFillSize;
            }

            // The gap search stops at the first hole that is large enough. If none is found,
            // current ends past the last range. end is inclusive; a cursor past end leaves no space.
            if (current > end || end - current + 1 < fillsize)
            {
                var ret = string.Format(Message.TypeAndRange, dataType, start, end);
                return MyResult<uint>.Failure(Message.DeviceRangeOverflow + Environment.NewLine + ret);
            }

            return MyResult<uint>.OK(current);
        }

        private MyResult IsSpaceAvailable(
            DataType targetDataType,
            uint startAddress,
            uint length,
            IList<IDeviceRangeInformation> existingDeviceRanges)
        {
            // A zero length always fits.
            if (length < 1)
            {
                return MyResult.OK();
            }

            // Ranges are closed intervals: start 6 and length 2 cover 6 to 7. Only the upper bound
            // is tested; no lower bound is applied.
            var endAddress = startAddress + length - 1;
            var (_, deviceRangeEnd) = GetBoundByDataType(targetDataType);
            var overflowFlag = endAddress > deviceRangeEnd;

            var overlapping = false;
            if (!overflowFlag)
            {
                foreach (IDeviceRangeInformation item in existingDeviceRanges)
                {
                    // Only ranges of the same type and nonzero fill can collide. Example: 6 to 7
                    // against a range at 7 fill 3 (7 to 9) overlaps.
                    if (item.DataType != targetDataType || item.WordCountFillSize < 1)
                    {
                        continue;
                    }

                    var eachStartAddress = item.StartValue;
                    var eachEndAddress = item.StartValue + item.WordCountFillSize - 1;
                    overlapping = startAddress <= eachEndAddress && endAddress >= eachStartAddress;
                    if (overlapping)
                    {
                        break;
                    }
                }
            }

            if (!overflowFlag && !overlapping)
            {
                return MyResult.OK();
            }

            // On any failure the first free gap is searched so the message can suggest a start.
            // With no gap large enough, the search's own overflow message is returned.
            var result = this.GetFirstAvailableValue(targetDataType, existingDeviceRanges, length);
            MyResult ret;
            if (!result.Result)
            {
                ret = MyResult.Failure(result.ErrorMessage);
            }
            else if (overflowFlag)
            {
                (var start, var end) = GetBoundByDataType(targetDataType);
                var hint = string.Format(Message.TypeAndRange, targetDataType, start, end);
                ret = MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + hint);
            }
            else
            {
                // The conflict message names the suggested start as type plus address, for example
                // X4.
                ret = MyResult.Failure(string.Format(Message.DeviceRangeSettingConflict, targetDataType.ToString() + result.ReturnValue));
            }

            // The suggested start is also handed back through ErrorInfo1 for callers that offer it
            // to the user.
            ret.ErrorInfo1 = result.ReturnValue;
            return ret;
        }

        private IList<IDeviceRangeInformation> GetNodeAllDeviceRanges(SolsaVel.Network.Structure.NodeInfoBase nodeInfoBase, Action<Guid, List<IDeviceRangeInformation>> postProcessing, bool includeNormalExchangeInfo)
        {
            // Lists the device ranges of every compiled module in the node's racks, rack by rack;
            // racks without a stored D start are skipped entirely.
            List<IDeviceRangeInformation> ret = new List<IDeviceRangeInformation>();

            foreach (RackInfo rackInfo in nodeInfoBase.GetRackInfoList())
            {
                if (rackInfo.DeviceRangeStartAddressTypeD == null)
                {
                    continue;
                }

                // The running D total only positions the implicit entries; the detailed entries
                // use the module's own stored values.
                var accumulateValueD = (uint)rackInfo.DeviceRangeStartAddressTypeD;
                foreach (var module in rackInfo.GetModuleBaseList())
                {
                    if (!module.FieldBus.HardwareConfiguration.Compile.Result)
                    {
                        continue;
                    }

                    var list = new List<IDeviceRangeInformation>();
                    var dr = module.FieldBus.HardwareConfiguration.Register.DeviceRange;

                    nodeInfoBase.GetModuleLocation(module, out var groupindex, out var modulelocation);
                    // A non-main module with an X input or Y output in a rack that has that start
                    // gets an implicit D entry of DEVICERANGE_D_SIZE at the running D. Group
                    // masters are included here. Example: D start 100, size 2: an X module gets
                    // D100 to D101, and a following D input of fill 8 moves D to 110.
                    if (!module.IsMainModule
                        && ((rackInfo.DeviceRangeStartAddressTypeX != null && dr.Input.DataType == DataType.X)
                            || (rackInfo.DeviceRangeStartAddressTypeY != null && dr.Output.DataType == DataType.Y)))
                    {
                        var im = DeviceRangeFactory.CreateImplicitDeviceRangeInformation(
                            nodeInfoBase.Id,
                            module,
                            groupindex,
                            modulelocation,
                            DataType.D,
                            accumulateValueD,
                            this._deviceRangeRule.DEVICERANGE_D_SIZE,
                            this._deviceRangeRule.DEVICERANGE_D_SIZE,
                            this._deviceRangeRule.DEVICERANGE_D_SIZE,
                            dr.Input.UseIecRepresentation);
                        list.Add(im);
                        accumulateValueD += this._deviceRangeRule.DEVICERANGE_D_SIZE;
                    }

                    // Entries with zero size are left out. The D total still advances for D-type
                    // ranges, so the next implicit entry comes after them.
                    if (dr.Input.Size > 0)
                    {
                        if (rackInfo.DeviceRangeStartAddressTypeD != null && dr.Input.DataType == DataType.D)
                        {
                            accumulateValueD += dr.Input.WordCountFillSize;
                        }

                        var input = DeviceRangeFactory.CreateDetailedDeviceRangeInformation(
                            nodeInfoBase.Id,
                            module,
                            groupindex,
                            modulelocation,
                            dr.Input);

                        // Passing true throws NotSupportedException at the first module with a
                        // nonzero input.
                        if (includeNormalExchangeInfo)
                        {
                            throw new NotSupportedException("Not support using the NormalExchangeInputList.");
                        }

                        list.Add(input);
                    }

                    if (dr.Output.Size > 0)
                    {
                        DetailedDeviceRangeInformation output = null;
                        if (rackInfo.DeviceRangeStartAddressTypeD != null && dr.Output.DataType == DataType.D)
                        {
                            accumulateValueD += dr.Output.WordCountFillSize;
                        }

                        output = DeviceRangeFactory.CreateDetailedDeviceRangeInformation(
                            nodeInfoBase.Id,
                            module,
                            groupindex,
                            modulelocation,
                            dr.Output);

                        // The same applies to outputs: true throws at the first module with a
                        // nonzero output.
                        if (includeNormalExchangeInfo && output != null)
                        {
                            throw new NotSupportedException("Not support using the NormalExchangeOutputList.");
                        }

                        list.Add(output);
                    }

                    // The callback sees the module id and that module's list before it is merged,
                    // so it can drop or edit that module's entries, as CheckIfCreateModule and
                    // Compile do with Clear.
                    if (postProcessing != null)
                    {
                        postProcessing(module.Id, list);
                    }

                    ret.AddRange(list);
                }
            }

            return ret;
        }
    }
}

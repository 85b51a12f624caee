/*
 * Computes and checks the register addresses (device ranges) of an AS300 node that serves as a
 * remote unit on the station's EtherNet/IP network, for three address types: X, Y and D. Each rack
 * stores a nullable start address per type, and modules are laid out back to back from those
 * starts. Every module with an X input or a Y output also takes a fixed block of D.
 * GetStationAllDeviceRanges collects the occupied ranges of the master node and of each connected
 * remote node, and the private IsSpaceAvailable and GetFirstAvailableValue test a candidate start
 * against them or search for the lowest free one. Update and Rearrange choose starts for the
 * node's first rack, and SetDeviceRangeInRemoteVirtualRack then writes each module's start values.
 * Compile re-checks every module and stores the outcome on it, with all limits taken from the
 * IDeviceRangeRule found on the master node's main module.
 */
using PelreLin.DranoVel.Station;
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.DeviceRule.DeviceRangeInterface;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using PelreLin.DranoVel.Station.DeviceRangeRule;
using MoreLinq;
using Log = SolsaVel.Common.Logger.Log;

namespace PelreLin.DIAStudio.Station
{
    /// <summary>
    /// 當 AS300 的 Variant 為 For As Rtu 時，使用此 class 來進行 Drange 計算
    /// </summary>
    internal class DeviceRangeRuleAs300VariantForAsRtu : IDeviceRangeBehavior
    {
        /// <summary>
        /// Supplies the limits: a START and an END per type, where END is exclusive and END - 1 is
        /// the last usable address. It also gives the X+Y word limit and the size of the D block
        /// that each X/Y module takes.
        /// </summary>
        private readonly IDeviceRangeRule _deviceRangeRule;

        // AsRtuNode 的 EIP 二次開發次數不多，建立一個輔助 Class 來做類似靜態呼叫的動作
        private readonly DeviceRangeRuleEipAsRtu _deviceRangeRuleEipAsRtu;

        /// <summary>
        /// The AS node wrapped by the remote EtherNet/IP node; the public methods find their racks
        /// and modules through it.
        /// </summary>
        private readonly NodeInfo_AS _nodeInfo_AS;
        /// <summary>
        /// Station cast from the constructor argument; it provides the master node and the networks
        /// searched for other remote nodes.
        /// </summary>
        private readonly Station_AS _station;

        /// <summary>
        /// nodeId must name a node on one of the station's EtherNet/IP networks, and the station's
        /// main module must carry an IDeviceRangeRule, or construction fails.
        /// </summary>
        public DeviceRangeRuleAs300VariantForAsRtu(Guid nodeId, StationBase station)
        {
            _station = station as Station_AS;
            _deviceRangeRuleEipAsRtu = new DeviceRangeRuleEipAsRtu(station);

            // Searches the nodes of every EtherNet/IP network for the given id. The node must be a
            // NodeInfo_EIP_AsRtu whose shell is a NodeInfo_AS; otherwise the cast chain below
            // yields null or throws.
            var asRtuNode = _station.Networks
                .Where(x => x.Protocol == ProtocolType.EtherNetIp)
                .SelectMany(x => x.Nodes)
                .FirstOrDefault(x => x.Id == nodeId);
            _nodeInfo_AS = (asRtuNode as NodeInfo_EIP_AsRtu).NodeInfoShell as NodeInfo_AS;

            // The limits come from the master node's main module hardware configuration. If that
            // configuration does not implement IDeviceRangeRule, construction throws.
            if (!(_station.MasterNode.GetMainModuleBase().FieldBus.HardwareConfiguration is IDeviceRangeRule
                    deviceRangeRule))
                throw new InvalidOperationException();
            _deviceRangeRule = deviceRangeRule;
        }

        public bool CanSetFunctionCardStartValue(DeviceRangeInOut deviceRangeInOut)
        {
            // In this variant, function cards never get a start set by the user.
            return false;
        }

        public bool CanSetModuleStartValue(Guid rackId, ModuleBase moduleBase,
            DeviceRangeInOut deviceRangeInOut)
        {
            // For a main module, the user may set only the input start, never the output start.
            if (moduleBase.IsMainModule)
            {
                if (deviceRangeInOut.Equals(DeviceRangeInOut.Input)) return true;
                return false;
            }

            // A start can be set only on the rack's first module of the matching type, because
            // SetAllModuleDeviceRangeInVirtualRack derives each later module's start from the
            // rack-level value.
            var targetRack = _nodeInfo_AS.GetRackInfoByRackId(rackId);
            var deviceRange = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
            var moduleBaseList = targetRack.GetModuleBaseList();

            if (deviceRangeInOut == DeviceRangeInOut.Input)
            {
                var dataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
                // A module whose input is not X, for example D or NONE, has no settable input
                // start here.
                if (dataType != DataType.X) return false;

                // Compares by reference with the first X-input module in list order. For example,
                // with a D module followed by two X modules, only the first X module returns true.
                var firstSettableModuleBase = moduleBaseList.FirstOrDefault(x =>
                    x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType == dataType);
                return firstSettableModuleBase == moduleBase;
            }
            else
            {
                var dataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
                // The output side mirrors the input side: only Y outputs qualify, and only on the
                // first Y-output module of the rack.
                if (dataType != DataType.Y) return false;
                
                var firstSettableModuleBase = moduleBaseList.FirstOrDefault(x =>
                    x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType == dataType);
                return firstSettableModuleBase == moduleBase;
            }
        }

        /// <summary>
        /// Returns a failure when the new module cannot fit at all. Otherwise it returns OK with
        /// text that is empty when the rack's stored starts still fit, or that holds a confirmation
        /// prompt listing each clashing type with a suggested register when they do not.
        /// </summary>
        public MyResult<string> CheckIfCreateModule(Guid targetRackId, ModuleBase createModuleBase,
            Func<string, bool> isIgnoreEipRtuRegisterOverlapping)
        {
            var targetRack = _nodeInfo_AS.GetRackInfoByRackId(targetRackId);
            // An unknown rack id throws instead of returning a failure.
            if (targetRack == null)
            {
                throw new InvalidOperationException();
            }
            
            // The station-wide X+Y word total is checked first, and it includes the new module's X
            // input and Y output words.
            var result = CheckDeviceRangeTotalXYSizeIfCreateModule(createModuleBase);
            // Passes the X+Y failure on as the string result.
            if (!result.Result) return new MyResult<string>(result);
            
            var targetModuleBaseList = targetRack.GetModuleBaseList();
            // The new module joins the list so that the lengths computed below include it.
            targetModuleBaseList.Add(createModuleBase);
            
            // Ranges of the rack's modules, the new one included, are dropped from the occupied
            // set. The rack is therefore tested against the rest of the station, not against its
            // own current layout.
            var allDeviceRanges = GetStationAllDeviceRanges((moduleId, ret) =>
            {
                if (targetModuleBaseList.Any(x => x.Id == moduleId)) ret.Clear();
            }, false);
            // The lengths cover the whole rack: X and Y data words, plus D data words and one D
            // block for each module with an X input or Y output.
            GetDeviceRangeLength(targetModuleBaseList, out var xLength, out var yLength, out var dLength);

            // X, Y and D are searched in that order. If any type has no free block of the needed
            // length within its limits, the check ends with that type's overflow message.
            var firstAvailableX = GetFirstAvailableValue(DataType.X, allDeviceRanges, xLength);
            if (!firstAvailableX.Result) return MyResult<string>.Failure(firstAvailableX.ErrorMessage);

            var firstAvailableY = GetFirstAvailableValue(DataType.Y, allDeviceRanges, yLength);
            if (!firstAvailableY.Result) return MyResult<string>.Failure(firstAvailableY.ErrorMessage);

            var firstAvailableD = GetFirstAvailableValue(DataType.D, allDeviceRanges, dLength);
            if (!firstAvailableD.Result) return MyResult<string>.Failure(firstAvailableD.ErrorMessage);

            // needToReallocateList becomes the returned text; conflictDeviceRangeList holds each
            // clashing type together with the start suggested for it.
            var needToReallocateList = new List<string>();
            var conflictDeviceRangeList = new List<(DataType, uint)>();
            if (xLength > 0)
            {
                // A rack with no stored X start is not checked here, since there is no fixed
                // address to clash.
                if (targetRack.DeviceRangeStartAddressTypeX != null)
                {
                    var isXAvailable = IsSpaceAvailable(DataType.X, targetRack.DeviceRangeStartAddressTypeX.Value,
                        xLength, allDeviceRanges);
                    // ErrorInfo1 is set on this failure. IsSpaceAvailable fills it from the same
                    // first-available search, with the same list and length, that already
                    // succeeded above.
                    if (!isXAvailable.Result)
                        conflictDeviceRangeList.Add((DataType.X, (uint) isXAvailable.ErrorInfo1));
                }
            }

            if (yLength > 0)
            {
                if (targetRack.DeviceRangeStartAddressTypeY != null)
                {
                    var isYAvailable = IsSpaceAvailable(DataType.Y, targetRack.DeviceRangeStartAddressTypeY.Value,
                        yLength, allDeviceRanges);
                    if (!isYAvailable.Result)
                        conflictDeviceRangeList.Add((DataType.Y, (uint) isYAvailable.ErrorInfo1));
                }
            }

            if (dLength > 0)
            {
                // D is checked the same way, against the rack's stored D start.
                if (targetRack.DeviceRangeStartAddressTypeD != null)
                {
                    var isYAvailable = IsSpaceAvailable(DataType.D, targetRack.DeviceRangeStartAddressTypeD.Value,
                        dLength, allDeviceRanges);
                    if (!isYAvailable.Result)
                        conflictDeviceRangeList.Add((DataType.D, (uint) isYAvailable.ErrorInfo1));
                }
            }

            if (conflictDeviceRangeList.Any())
            {
                // The prompt comes first, then one line per conflict made of the type's display
                // name, the register label and the suggested start.
                needToReallocateList.Add(Message.ConfirmReallocateRegister);

                foreach (var conflictDeviceRange in conflictDeviceRangeList)
                {
                    needToReallocateList.Add(
                        $"{conflictDeviceRange.Item1.GetDisplayName()} {Message.Register}：{conflictDeviceRange.Item2}");
                }
            }

            // The result is OK even when conflicts exist; callers tell the cases apart by whether
            // the text is empty.
            return MyResult<string>.OK(string.Join(Environment.NewLine, needToReallocateList));
        }

        public MyResult CheckIfMoveModule(Guid srcRackId, Guid dstRackId, ModuleBase moduleBase)
        {
            // Moving a module is always allowed in this variant, and no range check is made.
            return MyResult.OK();
        }

        /// <summary>
        /// Lists the occupied ranges of the master node first, then those of each remote node
        /// connected to the master on every EtherNet/IP network. postProcessing runs once per
        /// module with that module's mutable list, so a caller can clear the list to leave the
        /// module out or copy it to capture the module's ranges.
        /// </summary>
        public IList<IDeviceRangeInformation> GetStationAllDeviceRanges(
            Action<Guid, List<IDeviceRangeInformation>> postProcessing, bool includeNormalExchangeInfo)
        {
            var retList = new List<IDeviceRangeInformation>();

            retList.AddRange(GetAllDeviceRanges(_station.MasterNode, postProcessing));

            foreach (var network in _station.Networks.OfType<SolsaVel.Network.EtherNetIP.Network>())
            foreach (var nodeInfoEipAsRtu in network.GetConnectedToMasterNodeAsRtuSlaves())
            {
                // A connected slave is an EIP wrapper; its AS shell holds the racks and modules
                // whose ranges are listed.
                var nodeInfoAs = (nodeInfoEipAsRtu as NodeInfo_EIP_AsRtu).NodeInfoShell as NodeInfoBase;
                retList.AddRange(GetAllDeviceRanges(nodeInfoAs, postProcessing));
            }

            return retList;
        }

        /// <summary>
        /// Formats the usable range with an inclusive end. With a START of 0 and an END of 256, X
        /// gives "X0 - X255". D uses the RTU-specific D limits, and any other type throws.
        /// </summary>
        public string GetDeviceRangeDescription(DataType dataType)
        {
            uint startValue = 0;
            uint endValue = 0;
            switch (dataType)
            {
                case DataType.X:
                    startValue = _deviceRangeRule.START_DEVICERANGE_TYPE_X;
                    endValue = _deviceRangeRule.END_DEVICERANGE_TYPE_X - 1;
                    break;
                case DataType.Y:
                    startValue = _deviceRangeRule.START_DEVICERANGE_TYPE_Y;
                    endValue = _deviceRangeRule.END_DEVICERANGE_TYPE_Y - 1;
                    break;
                case DataType.D:
                    startValue = _deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D;
                    endValue = _deviceRangeRule.END_DEVICERANGE_RTU_TYPE_D - 1;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            return $"{dataType}{startValue} - {dataType}{endValue}";
        }

        /// <summary>
        /// Returns the first address after the last one allocated for the type in the rack at
        /// rackIndex of this node. If no module of that type exists, it returns the rack's stored
        /// start.
        /// </summary>
        public uint GetEndValueOfRackIndex(int rackIndex, DataType type)
        {
            // ToList gives a list that rackIndex can index.
            var rackInfoList = _nodeInfo_AS.GetRackInfoList().ToList();

            // An empty rack list and an index outside 0..Count-1 throw different exceptions with
            // the same text.
            if (!rackInfoList.Any()) throw new InvalidOperationException("Cannot find rackInfo.");

            if (rackIndex < 0 || rackIndex >= rackInfoList.Count())
                throw new ArgumentOutOfRangeException("Cannot find rackInfo.");

            var rackInfo = rackInfoList[rackIndex];

            uint startAddress = 0;

            var moduleBaseList = rackInfo.GetModuleBaseList();
            switch (type)
            {
                case DataType.X:
                {
                    // Only modules with an X input take part, and the one with the highest start
                    // marks the end of the X block.
                    var settedModuleList = moduleBaseList.Where(x =>
                        x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType.Equals(type));
                    if (settedModuleList.Any())
                    {
                        // MoreLinq MaxBy yields every module that shares the highest start, so
                        // FirstOrDefault picks one of them.
                        var latestSettedModuleBase = settedModuleList.MaxBy(x =>
                                x.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue)
                            .FirstOrDefault();
                        var startValue = latestSettedModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange
                            .Input.StartValue;
                        var fillSize = latestSettedModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input
                            .WordCountFillSize;
                        // For example, a last X module starting at 20 with a fill size of 4 gives
                        // 24, the first address after it.
                        startAddress = startValue + fillSize;
                    }
                    else
                    {
                        // Without X modules the rack's stored X start is returned; .Value throws
                        // InvalidOperationException if that start was never set.
                        startAddress = rackInfo.DeviceRangeStartAddressTypeX.Value;
                    }

                    break;
                }
                case DataType.Y:
                {
                    // Y mirrors X on the output side, using the rack's stored Y start when no
                    // module has a Y output.
                    var settedModuleList = moduleBaseList.Where(x =>
                        x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType.Equals(type));
                    if (settedModuleList.Any())
                    {
                        var latestSettedModuleBase = settedModuleList.MaxBy(x =>
                                x.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue)
                            .FirstOrDefault();
                        var startValue = latestSettedModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange
                            .Output.StartValue;
                        var fillSize = latestSettedModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange
                            .Output.WordCountFillSize;
                        startAddress = startValue + fillSize;
                    }
                    else
                    {
                        startAddress = rackInfo.DeviceRangeStartAddressTypeY.Value;
                    }

                    break;
                }
                case DataType.D:
                {
                    // D has no single last module, so its end is rebuilt by walking every module
                    // of the rack from the stored D start, which must be set.
                    startAddress = rackInfo.DeviceRangeStartAddressTypeD.Value;

                    var settedModuleList = moduleBaseList.ToList();
                    foreach (var settedModuleBase in settedModuleList)
                    {
                        var deviceRange = settedModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;

                        // A module with an X input, a Y output or a NONE side adds one D block
                        // only, and its D-typed other side is not added. Other modules add the
                        // fill sizes of their D input and D output. Example: D start 500, block
                        // size 2, and modules [X in / Y out] then [D in fill 3 / D out fill 1]
                        // give 500 + 2 + 3 + 1 = 506.
                        if (deviceRange.Input.DataType.Equals(DataType.X) ||
                            deviceRange.Output.DataType.Equals(DataType.Y) ||
                            deviceRange.Input.DataType.Equals(DataType.NONE) ||
                            deviceRange.Output.DataType.Equals(DataType.NONE))
                        {
                            startAddress += _deviceRangeRule.DEVICERANGE_D_SIZE;
                            continue;
                        }

                        if (deviceRange.Input.DataType.Equals(DataType.D))
                            startAddress += deviceRange.Input.WordCountFillSize;
                        if (deviceRange.Output.DataType.Equals(DataType.D))
                            startAddress += deviceRange.Output.WordCountFillSize;
                    }
                }
                    break;
                default:
                    throw new InvalidOperationException("Unable to calculate device range");
            }

            return startAddress;
        }

        public MyResult IsSpaceAvailable(DataType dataType, uint startAddress, uint length,
            Action<Guid, List<IDeviceRangeInformation>> allDeviceRangeListPostProcessing)
        {
            // This overload, which takes a callback, is not supported; the methods of this class
            // use the private overload that takes a range list.
            throw new NotSupportedException();
        }

        public MyResult Rearrange()
        {
            // Rearranging always searches for fresh lowest free starts for the node, ignoring the
            // stored ones.
            return UpdateDeviceRangeInVirtualRack(true);
        }

        public MyResult ResetDeviceRange(ModuleBase moduleBase)
        {
            // Resetting a module's range needs no work in this variant and always succeeds.
            return MyResult.OK();
        }

        /// <summary>
        /// Validates the requested start, stores it on the rack for the given type, then lays the
        /// node out again.
        /// </summary>
        public MyResult ResetStartValue(Guid rackId, DataType type, uint value,
            DeviceRangeInOut deviceRangeInOut)
        {
            var result = CheckDeviceRangeIfSetStartValue(rackId, type, value);
            // When validation fails, the method returns before anything is written.
            if (!result.Result) return result;

            var rackInfo = _nodeInfo_AS.GetRackInfoByRackId(rackId);
            // A type other than X, Y or D writes nothing here, but the validation above has
            // already thrown for such a type.
            switch (type)
            {
                case DataType.X:
                    rackInfo.DeviceRangeStartAddressTypeX = value;
                    break;
                case DataType.Y:
                    rackInfo.DeviceRangeStartAddressTypeY = value;
                    break;
                case DataType.D:
                    rackInfo.DeviceRangeStartAddressTypeD = value;
                    break;
            }

            // Update lays out the node's first rack again. It keeps stored starts that still fit
            // and moves any that collide, so the value just written can still be replaced.
            Update();
            return MyResult.OK();
        }

        /// <summary>
        /// Writes the start without limit or overlap checks. It then lays out that rack's modules
        /// straight from the stored starts, without the free-space search that Update performs.
        /// </summary>
        public MyResult ForceResetStartValue(Guid rackId, DataType type, uint value,
            DeviceRangeInOut deviceRangeInOut)
        {
            var rackInfo = _nodeInfo_AS.GetRackInfoByRackId(rackId);
            switch (type)
            {
                case DataType.X:
                    rackInfo.DeviceRangeStartAddressTypeX = value;
                    break;
                case DataType.Y:
                    rackInfo.DeviceRangeStartAddressTypeY = value;
                    break;
                case DataType.D:
                    rackInfo.DeviceRangeStartAddressTypeD = value;
                    break;
            }

            // The copies are passed by ref because the layout advances them past each module;
            // their final values are not used afterwards.
            uint? accumulateValueX = rackInfo.DeviceRangeStartAddressTypeX;
            uint? accumulateValueY = rackInfo.DeviceRangeStartAddressTypeY;
            uint? accumulateValueD = rackInfo.DeviceRangeStartAddressTypeD;

            // Throws if the rack is not a VirtualRack.
            SetDeviceRangeInRemoteVirtualRack(rackInfo, ref accumulateValueX,
                ref accumulateValueY, ref accumulateValueD);

            return MyResult.OK();
        }

        public MyResult SetCreateModule(ModuleBase createModuleBase)
        {
            return MyResult.OK();
        }

        public void Update()
        {
            // Lays out the node again with stored starts kept where they still fit; the layout
            // result is dropped.
            UpdateDeviceRangeInVirtualRack(false);
        }

        public void UpdateFunctionCard()
        {
            // Function-card ranges are not supported by this variant.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Re-checks every module of this node rack by rack. It stores the outcome in each module's
        /// Compile result and returns the error messages in module order; an empty list means every
        /// checked module passed.
        /// </summary>
        public List<string> Compile()
        {
            // Error Message
            var messageList = new List<string>();

            // Calculate accumulate word size XY of parent station
            var accumulateWordSizeXY = GetTotalWordSizeXY(_station.MasterNode as NodeInfo_AS);

            // Iterate all virtual rack in AsRTU station
            foreach (var rackInfo in _nodeInfo_AS.GetRackInfoList())
            {
                // Create accumulate value for each data type
                uint? accumulateValueX = rackInfo.DeviceRangeStartAddressTypeX;
                uint? accumulateValueY = rackInfo.DeviceRangeStartAddressTypeY;
                uint? accumulateValueD = rackInfo.DeviceRangeStartAddressTypeD;

                // Iterate all module in the rack
                foreach (var moduleBase in rackInfo.GetModuleBaseList())
                {
                    // A module already marked failed is skipped and keeps its old result.
                    // SetAllModuleDeviceRangeInVirtualRack and GetAllDeviceRanges skip failed
                    // modules too, so such a module holds no addresses.
                    if (!moduleBase.FieldBus.HardwareConfiguration.Compile.Result)
                    {
                        continue;
                    }

                    // Get all existing device ranges
                    var existingDeviceRanges = GetStationAllDeviceRanges((moduleId, ret) =>
                    {
                        // Only the module under check is removed, so it is tested against every
                        // other module, including the others in its own rack.
                        if (moduleId == moduleBase.Id) ret.Clear();
                    }, false);

                    // Parse the device info from module
                    var deviceRange = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
                    // Counts words the same way as GetDeviceRangeLength: one D block for an X
                    // input or Y output, and every side that is not X or Y counted as D words.
                    uint word_X = 0;
                    uint word_Y = 0;
                    uint word_D = 0;
                    if (deviceRange.Input.DataType == DataType.X || deviceRange.Output.DataType == DataType.Y)
                    {
                        word_D += _deviceRangeRule.DEVICERANGE_D_SIZE;
                    }

                    if (deviceRange.Input.DataType == DataType.X)
                    {
                        word_X += deviceRange.Input.WordCountFillSize;
                        // The X+Y total grows across all modules of all racks in this node, on top
                        // of the master node's total.
                        accumulateWordSizeXY += deviceRange.Input.WordCountFillSize;
                    }
                    else
                    {
                        word_D += deviceRange.Input.WordCountFillSize;
                    }

                    if (deviceRange.Output.DataType == DataType.Y)
                    {
                        word_Y += deviceRange.Output.WordCountFillSize;
                        accumulateWordSizeXY += deviceRange.Output.WordCountFillSize;
                    }
                    else
                    {
                        word_D += deviceRange.Output.WordCountFillSize;
                    }

                    // Each check starts as OK, and only a failure replaces it.
                    MyResult isX = MyResult.OK(), isY = MyResult.OK(), isD = MyResult.OK();

                    // accumulateValueX.Value throws if the module has X words but the rack has no
                    // stored X start; Y and D behave the same way below.
                    if (word_X > 0)
                    {
                        // Check if the space of X type is available
                        var tmpIsAvailable =
                            IsSpaceAvailable(DataType.X, accumulateValueX.Value, word_X, existingDeviceRanges);

                        if (!tmpIsAvailable.Result)
                        {
                            isX = tmpIsAvailable;
                        }
                    }

                    if (word_Y > 0)
                    {
                        // Check if the space of Y type is available
                        var tmpIsY = IsSpaceAvailable(DataType.Y, accumulateValueY.Value, word_Y, existingDeviceRanges);
                        if (!tmpIsY.Result)
                        {
                            isY = tmpIsY;
                        }
                    }

                    if (word_D > 0)
                    {
                        // Check if the space of D type is available
                        var tmpIsD = IsSpaceAvailable(DataType.D, accumulateValueD.Value, word_D, existingDeviceRanges);
                        if (!tmpIsD.Result)
                        {
                            isD = tmpIsD;
                        }
                    }

                    var compileResult = MyResult.OK();
                    // Later checks win: a D failure replaces a Y failure, which replaces an X
                    // failure, so at most one message is kept per module.
                    if (!isX.Result) compileResult = isX;

                    if (!isY.Result) compileResult = isY;

                    if (!isD.Result) compileResult = isD;

                    // Check accumulateWordSizeXY is valid
                    if (accumulateWordSizeXY > _deviceRangeRule.TYPE_XADDY_DEVICERANGE_COUNT)
                    {
                        // An X+Y overflow replaces any other failure. The limit is compared in
                        // words and shown in the message multiplied by 16.
                        var inDescription = string.Format(Message.RangeWithDescription,
                            $"X + Y ≦ {_deviceRangeRule.TYPE_XADDY_DEVICERANGE_COUNT * 16}");
                        compileResult = MyResult.Failure(
                            Message.DeviceRangeOverflow + Environment.NewLine +
                            string.Format(inDescription));
                    }

                    // The stored result also decides whether later layouts and range listings
                    // include this module.
                    moduleBase.FieldBus.HardwareConfiguration.Compile = compileResult;

                    if (!compileResult.Result)
                    {
                        messageList.Add(compileResult.ErrorMessage);
                    }

                    // Accumulators advance by the module's words whether or not its check failed;
                    // adding to a null start leaves it null.
                    accumulateValueX = accumulateValueX + word_X;
                    accumulateValueY = accumulateValueY + word_Y;
                    accumulateValueD = accumulateValueD + word_D;
                }
            }

            return messageList;
        }

        /// <summary>
        /// Adds each module's words to the three accumulators by the same rules as
        /// SetAllModuleDeviceRangeInVirtualRack, without writing any start values. An input type
        /// other than X, D or NONE, or an output type other than Y, D or NONE, throws.
        /// </summary>
        private void CalculateDeviceRangeAllTypeAccumulateValue(List<ModuleBase> moduleBaseList,
            ref uint accumulateValueX, ref uint accumulateValueY, ref uint accumulateValueD)
        {
            // Get accumulate value for each data type
            foreach (var moduleBase in moduleBaseList)
            {
                var deviceRange = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;

                // Calculate D Type accumulate value
                if (!moduleBase.IsMainModule && !moduleBase.IsGroupMaster)
                {
                    if (deviceRange.Input.DataType == DataType.X || deviceRange.Output.DataType == DataType.Y)
                    {
                        accumulateValueD += _deviceRangeRule.DEVICERANGE_D_SIZE;
                    }
                }

                // Calculate X Type accumulate value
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

                // Calculate Y Type accumulate value
                switch (deviceRange.Output.DataType)
                {
                    case DataType.Y:
                        accumulateValueY += deviceRange.Output.WordCountFillSize;
                        break;
                    case DataType.D:
                        accumulateValueD += deviceRange.Output.WordCountFillSize;
                        break;
                    case DataType.NONE:
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Checks the three values in the order X, Y, D and returns the first failure.
        /// </summary>
        private MyResult CheckDeviceRangeInRangeByAllType(uint accumulateValueX, uint accumulateValueY,
            uint accumulateValueD)
        {
            var converXResult = CheckDeviceRangeInRangeByTypeX(accumulateValueX);
            if (!converXResult.Result) return converXResult;

            var converYResult = CheckDeviceRangeInRangeByTypeY(accumulateValueY);
            if (!converYResult.Result) return converYResult;

            var converDResult = CheckDeviceRangeInRangeByTypeD(accumulateValueD);
            if (!converDResult.Result) return converDResult;

            return MyResult.OK();
        }

        private MyResult CheckDeviceRangeInRangeByTypeX(uint accumulateValueX)
        {
            // A value equal to END is rejected; the message shows the range with END - 1 as the
            // last address.
            if (accumulateValueX >= _deviceRangeRule.END_DEVICERANGE_TYPE_X)
            {
                var inDescriptionX = string.Format(
                    Message.TypeAndRange,
                    DataType.X, _deviceRangeRule.START_DEVICERANGE_TYPE_X,
                    _deviceRangeRule.END_DEVICERANGE_TYPE_X - 1);
                return MyResult.Failure(
                    Message.DeviceRangeOverflow +
                    Environment.NewLine +
                    string.Format(inDescriptionX));
            }

            return MyResult.OK();
        }

        private MyResult CheckDeviceRangeInRangeByTypeY(uint accumulateValueY)
        {
            // Same test as X, using the Y limits.
            if (accumulateValueY >= _deviceRangeRule.END_DEVICERANGE_TYPE_Y)
            {
                var inDescriptionX = string.Format(
                    Message.TypeAndRange,
                    DataType.Y, _deviceRangeRule.START_DEVICERANGE_TYPE_Y,
                    _deviceRangeRule.END_DEVICERANGE_TYPE_Y - 1);
                return MyResult.Failure(
                    Message.DeviceRangeOverflow +
                    Environment.NewLine +
                    string.Format(inDescriptionX));
            }

            return MyResult.OK();
        }

        private MyResult CheckDeviceRangeInRangeByTypeD(uint accumulateValueD)
        {
            // D is bounded by the RTU-specific D limits, not by the X or Y ones.
            var startD = _deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D;
            var endD = _deviceRangeRule.END_DEVICERANGE_RTU_TYPE_D;

            if (accumulateValueD >= endD)
            {
                var inDescriptionD =
                    string.Format(Message.TypeAndRange, DataType.D, startD, endD - 1);
                return MyResult.Failure(
                    Message.DeviceRangeOverflow +
                    Environment.NewLine +
                    string.Format(inDescriptionD));
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Sums the X input and Y output words of the master node, of each connected remote node
        /// and of the module about to be created. It fails only when the sum exceeds the X+Y limit,
        /// so a sum equal to the limit passes.
        /// </summary>
        private MyResult CheckDeviceRangeTotalXYSizeIfCreateModule(ModuleBase createModuleBase)
        {
            var accumulateValueXY = GetTotalWordSizeXY(_station.MasterNode as NodeInfo_AS);
            foreach (var network in _station.Networks.OfType<SolsaVel.Network.EtherNetIP.Network>())
            foreach (var nodeInfoEipAsRtu in network.GetConnectedToMasterNodeAsRtuSlaves())
                accumulateValueXY += GetTotalWordSizeXY(nodeInfoEipAsRtu.NodeInfoShell as NodeInfo_AS);

            var deviceRange = createModuleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
            if (deviceRange.Input.DataType == DataType.X) accumulateValueXY += deviceRange.Input.WordCountFillSize;

            if (deviceRange.Output.DataType == DataType.Y) accumulateValueXY += deviceRange.Output.WordCountFillSize;

            if (accumulateValueXY > _deviceRangeRule.TYPE_XADDY_DEVICERANGE_COUNT)
            {
                var inDescriptionXY = string.Format(Message.RangeWithDescription,
                    $"X + Y ≦ {_deviceRangeRule.TYPE_XADDY_DEVICERANGE_COUNT * 16}");
                return MyResult.Failure(
                    Message.DeviceRangeOverflow + Environment.NewLine +
                    string.Format(inDescriptionXY));
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Counts X input and Y output words over all racks of the node; D words are not part of
        /// this total.
        /// </summary>
        private uint GetTotalWordSizeXY(NodeInfo_AS nodeInfo_AS)
        {
            uint result = 0;
            foreach (var rackInfo in nodeInfo_AS.GetRackInfoList().ToList())
            foreach (var module in rackInfo.GetModuleBaseList())
            {
                var deviceRange = module.FieldBus.HardwareConfiguration.Register.DeviceRange;
                if (deviceRange.Input.DataType.Equals(DataType.X))
                    result += deviceRange.Input.WordCountFillSize;
                if (deviceRange.Output.DataType.Equals(DataType.Y))
                    result += deviceRange.Output.WordCountFillSize;
            }

            return result;
        }

        /// <summary>
        /// Chooses the X, Y and D starts of the node's first rack and lays out its modules from
        /// them. With isAllRemoteContinuous, or when the rack has no D start yet, each type gets
        /// the lowest free start that fits the whole node. Otherwise each stored start is kept
        /// unless it is missing or collides, in which case a free start is searched for.
        /// </summary>
        private MyResult UpdateDeviceRangeInVirtualRack(bool isAllRemoteContinuous)
        {
            uint? tmpAccumulateValueX = null;
            uint? tmpAccumulateValueY = null;
            uint? tmpAccumulateValueD = null;

            // 這個 Function 會建立 Parent Station 的 Rack 又沒有自訂起始數值時的暫存器位址
            var rackInfo = _nodeInfo_AS.GetRackInfoList().FirstOrDefault();

            // A missing D start counts as an unplaced rack even if X or Y starts exist.
            if (isAllRemoteContinuous || rackInfo.DeviceRangeStartAddressTypeD == null)
            {
                var existingDeviceRanges = GetStationAllDeviceRanges((moduleId, ret) =>
                {
                    // All of this node's modules are removed from the occupied set, so their
                    // current addresses do not block the new placement.
                    if (_nodeInfo_AS.GetAllModuleId().Any(x => x == moduleId)) ret.Clear();
                }, false);
                GetDeviceRangeLength(_nodeInfo_AS, out var xLength, out var yLength, out var dLength);
                // A type the node does not use, or one with no free block, stays null; the layout
                // then gives such modules start 0 through GetValueOrDefault.
                if (xLength > 0)
                {
                    var tmpFirstAvailableX = GetFirstAvailableValue(DataType.X, existingDeviceRanges, xLength);
                    if (tmpFirstAvailableX.Result) tmpAccumulateValueX = tmpFirstAvailableX.ReturnValue;
                }

                if (yLength > 0)
                {
                    var tmpFirstAvailableY = GetFirstAvailableValue(DataType.Y, existingDeviceRanges, yLength);
                    if (tmpFirstAvailableY.Result) tmpAccumulateValueY = tmpFirstAvailableY.ReturnValue;
                }

                if (dLength > 0)
                {
                    var tmpFirstAvailableD = GetFirstAvailableValue(DataType.D, existingDeviceRanges, dLength);
                    if (tmpFirstAvailableD.Result) tmpAccumulateValueD = tmpFirstAvailableD.ReturnValue;
                }
            }
            else
            {
                tmpAccumulateValueX = rackInfo.DeviceRangeStartAddressTypeX;
                tmpAccumulateValueY = rackInfo.DeviceRangeStartAddressTypeY;
                tmpAccumulateValueD = rackInfo.DeviceRangeStartAddressTypeD;

                var existingDeviceRanges = GetStationAllDeviceRanges((moduleId, ret) =>
                {
                    if (_nodeInfo_AS.GetAllModuleId().Any(x => x == moduleId)) ret.Clear();
                }, false);
                GetDeviceRangeLength(_nodeInfo_AS, out var xLength, out var yLength, out var dLength);

                // A stored start is kept while it still fits. The short-circuit || makes a null
                // start go straight to the search without calling .Value.
                if (xLength > 0 && (!tmpAccumulateValueX.HasValue || !IsSpaceAvailable(DataType.X,
                    tmpAccumulateValueX.Value,
                    xLength, existingDeviceRanges).Result))
                {
                    var tmpFirstAvailableX = GetFirstAvailableValue(DataType.X, existingDeviceRanges, xLength);
                    // X takes the searched start only when the search succeeds; otherwise it keeps
                    // the stored value.
                    if (tmpFirstAvailableX.Result) tmpAccumulateValueX = tmpFirstAvailableX.ReturnValue;
                }

                // Y and D take the search's ReturnValue directly, without reading Result.
                if (yLength > 0 && (!tmpAccumulateValueY.HasValue || !IsSpaceAvailable(DataType.Y,
                    tmpAccumulateValueY.Value,
                    yLength, existingDeviceRanges).Result))
                    tmpAccumulateValueY = GetFirstAvailableValue(DataType.Y, existingDeviceRanges, yLength)
                        .ReturnValue;

                if (dLength > 0 && (!tmpAccumulateValueD.HasValue || !IsSpaceAvailable(DataType.D,
                    tmpAccumulateValueD.Value,
                    dLength, existingDeviceRanges).Result))
                    tmpAccumulateValueD = GetFirstAvailableValue(DataType.D, existingDeviceRanges, dLength)
                        .ReturnValue;

                // 如果程式執行到下方的步驟，表示 Parent Station 的 Rack 又沒有自訂起始數值時，
                // 建置了該 Rack 的暫存器位址
                if (tmpAccumulateValueX != rackInfo.DeviceRangeStartAddressTypeX &&
                    rackInfo.DeviceRangeStartAddressTypeX.HasValue ||
                    tmpAccumulateValueY != rackInfo.DeviceRangeStartAddressTypeY &&
                    rackInfo.DeviceRangeStartAddressTypeY.HasValue ||
                    tmpAccumulateValueD != rackInfo.DeviceRangeStartAddressTypeD &&
                    rackInfo.DeviceRangeStartAddressTypeD.HasValue)
                {
                    // A warning is logged only when a start that had a value changed. The node's
                    // EIP entry is looked up again so the warning can name it next to the main
                    // module's user-defined name.
                    var nodeInfoEipAsRtu = _station.Networks.Where(x => x.Protocol == ProtocolType.EtherNetIp)
                        .SelectMany(x => x.Nodes).FirstOrDefault(x => x.Id == _nodeInfo_AS.Id);
                    var dvName = _nodeInfo_AS.GetMainModuleBase().FieldBus.EtherNetIp.UserDefineName;
                    var slaveName = (nodeInfoEipAsRtu as NodeInfo_EIP_AsRtu).NodeName;
                    Log.Write(Level.Warning, $"{dvName}: {slaveName} 偵測到暫存器配置長度不足，已自動修正");
                }
            }

            // 更新 Parent Station 的 Rack 暫存器位址起始值
            return SetDeviceRangeInRemoteVirtualRack(rackInfo, ref tmpAccumulateValueX,
                ref tmpAccumulateValueY, ref tmpAccumulateValueD);
        }

        /// <summary>
        /// Collects the modules of every module info in the node and passes them to the list
        /// overload.
        /// </summary>
        private void GetDeviceRangeLength(NodeInfoBase nodeInfo_AS, out uint xDeviceLength, out uint yDeviceLength,
            out uint dDeviceLength)
        {
            xDeviceLength = 0;
            yDeviceLength = 0;
            dDeviceLength = 0;

            GetDeviceRangeLength(nodeInfo_AS.GetAllModuleInfoList().Select(x => x.Modulebase), out xDeviceLength,
                out yDeviceLength, out dDeviceLength);
        }

        /// <summary>
        /// For each module: one D block if the input is X or the output is Y; input words go to X
        /// if the input is X, else to D; output words go to Y if the output is Y, else to D. For
        /// example, an X input of fill 2 and a D output of fill 3 add 2 to X and the block size
        /// plus 3 to D.
        /// </summary>
        private void GetDeviceRangeLength(IEnumerable<ModuleBase> moduleBaseList, out uint xDeviceLength,
            out uint yDeviceLength,
            out uint dDeviceLength)
        {
            xDeviceLength = 0;
            yDeviceLength = 0;
            dDeviceLength = 0;

            // Get accumulate value for each data type
            foreach (var deviceRange in moduleBaseList.Select(x => x.FieldBus.HardwareConfiguration.Register
                .DeviceRange))
            {
                if (deviceRange.Input.DataType == DataType.X || deviceRange.Output.DataType == DataType.Y)
                {
                    dDeviceLength += _deviceRangeRule.DEVICERANGE_D_SIZE;
                }

                if (deviceRange.Input.DataType == DataType.X)
                {
                    xDeviceLength += deviceRange.Input.WordCountFillSize;
                }
                else
                {
                    dDeviceLength += deviceRange.Input.WordCountFillSize;
                }

                if (deviceRange.Output.DataType == DataType.Y)
                {
                    yDeviceLength += deviceRange.Output.WordCountFillSize;
                }
                else
                {
                    dDeviceLength += deviceRange.Output.WordCountFillSize;
                }
            }
        }

        /// <summary>
        /// Stores the chosen starts on the rack, then assigns module starts from them. On return,
        /// the ref values hold the next free address of each type.
        /// </summary>
        private MyResult SetDeviceRangeInRemoteVirtualRack(RackInfo rackInfo, ref uint? accumulateX, ref uint? accumulateY,
            ref uint? accumulateD)
        {
            if (!(rackInfo is VirtualRack)) throw new InvalidOperationException();

            rackInfo.DeviceRangeStartAddressTypeX = accumulateX;
            rackInfo.DeviceRangeStartAddressTypeY = accumulateY;
            rackInfo.DeviceRangeStartAddressTypeD = accumulateD;

            SetAllModuleDeviceRangeInVirtualRack(rackInfo, ref accumulateX, ref accumulateY, ref accumulateD);
            return MyResult.OK();
        }

        /// <summary>
        /// Walks the rack's modules in list order, gives each module its start values from the
        /// running accumulators, and advances the accumulators by the module's fill sizes.
        /// </summary>
        private void SetAllModuleDeviceRangeInVirtualRack(RackInfo rackInfo, ref uint? accumulateX, ref uint? accumulateY,
            ref uint? accumulateD)
        {
            if (!(rackInfo is VirtualRack)) throw new InvalidOperationException();

            foreach (var moduleBase in rackInfo.GetModuleBaseList())
            {
                // Failed modules get no addresses and do not shift the modules after them.
                if (!moduleBase.FieldBus.HardwareConfiguration.Compile.Result)
                {
                    continue;
                }

                var deviceRange = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;

                // The D block is reserved before the module's own D data. With a D start of 500
                // and a block size of 2, a module with an X input and a D output of fill 4 gets
                // output start 502 and leaves the D accumulator at 506.
                if (!moduleBase.IsMainModule && !moduleBase.IsGroupMaster)
                {
                    if (deviceRange.Input.DataType == DataType.X || deviceRange.Output.DataType == DataType.Y)
                    {
                        accumulateD += _deviceRangeRule.DEVICERANGE_D_SIZE;
                    }
                }

                uint fillsize = 0;
                switch (deviceRange.Input.DataType)
                {
                    case DataType.X:
                        // A null accumulator gives start 0 and stays null after the addition,
                        // because lifted uint? arithmetic with null yields null.
                        deviceRange.Input.StartValue = accumulateX.GetValueOrDefault();
                        fillsize = deviceRange.Input.WordCountFillSize;
                        accumulateX += fillsize;
                        break;
                    case DataType.D:
                        deviceRange.Input.StartValue = accumulateD.GetValueOrDefault();
                        accumulateD += deviceRange.Input.WordCountFillSize;
                        break;
                    case DataType.NONE:
                        break;
                    default:
                        // Any other input type throws; modules earlier in the list have already
                        // been updated by then.
                        throw new InvalidOperationException();
                }

                switch (deviceRange.Output.DataType)
                {
                    case DataType.Y:
                        deviceRange.Output.StartValue = accumulateY.GetValueOrDefault();
                        fillsize = deviceRange.Output.WordCountFillSize;
                        accumulateY += fillsize;
                        break;
                    case DataType.D:
                        deviceRange.Output.StartValue = accumulateD.GetValueOrDefault();
                        accumulateD += deviceRange.Output.WordCountFillSize;
                        break;
                    case DataType.NONE:
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Checks a requested start for one type of one rack. It first checks the type's limits;
        /// then, if the rack already lists ranges of that type, it checks whether the node's whole
        /// length for that type fits there among the station's other ranges.
        /// </summary>
        private MyResult CheckDeviceRangeIfSetStartValue(Guid targetRackId, DataType type, uint value)
        {
            var targetRack = _nodeInfo_AS.GetRackInfoByRackId(targetRackId);
            if (targetRack == null)
            {
                throw new InvalidOperationException();
            }
            
            switch (type)
            {
                case DataType.X:
                    // X and Y are checked only against their upper end; D is also checked against
                    // its lower limit below.
                    if (value >= _deviceRangeRule.END_DEVICERANGE_TYPE_X)
                    {
                        var inDescriptionX = string.Format(Message.TypeAndRange, DataType.X,
                            _deviceRangeRule.START_DEVICERANGE_TYPE_X, _deviceRangeRule.END_DEVICERANGE_TYPE_X - 1);
                        return MyResult.Failure(
                            Message.DeviceRangeOverflow + Environment.NewLine +
                            string.Format(inDescriptionX));
                    }

                    break;
                case DataType.Y:
                    if (value >= _deviceRangeRule.END_DEVICERANGE_TYPE_Y)
                    {
                        var inDescriptionY = string.Format(Message.TypeAndRange, DataType.Y,
                            _deviceRangeRule.START_DEVICERANGE_TYPE_Y, _deviceRangeRule.END_DEVICERANGE_TYPE_Y - 1);
                        return MyResult.Failure(
                            Message.DeviceRangeOverflow + Environment.NewLine +
                            string.Format(inDescriptionY));
                    }

                    break;
                case DataType.D:
                    if (value < _deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D)
                    {
                        return MyResult.Failure(string.Format(Message.AddressStartsFrom,
                            _deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D));
                    }

                    if (value >= _deviceRangeRule.END_DEVICERANGE_RTU_TYPE_D)
                    {
                        var inDescriptionD = string.Format(Message.TypeAndRange, DataType.D,
                            _deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D, _deviceRangeRule.END_DEVICERANGE_RTU_TYPE_D - 1);
                        return MyResult.Failure(
                            Message.DeviceRangeOverflow + Environment.NewLine +
                            string.Format(inDescriptionD));
                    }

                    break;
                default:
                    throw new InvalidOperationException();
            }

            var moduleBaseList = targetRack.GetModuleBaseList();
            var rackDeviceRanges = new List<IDeviceRangeInformation>();

            // The rack's own ranges are moved out of the occupied list into rackDeviceRanges, so
            // the new start is checked against everything except the rack itself.
            var allDeviceRanges = GetStationAllDeviceRanges((moduleId, ret) =>
            {
                if (moduleBaseList.Any(x => x.Id == moduleId))
                {
                    rackDeviceRanges.AddRange(ret);
                    ret.Clear();
                }
            }, false);

            // If the rack lists no range of this type, for example because no start is stored so
            // GetAllDeviceRanges listed none, the value is accepted after the limit check alone.
            if (!rackDeviceRanges.Any(x => x.DataType == type)) return MyResult.OK();


            // The length covers every module of the node, not only the modules of this rack.
            GetDeviceRangeLength(_nodeInfo_AS, out var xLength, out var yLength, out var dLength);

            switch (type)
            {
                case DataType.X:
                    return IsSpaceAvailable(type, value, xLength, allDeviceRanges);
                case DataType.Y:
                    return IsSpaceAvailable(type, value, yLength, allDeviceRanges);
                case DataType.D:
                    return IsSpaceAvailable(type, value, dLength, allDeviceRanges);
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Tests whether length words of the type fit from startAddress without passing the type's
        /// inclusive end or overlapping an existing range of the same type. On failure it also
        /// searches for the lowest free start. If none exists, that search's message is returned;
        /// otherwise the result is an overflow or conflict message, with ErrorInfo1 holding the
        /// suggested address.
        /// </summary>
        private MyResult IsSpaceAvailable(DataType targetDataType, uint startAddress, uint length,
            IList<IDeviceRangeInformation> existingDeviceRanges)
        {
            // A zero length occupies nothing, so it always fits.
            if (length < 1) return MyResult.OK();

            // The end is inclusive: start 12 with length 3 covers 12, 13 and 14.
            var endAddress = startAddress + length - 1;

            var boundary = GetBoundByDataType(targetDataType);
            var rangeOverflow = endAddress > boundary.end;

            var isOverlapped = false;
            // The overlap scan is skipped once overflow is known, since either case fails.
            if (!rangeOverflow)
                foreach (var existDeviceRange in existingDeviceRanges)
                {
                    if (existDeviceRange.DataType != targetDataType) continue;

                    // Empty ranges occupy no address and cannot overlap.
                    if (existDeviceRange.WordCountFillSize < 1) continue;

                    var endValue =
                        existDeviceRange.StartValue + existDeviceRange.WordCountFillSize - 1;

                    // Two inclusive intervals overlap when each starts no later than the other
                    // ends. For example, an existing range at 10 with fill 4 covers 10..13 and
                    // overlaps a request for 12..14.
                    isOverlapped = startAddress <= endValue && endAddress >= existDeviceRange.StartValue;
                    if (isOverlapped) break;
                }

            if (!rangeOverflow && !isOverlapped) return MyResult.OK();

            var firstAvailableAddress = GetFirstAvailableValue(targetDataType, existingDeviceRanges, length);

            MyResult error;
            if (!firstAvailableAddress.Result) error = MyResult.Failure(firstAvailableAddress.ErrorMessage);
            else
            {
                if (rangeOverflow)
                {
                    var (start, end) = GetBoundByDataType(targetDataType);
                    // Overflow is reported ahead of any overlap, and the message shows the
                    // inclusive end.
                    var desc = string.Format(Message.TypeAndRange, targetDataType, start, end);
                    error = MyResult.Failure(Message.DeviceRangeOverflow + Environment.NewLine + desc);
                }
                else
                {
                    error = MyResult.Failure(string.Format(Message.DeviceRangeSettingConflict,
                        targetDataType.ToString() + firstAvailableAddress.ReturnValue));
                }

                error.ErrorInfo1 = firstAvailableAddress.ReturnValue;
            }

            return error;
        }

        /// <summary>
        /// Scans the type's ranges in ascending start order from the type's lower limit. It returns
        /// the first address whose gap before the next range holds fillsize words, or else the
        /// address after the last range. Example: lower limit 0, ranges at 0 (fill 4) and 6 (fill
        /// 2), fillsize 3: 0 is taken, the gap 4..5 is too short, so the result is 8 if 8..10 is
        /// within the end.
        /// </summary>
        private MyResult<uint> GetFirstAvailableValue(DataType dataType,
            IEnumerable<IDeviceRangeInformation> deviceRangeList, uint fillsize)
        {
            var (start, end) = GetBoundByDataType(dataType);

            // Null entries, other types and ranges that start below the lower limit are ignored.
            var deviceRanges = deviceRangeList
                .Where(x => x != null && x.DataType.Equals(dataType))
                .Where(x => x.StartValue >= start)
                .OrderBy(x => x.StartValue);
            
            // 找出第一個可以容納資料的位址空間( 自動重新分配時所使用)
            var detectAddress = start;
            foreach (var deviceRange in deviceRanges)
            {
                var startValue = deviceRange.StartValue;
                // The detectAddress < startValue test also keeps startValue - detectAddress from
                // wrapping when ranges touch or overlap.
                if (detectAddress < startValue && startValue - detectAddress >= fillsize)
                    break;
                // The next candidate is the address right after this range, taken from the range
                // itself rather than from the previous candidate.
                detectAddress = deviceRange.StartValue + deviceRange.WordCountFillSize;
            }

            // end is inclusive, so the last usable start is end - fillsize + 1. The first test
            // keeps the unsigned subtraction from wrapping.
            if (detectAddress > end || end - detectAddress + 1 < fillsize)
            {
                var inDescription =
                    string.Format(Message.TypeAndRange, dataType, start, end);
                return MyResult<uint>.Failure(
                    Message.DeviceRangeOverflow + Environment.NewLine +
                    string.Format(inDescription));
            }

            return MyResult<uint>.OK(detectAddress);
        }

        /// <summary>
        /// Returns the type's lower limit and its inclusive upper limit END - 1. D uses the RTU
        /// limits, and any other type throws with the type name.
        /// </summary>
        private (uint start, uint end) GetBoundByDataType(DataType dataType)
        {
            uint startValue = 0;
            uint endValue = 0;

            switch (dataType)
            {
                case DataType.X:
                    startValue = _deviceRangeRule.START_DEVICERANGE_TYPE_X;
                    endValue = _deviceRangeRule.END_DEVICERANGE_TYPE_X - 1;
                    break;
                case DataType.Y:
                    startValue = _deviceRangeRule.START_DEVICERANGE_TYPE_Y;
                    endValue = _deviceRangeRule.END_DEVICERANGE_TYPE_Y - 1;
                    break;
                case DataType.D:
                    startValue = _deviceRangeRule.START_DEVICERANGE_RTU_TYPE_D;
                    endValue = _deviceRangeRule.END_DEVICERANGE_RTU_TYPE_D - 1;
                    break;
                default:
                    throw new InvalidOperationException(dataType.ToString());
            }

            return (startValue, endValue);
        }

        /// <summary>
        /// Lists the occupied ranges of the node's first rack: an implicit D block for each
        /// qualifying non-main module with an X input or Y output, plus the module's detailed input
        /// and output ranges of D, X or Y type. A rack with no D start yields an empty list even if
        /// X or Y starts exist.
        /// </summary>
        private IList<IDeviceRangeInformation> GetAllDeviceRanges(NodeInfoBase nodeInfoBase,
            Action<Guid, List<IDeviceRangeInformation>> postProcessing)
        {
            var retList = new List<IDeviceRangeInformation>();
            var rackInfo = nodeInfoBase.GetRackInfoList().FirstOrDefault();

            if (!rackInfo.DeviceRangeStartAddressTypeD.HasValue)
            {
                return retList;
            }

            // accumulateValueD retraces the D layout, so each implicit block gets the address that
            // SetAllModuleDeviceRangeInVirtualRack gave it.
            var accumulateValueD = rackInfo.DeviceRangeStartAddressTypeD.Value;

            foreach (var moduleBase in rackInfo.GetModuleBaseList())
            {
                // Failed modules hold no addresses, matching the layout, which also skips them.
                if (!moduleBase.FieldBus.HardwareConfiguration.Compile.Result)
                {
                    continue;
                }

                var moduleDeviceRangeList = new List<IDeviceRangeInformation>();
                var deviceRange = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange;
                // Supplies the rack and slot ids stored in each range entry.
                nodeInfoBase.GetModuleLocation(moduleBase, out var rackId, out var slotId);

                // 因為時序上的關係，只能放在這裡
                if (!moduleBase.IsMainModule && (rackInfo.DeviceRangeStartAddressTypeX.HasValue &&
                                                 deviceRange.Input.DataType == DataType.X ||
                                                 rackInfo.DeviceRangeStartAddressTypeY.HasValue &&
                                                 deviceRange.Output.DataType == DataType.Y))
                {
                    // A block is listed only when the rack has a start for the module's X or Y
                    // type. DEVICERANGE_D_SIZE is passed for all three size arguments of the
                    // factory.
                    var implicitDeviceRangeInformation =
                        DeviceRangeFactory.CreateImplicitDeviceRangeInformation(
                            nodeInfoBase.Id,
                            moduleBase,
                            rackId,
                            slotId,
                            DataType.D,
                            accumulateValueD,
                            _deviceRangeRule.DEVICERANGE_D_SIZE,
                            _deviceRangeRule.DEVICERANGE_D_SIZE,
                            _deviceRangeRule.DEVICERANGE_D_SIZE,
                            deviceRange.Input.UseIecRepresentation);
                    moduleDeviceRangeList.Add(implicitDeviceRangeInformation);

                    // The accumulator advances past the block before the module's own D data, in
                    // the same order the layout uses.
                    accumulateValueD += _deviceRangeRule.DEVICERANGE_D_SIZE;
                }

                // Only sides with a positive size are listed, and the D accumulator advances only
                // for listed D sides.
                if (deviceRange.Input.Size > 0)
                {
                    if (rackInfo.DeviceRangeStartAddressTypeD.HasValue &&
                        deviceRange.Input.DataType == DataType.D)
                    {
                        accumulateValueD += deviceRange.Input.WordCountFillSize;
                        var detailedDeviceRangeInformation =
                            DeviceRangeFactory.CreateDetailedDeviceRangeInformation(nodeInfoBase.Id,
                                moduleBase, rackId,
                                slotId, deviceRange.Input);
                        moduleDeviceRangeList.Add(detailedDeviceRangeInformation);
                    }
                    else if (rackInfo.DeviceRangeStartAddressTypeX.HasValue &&
                             deviceRange.Input.DataType == DataType.X)
                    {
                        // X ranges are listed only when the rack has an X start; they carry their
                        // own start values and leave the D accumulator unchanged.
                        var detailedDeviceRangeInformation =
                            DeviceRangeFactory.CreateDetailedDeviceRangeInformation(nodeInfoBase.Id,
                                moduleBase, rackId,
                                slotId, deviceRange.Input);
                        moduleDeviceRangeList.Add(detailedDeviceRangeInformation);
                    }
                }


                // 處理 RangeInformationOutput（輸出表示法）
                if (deviceRange.Output.Size > 0)
                {
                    if (rackInfo.DeviceRangeStartAddressTypeD.HasValue &&
                        deviceRange.Output.DataType == DataType.D)
                    {
                        accumulateValueD += deviceRange.Output.WordCountFillSize;
                        var detailedDeviceRangeInformation =
                            DeviceRangeFactory.CreateDetailedDeviceRangeInformation(nodeInfoBase.Id, moduleBase,
                                rackId,
                                slotId, deviceRange.Output);
                        moduleDeviceRangeList.Add(detailedDeviceRangeInformation);
                    }
                    else if (rackInfo.DeviceRangeStartAddressTypeY.HasValue &&
                             deviceRange.Output.DataType == DataType.Y)
                    {
                        var detailedDeviceRangeInformation =
                            DeviceRangeFactory.CreateDetailedDeviceRangeInformation(nodeInfoBase.Id, moduleBase,
                                rackId,
                                slotId, deviceRange.Output);
                        moduleDeviceRangeList.Add(detailedDeviceRangeInformation);
                    }
                }

                // The callback sees this module's list before the list joins the result, so
                // clearing or copying it there controls what the caller receives.
                postProcessing?.Invoke(moduleBase.Id, moduleDeviceRangeList);
                retList.AddRange(moduleDeviceRangeList);
            }

            return retList;
        }
    }
}

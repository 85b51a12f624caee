// 120's version of 038's InitCommandBehavior, on 120's own types.
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using PelreLin.DranoVel.Network.EtherCAT.ObjectDictionary;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace PelreLin.DranoVel.Network.EtherCAT.InitCommand
{
    /// <summary>
    /// NodeInfo_ECAT_DeviceBase中InitCommand部分行为的统一管理
    /// </summary>
    public class InitCommandBehavior : PropertyObservable, IDisposable, IInitCommandBehavior
    {

        // InitCommand是否可编辑
        private bool _isEditable = true;
        // 链接对象，防内存泄漏
        private readonly WeakReference<NodeInfo_ECAT_DeviceBase> _weakDevice;

        /// <summary>
        /// 初始化类型用默认值
        /// </summary>
        /// <param name="device"></param>
        public InitCommandBehavior(NodeInfo_ECAT_DeviceBase device)
        {
            // Only a weak reference to the device is kept, so the behavior does not keep the
            // device alive; every use must allow for GetWeakDevice returning null.
            _weakDevice = new WeakReference<NodeInfo_ECAT_DeviceBase>(device);
            InitCommands = new ObservableCollectionEx<InitCommand>();
            // The handler is added to the device's slot list but never removed in this class, so
            // the device keeps raising events into this behavior for as long as the slot list
            // lives.
            device.Slots.SlotHasModuleList.CollectionChanged += SlotHasModuleList_CollectionChanged;
        }
        /// <summary>
        /// Command列表
        /// </summary>
        public ObservableCollectionEx<InitCommand> InitCommands { get; }

        public bool IsEditable
        {
            // The setter is internal so only this assembly can lock or unlock editing, and every
            // change raises PropertyChanged.
            get => _isEditable;
            internal set
            {
                _isEditable = value;
                OnPropertyChanged(nameof(IsEditable));
            }
        }

        /// <summary>
        /// 判断该索引对应的值，利用了ModifySymbol
        /// </summary>
        /// <param name="index"></param>
        /// <param name="subIndex"></param>
        /// <returns></returns>
        public bool IsDefaultInitCommand(uint index, uint subIndex)
        {
            // 存在 返回True
            if (InitCommands.Any(x => x.Index == index && x.SubIndex == subIndex &&
            (x.ModifySymbol == ModifySymbol.InvalidCommandFromESI || x.ModifySymbol == ModifySymbol.AddCommandFromESI || x.ModifySymbol == ModifySymbol.DeleteCommandFromESI || x.ModifySymbol == ModifySymbol.ModifyCommandFromESI)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 按照要求的方式删除InitCmd（Device和Module的）
        /// </summary>
        /// <param name="initCommand"></param>
        public void RemoveInitCommand(InitCommand initCommand)
        {
            // 用户从CODialog加的
            if (initCommand.ModifySymbol == ModifySymbol.ModifyCommandByUser ||
                initCommand.ModifySymbol == ModifySymbol.AddCommandByUser)
            {
                InitCommands.Remove(initCommand);
            }
            else
            {
                // Commands that come from ESI are only marked as deleted and stay in the list, so
                // the ESI default can still be found and restored; only user-added or
                // user-modified commands are removed outright.
                initCommand.ModifySymbol = ModifySymbol.DeleteCommandFromESI;
            }
        }

        /// <summary>
        /// 将所有的CO重置为ESI默认值
        /// </summary>
        public void SetAllCommandToDefault()
        {
            var device = GetWeakDevice();
            if(device?.DeviceInfo == null)
            {
                return;
            }
            // 根据ESI文件进行初始化，且切换了model值到有值状态（相应在入场初始化的时候，models返回关于ESI的值）
            SetAllCommandToEsiDefault();
            device.AfterInitCmdsReset();
        }

        /// <summary>
        /// 创建一个InitCommand,并将InitCommand所有属性设置至以设定值
        /// </summary>
        /// <param name="index"></param>
        /// <param name="subIndex"></param>
        /// <param name="objectBase"></param>
        /// <param name="dependingSlot"></param>
        /// <returns></returns>
        public InitCommand CreateInitCommand(uint index, uint subIndex, ObjectBase objectBase, uint? dependingSlot)
        {
            InitCommand initCommand = null;
            if (objectBase == null)
            {
                // 没有Element，这里只是填充初值
                initCommand = new InitCommandArray(index, subIndex, InitCommand.UserDefineDataType, "0", ModifySymbol.AddCommandByUser, dependingSlot, new List<string> { "0" });
            }
            else
            {
                var defaultValue = objectBase.GetDefaultValue();
                if (objectBase.Info.EnumList.Any())
                {
                    // 带这个数据源列表的就是显示下拉列表的
                    initCommand = new InitCommandEnum(index, subIndex, objectBase.Type, defaultValue,  ModifySymbol.ModifyCommandByUser, dependingSlot, objectBase.Info.EnumList);
                }
                // 不带列表的数据源，看下面是不是Array
                else if (objectBase.Info.ArrayIndexInfo.Any())
                {
                    // The array items are sorted by key so the element defaults come out in
                    // sub-index order whatever the order of the dictionary.
                    var items = objectBase.Info.ArrayIndexInfo.OrderBy(x => x.Key).Select(x => x.Value.DefaultValue).ToList();
                    initCommand = new InitCommandArray(index, subIndex, objectBase.Type, defaultValue, ModifySymbol.ModifyCommandByUser, dependingSlot, items, objectBase.Info.ArrayBaseType);
                }
                else
                {
                    initCommand = new InitCommand(index, subIndex, objectBase.Type, defaultValue, ModifySymbol.ModifyCommandByUser, dependingSlot);
                  
                }
                // 如果出厂值，改状态
               if(IsDefaultInitCommand(index,subIndex))
                {
                    initCommand.ModifySymbol = ModifySymbol.ModifyCommandFromESI;
                }
            }
            return initCommand;
        }

        /// <summary>
        /// 增加对CO Initcommand
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="completeAccess"></param>
        /// <param name="checkedTransitionList"></param>
        /// <param name="index"></param>
        /// <param name="subIndex"></param>
        /// <param name="data"></param>
        /// <param name="comment"></param>
        /// <param name="dependingSlot"></param>
        /// <returns></returns>
        public MyResult CreateInitCmdImplementLoad(
            ModifySymbol symbol,
            bool completeAccess,
            IList<Transition> checkedTransitionList,
            uint index,
            uint subIndex,
            string data,
            string comment,
            uint? dependingSlot)
        {
            var deviceAndModuleCos = GetWeakDevice().ObjectDictionary.All();

            ObjectBase target = null;
            foreach (var objectInfo in deviceAndModuleCos)
            {
                // 一级索引
                if (objectInfo.ObjectItem.Index == index && objectInfo.ObjectItem.SubIndex == subIndex)
                {
                    target = objectInfo.ObjectItem;
                }
                // 是二级索引，关心type
                else if(objectInfo.ObjectSubItem.Any())
                {
                    foreach (var item in objectInfo.ObjectSubItem)
                    {
                        if (item.Index == index && item.SubIndex == subIndex)
                        {
                            target = item;
                        }
                    }
                }
            }

            // The result of MyResult.Failure is thrown away, so the method carries on with target
            // null; CreateInitCommand then builds a user-defined array command with value "0".
            if (target == null)
            {
                MyResult.Failure("Cannot find object dictionary.");
            }

            var initCmd = CreateInitCommand(index, subIndex, target, dependingSlot);
            // These settings overwrite what CreateInitCommand chose, including the symbol it may
            // have set to ModifyCommandFromESI, so the caller's symbol always wins.
            initCmd.ModifySymbol = symbol;
            initCmd.CompleteAccess = completeAccess;
            initCmd.Value = data;
            initCmd.Comment = comment;
            initCmd.DependingSlot = dependingSlot;

            // Only transitions the new command already lists can be checked; any transition not in
            // its TransitionList is skipped without notice.
            foreach (var transitionItem in checkedTransitionList)
            {
                var item = initCmd.TransitionList.FirstOrDefault(x => x.Transition == transitionItem);
                if (item != null)
                {
                    item.Checked = true;
                }
            }

            InitCommands.Add(initCmd);

            return MyResult.OK();
        }
        /// <summary>
        /// 深拷贝，用新的device指针
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public InitCommandBehavior Clone(NodeInfo_ECAT_DeviceBase device)
        {
            var cloneData = new InitCommandBehavior(device);
            foreach (var initCommand in InitCommands)
            {
                // Each command is copied with the constructor for its exact type so array items
                // and enum lists are kept. The new behavior subscribes to the new device's slot
                // list, not this device's.
                if (initCommand is InitCommandArray)
                {
                    var array = new InitCommandArray((InitCommandArray)initCommand);
                    cloneData.InitCommands.Add(array);
                }
                else if (initCommand is InitCommandEnum init)
                {
                    var @enum = new InitCommandEnum(init);
                    cloneData.InitCommands.Add(@enum);
                }
                else
                {
                    var clone = new InitCommand(initCommand);
                    cloneData.InitCommands.Add(clone);
                }
            }
            return cloneData;
        }

        /// <summary>
        /// 用于InitCmds编辑界面，但其他地方也需要获取ESI Default的值时，可以用这个方法
        /// </summary>
        /// <returns></returns>
        /// <summary>
        /// True when the commands taken from the ESI still match what the ESI gives now: the same
        /// index, sub-index and slot for every default, none more, none fewer.
        /// </summary>
        public bool CheckOriginInitCmdConsistensy()
        {
            if (GetWeakDevice()?.DeviceInfo == null)
                return false;
            var origin = InitCommands.Where(x => x.ModifySymbol == ModifySymbol.AddCommandFromESI || x.ModifySymbol == ModifySymbol.ModifyCommandFromESI
                || x.ModifySymbol == ModifySymbol.DeleteCommandFromESI || x.ModifySymbol == ModifySymbol.InvalidCommandFromESI).ToList();
            var actual = GetEsiDefaultInitCommands();
            return origin.Count == actual.Count
                && actual.All(a => origin.Any(o => o.Index == a.Index && o.SubIndex == a.SubIndex && o.DependingSlot == a.DependingSlot));
        }

        /// <summary>A fresh list of the ESI's default commands; the slave's own list is not touched.</summary>
        public System.Collections.ObjectModel.Collection<InitCommand> GetEsiDefaultInitCommands()
        {
            var list = new System.Collections.ObjectModel.Collection<InitCommand>();
            AddEsiDefaultInitCommands(list);
            return list;
        }

        /// <summary>Fresh default commands of the module in each occupied slot, by slot index.</summary>
        public IDictionary<uint, IEnumerable<InitCommand>> GetModuleDefaultInitCommandCopy()
        {
            var result = new Dictionary<uint, IEnumerable<InitCommand>>();
            var device = GetWeakDevice();
            if (device?.DeviceInfo == null)
                return result;
            foreach (var slotItem in device.Slots.SlotInfoList.Where(x => x.Module != null))
            {
                var list = new List<InitCommand>();
                AddModuleDefaultInitCommand(slotItem.Index, device.Slots, slotItem, list);
                result[slotItem.Index] = list;
            }
            return result;
        }

        public string GetDefaultInitCommandValue(uint index, uint subIndex)
        {
            var device=GetWeakDevice();
            // 要是没有这个设备信息，默认0
            if (device?.DeviceInfo==null)
            {
                // A missing device or DeviceInfo gives "0" instead of an error, so callers always
                // get a display string.
                return "0";
            }
            string str = string.Empty;
            // 现在在用的，ObjectDictionary里只有属于自己的default
            var info = EsiReader.GetDeviceDefaultInitCmdInfo(device.DeviceInfo).FirstOrDefault(x => x.Item2?.Index == index && x.Item2?.SubIndex == subIndex);

            // 从现在数值转回list，再左移构成返回值传入构造函数
            // 或者发现array没有在ObjectDictionary
            if (info.Item2 == null)
            {
                if (info.Item1 != null)
                {
                    var ls = new List<string>();
                    foreach (byte oneByte in info.Item1.Data.Value)
                    {
                        ls.Add(oneByte.ToString("X"));
                        str += oneByte.ToString("X") + " ";
                    }
                    str = str.Trim(' ');
                }
                else if (device.Slots.SlotInfoList.Any())
                {
                    // 支持Module级别
                    // Module
                    foreach (var slotItem in device.Slots.SlotInfoList)
                    {
                        if (slotItem.Module != null)
                        {
                            // 通过插槽Id获取在DeviceBase里能找到的setting设置（精准到元素）
                            var ident = GetWeakDevice().OdImpl.GetModuleIdentBySlotIndex(slotItem.Index);
                            // If any module's identity cannot be found, "0" is returned at once,
                            // even when a later slot would have matched.
                            if (!ident.Result)
                            {
                                return "0";
                            }
                            var moduleDefaultInitCmd = EsiReader.GetModuleDefaultInitCmdInfo(GetWeakDevice().DeviceInfo, ident.ReturnValue);
                            // module中的定义固定按照Index=0x1600（2000，3000这样的）来讲
                            foreach (var item in moduleDefaultInitCmd)
                            {
                                if (item.Item2 != null)
                                {
                                    // 前提信息
                                    bool? initCmdSlotIndex = item.Item1.Index.DependOnSlot;
                                    bool? initCmdSlotGroup = item.Item1.Index.DependOnSlotGroup;
                                    // 计算偏移量
                                    uint offset = OffsetUtility.GetSlotPdoIndexOffset(
                                        slotItem.Index, 
                                        device.Slots.SlotPdoIncrement, 
                                        slotItem.SlotPdoIncrement,
                                        device.Slots.SlotGroupPdoIncrement ,
                                        slotItem.SlotGroupPdoIncrement
                                        , initCmdSlotIndex, initCmdSlotGroup);
                                    // 如果这是个SlotIndex的前提条件可以的话
                                    if ((uint)item.Item1.Index.Value + offset == index && item.Item2.SubIndex == subIndex)
                                    {
                                        // 数组值，直接当成string添加
                                        if (item.Item2.Info.ArrayIndexInfo.Any())
                                        {
                                            var ls = new List<string>();
                                            foreach (byte oneByte in item.Item1.Data.Value)
                                            {
                                                ls.Add(oneByte.ToString("X"));
                                                str += oneByte.ToString("X") + " ";
                                            }
                                            str = str.Trim(' ');
                                            break;
                                        }
                                        else
                                        {
                                            var dataRes= item.Item2.GetDisplayValue("0x" + item.Item1.Data.Value.First().ToString("X"), SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Decimal);
                                            if (!dataRes.Result )
                                            {
                                                str = item.Item2.GetDefaultValue();
                                                break;
                                            }
                                            str = dataRes.ReturnValue;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    //没在Node（2个都是）里找到默认值
                    return "0";
                }
            }
            // 1、已经有Value了（在device中的），2在module里的都适用
            // 找到Array
            else if (info.Item2.Info.ArrayIndexInfo.Any())
            {
                var ls = new List<string>();
                for (uint i = 0; i < info.Item1.Data.Value.Length; i++)
                {
                    ls.Add(info.Item1.Data.Value[i].ToString("X"));
                    str += info.Item1.Data.Value[i].ToString("X") + " ";
                }
                str = str.Trim(' ');
            }
            // 找到一个整合过的值
            else
            {
                var dataRes = info.Item2.GetDisplayValue("0x"+ info.Item1.Data.Value.First().ToString("X"), SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Decimal);
                if (dataRes.Result )
                {
                    str = dataRes.ReturnValue;
                }
                else
                {
                    str = info.Item2.GetDefaultValue();
                }
            }
            // If nothing matched in any module, this is the empty string, not "0".
            return str;
        }

        public void Dispose()
        {
            // This only reads the weak reference. Nothing is unsubscribed or released here.
            GetWeakDevice();
        }

        /// <summary>
        /// 根据ESI将所有的CO值设为默认
        /// </summary>
        private void SetAllCommandToEsiDefault()
        {
            // The list is cleared before the device check, so if the device is gone or has no
            // DeviceInfo the result is an empty list, not the old one.
            InitCommands.Clear();
            AddEsiDefaultInitCommands(InitCommands);
        }

        /// <summary>
        /// The init commands the ESI gives the device and the modules in its slots, in that order.
        /// </summary>
        private void AddEsiDefaultInitCommands(ICollection<InitCommand> target)
        {
            var device = GetWeakDevice();
            if (device?.DeviceInfo == null)
            {
                return;
            }
            // 添加设备相关
            // 设备相关的数据首先从ESI(ObjectDictionary.InitCmds已经没有设备相关定义了)中取得，然后转化成InitCommand
            #region
            //初始化指令列表
            // 处理设备相关的缺省值
            foreach (var info in EsiReader.GetDeviceDefaultInitCmdInfo(device.DeviceInfo))
            {
                InitCommand initCommand = null;
                var str = string.Empty;
                if (info.Item2 == null)
                {
                    // With no dictionary entry the raw data is kept as hex bytes, for example
                    // bytes 0x01 0xAB give items "1","AB". Here the command's own value is "0",
                    // but Value is set to the joined string further down.
                    if (info.Item1.Data.Value.Any())
                    {
                        var ls = new List<string>();
                        foreach (byte oneByte in info.Item1.Data.Value)
                        {
                            ls.Add(oneByte.ToString("X"));
                            str += oneByte.ToString("X") + " ";
                        }
                        str = str.Trim(' ');
                        initCommand = new InitCommandArray(info.Item1.Index, info.Item1.SubIndex, InitCommand.UserDefineDataType, "0", ModifySymbol.AddCommandFromESI, null, ls);
                    }
                    else
                    {
                        str = "0";
                        // Empty ESI data still makes a one-element array holding "0", so every ESI
                        // entry yields exactly one command.
                        initCommand = new InitCommandArray(info.Item1.Index, info.Item1.SubIndex, InitCommand.UserDefineDataType, "0", ModifySymbol.AddCommandFromESI, null, new List<string> { "0" });
                    }

                }
                else
                {
                    // Only the first data byte is passed for display. A multi-byte scalar default
                    // is shown from its first byte alone, and empty Data makes First() throw.
                    var dataRes = info.Item2.GetDisplayValue("0x" + info.Item1.Data.Value.First().ToString("X"), SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Decimal);
                    if (dataRes.Result)
                    {
                        str = dataRes.ReturnValue;
                    }
                    else
                    {
                        str = info.Item2.GetDefaultValue();
                    }
                    if (info.Item2.Info.EnumList.Any())
                    {

                        initCommand = new InitCommandEnum(info.Item1.Index, info.Item1.SubIndex, info.Item2.Type, str, ModifySymbol.AddCommandFromESI, null, info.Item2.Info.EnumList);
                    }
                    else if (info.Item2.Info.ArrayIndexInfo.Any())
                    {
                        var ls = new List<string>();
                        str = string.Empty;
                        for (uint i = 0; i < info.Item1.Data.Value.Length; i++)
                        {
                            ls.Add(info.Item1.Data.Value[i].ToString("X"));
                            // str is cleared before the loop, so for array entries the value
                            // holds only the hex bytes joined by spaces.
                            str += info.Item1.Data.Value[i].ToString("X") + " ";
                        }
                        str = str.Trim(' ');
                        initCommand = new InitCommandArray(info.Item1.Index, info.Item1.SubIndex, info.Item2.Type, str, ModifySymbol.AddCommandFromESI, null, ls, info.Item2.Info.ArrayBaseType);
                    }
                    else
                    {
                        initCommand = new InitCommand(info.Item1.Index, info.Item1.SubIndex, info.Item2.Type, str, ModifySymbol.AddCommandFromESI, null);
                    }
                }
                initCommand.Value = str;
                foreach (var transitionItem in info.Item1.TransitionList)
                {
                    var item = initCommand.TransitionList.FirstOrDefault(x => x.Transition == transitionItem);
                    if (item != null)
                    {
                        item.Checked = true;
                    }

                }
                // 添加到initCommands中
                target.Add(initCommand);
            }
            // Module
            foreach (var slotItem in device.Slots.SlotInfoList)
            {
                if (slotItem.Module != null)
                {
                    AddModuleDefaultInitCommand(slotItem.Index, device.Slots, slotItem, target);
                }
            }
            #endregion
        }

        private NodeInfo_ECAT_DeviceBase GetWeakDevice()
        {
            _weakDevice.TryGetTarget(out var device);
            return device;
        }
        private void AddModuleDefaultInitCommand(uint slotIndex, Slots slotGroup, SlotInfo slotInfo)
        {
            AddModuleDefaultInitCommand(slotIndex, slotGroup, slotInfo, InitCommands);
        }

        private void AddModuleDefaultInitCommand(uint slotIndex, Slots slotGroup, SlotInfo slotInfo, ICollection<InitCommand> target)
        {
            var ident = GetWeakDevice().OdImpl.GetModuleIdentBySlotIndex(slotIndex);
            if (!ident.Result)
            {
                return;
            }
            var moduleInitCmdInfo = EsiReader.GetModuleDefaultInitCmdInfo(GetWeakDevice().DeviceInfo, ident.ReturnValue);
            foreach (var info in moduleInitCmdInfo)
            {
                InitCommand initCommand = null;
                var str = string.Empty;

                // 基础信息
                uint baseIndex = (uint)info.Item1.Index.Value;
                // 前提信息
                bool? initCmdSlotIndex = info.Item1.Index.DependOnSlot;
                bool? initCmdSlotGroup = info.Item1.Index.DependOnSlotGroup;
                // 计算偏移量
                uint offset = OffsetUtility.GetSlotPdoIndexOffset(
                    slotIndex,
                    slotGroup.SlotPdoIncrement,
                    slotInfo.SlotPdoIncrement,
                    slotGroup.SlotGroupPdoIncrement,
                    slotInfo.SlotGroupPdoIncrement
                    , initCmdSlotIndex, initCmdSlotGroup);

                if (info.Item2 == null)
                {
                    if (info.Item1.Data.Value.Any())
                    {
                        var strLs = new List<string>();
                        foreach (byte oneByte in info.Item1.Data.Value)
                        {
                            strLs.Add(oneByte.ToString("X"));
                            str += oneByte.ToString("X") + " ";
                        }
                        str = str.Trim(' ');
                        initCommand = new InitCommandArray(baseIndex + offset, info.Item1.SubIndex, InitCommand.UserDefineDataType, str, ModifySymbol.AddCommandFromESI, slotIndex, strLs);
                    }
                    else
                    {
                        str = "0";
                        initCommand = new InitCommandArray(baseIndex + offset, info.Item1.SubIndex, InitCommand.UserDefineDataType, str, ModifySymbol.AddCommandFromESI, slotIndex, new List<string> { "0" });
                    }

                }
                else
                {
                    var dataRes = info.Item2.GetDisplayValue("0x" + info.Item1.Data.Value.First().ToString("X"), SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Decimal);
                    if (dataRes.Result)
                    {
                        str = dataRes.ReturnValue;
                    }
                    else
                    {
                        str = info.Item2.GetDefaultValue();
                    }

                    // module中的定义固定按照Index=0x1600（2000，3000这样的）来讲
                    if (info.Item2.Info.EnumList.Any())
                    {

                        initCommand = new InitCommandEnum(baseIndex + offset, info.Item1.SubIndex, info.Item2.Type, str, ModifySymbol.AddCommandFromESI, slotIndex, info.Item2.Info.EnumList);
                    }
                    else if (info.Item2.Info.ArrayIndexInfo.Any())
                    {
                        var strLs = new List<string>();
                        // Unlike the device path, module arrays take their element defaults from
                        // the dictionary, not from the ESI data bytes, and keep the ArrayIndexInfo
                        // order without sorting by key.
                        var ls = info.Item2.Info.ArrayIndexInfo.Select(x => x.Value.DefaultValue).ToList();
                        strLs.AddRange(ls);
                        str = string.Join(" ", ls);
                        initCommand = new InitCommandArray(baseIndex + offset, info.Item1.SubIndex, info.Item2.Type, str, ModifySymbol.AddCommandFromESI, slotIndex, strLs, info.Item2.Info.ArrayBaseType);
                    }
                    else
                    {
                        initCommand = new InitCommand(baseIndex + offset, info.Item1.SubIndex, info.Item2.Type, str, ModifySymbol.AddCommandFromESI, slotIndex);
                    }
                }
                // Value is set once more after construction so it always matches str, whatever the
                // constructors do with the value they were given.
                initCommand.Value = str;
                foreach (var transitionItem in info.Item1.TransitionList)
                {
                    var item = initCommand.TransitionList.FirstOrDefault(x => x.Transition == transitionItem);
                    if (item != null)
                    {
                        item.Checked = true;
                    }

                }
                // 添加到initCommands中;
                target.Add(initCommand);
            }
        }
        
        private void SlotHasModuleList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            uint slotIndex = 0;
            switch (e.Action)
            {
                // 加的时候，把他改成有值的状态
                case NotifyCollectionChangedAction.Add:
                    foreach (SlotInfo changedSlot in e.NewItems)
                    {
                        slotIndex = changedSlot.Index;
                    }
                    break;
                // 当是删除情况时，将新插槽内容全部归为空状态
                case NotifyCollectionChangedAction.Remove:
                    foreach (SlotInfo changedSlot in e.OldItems)
                    {
                        slotIndex = changedSlot.Index;
                    }
                    break;
                // 当执行更换模块时
                case NotifyCollectionChangedAction.Replace:
                    foreach (SlotInfo changedSlot in e.NewItems)
                    {
                        slotIndex = changedSlot.Index;
                    }
                    break;
                default:
                    // Move and Reset events are ignored, so a Reset of the slot list leaves the
                    // slot-bound commands as they are.
                    return;
            }
            // 获取插槽
            var currentSlot = GetWeakDevice().Slots.SlotInfoList.FirstOrDefault(x => x.Index == slotIndex);
            if (currentSlot == null)
            {
                return;
            }
            // 如果没有module的话，就把所有与相应插槽相关的这个删掉
            if (currentSlot.Module == null)
            {
                // The ToList snapshot is required: removing from InitCommands while enumerating
                // the live Where query would throw because the collection changed during
                // enumeration.
                foreach (var x in InitCommands.Where(x => x.DependingSlot.HasValue && x.DependingSlot.Value == slotIndex).ToList())
                {
                    InitCommands.Remove(x);
                }
            }
            // 有Module的话，就加回有值的版本
            else
            {
                // A module being added or replaced in the slot appends its ESI defaults. Commands
                // already tied to this slot are removed first, so no stale or duplicate entries
                // remain.
                foreach (var x in InitCommands.Where(x => x.DependingSlot.HasValue && x.DependingSlot.Value == slotIndex).ToList())
                {
                    InitCommands.Remove(x);
                }
                AddModuleDefaultInitCommand(currentSlot.Index, GetWeakDevice().Slots, currentSlot);
            }
        }
    }
}

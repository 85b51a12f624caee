/*
 * Models a rack as an ordered list of slots built from the device description looked up by device
 * id, and manages placing, finding and removing modules in those slots. The constructor's Parser
 * call fills the slot list once and also sets the rack's Name and Image; later calls index into
 * that list by position. Placement checks range, occupancy and the slot's supported module types,
 * takes a sync id from the shared counter and raises add events, while removal by slot or id
 * raises RemoveModuleNotify after the slot is cleared. State setters push state to modules or
 * notify listeners, and the CanAppend methods apply per-rack quantity and grouping rules.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;

namespace SolsaVel.Network.Structure
{
    // McIp與Switch不實作，單純Rack
    public class EntityRack : RackInfo, IEntityRackNotify
    {
        /// <summary>
        /// Slots in ascending description slot Id order; a slot's position in this list is the slot
        /// index used by every index-based method, and each slot holds at most one module.
        /// </summary>
        private readonly List<SlotInfo> _slotInfoList;

        /// <summary>
        /// Backing field for RackState; both constructors start it at Normal.
        /// </summary>
        private RackState _rackState;

        /// <summary>
        /// Main and backup low port states start Normal and report changes through
        /// RackPortStateChangedNotify.
        /// </summary>
        private LowPortState _mainLowPortState;

        private LowPortState _backupLowPortState;

        /// <summary>
        /// autoSyncId is stored and later incremented whenever a module with SyncId -1 is placed
        /// for real.
        /// </summary>
        public EntityRack(int deviceId, ReferenceInt autoSyncId, bool isRedundantRack = false)
        {
            AutoSyncId = autoSyncId;
            // The list must exist before Parser runs below, because Parser appends the slots to
            // it.
            _slotInfoList = new List<SlotInfo>();
            AddedFirstModuleNotify = new MyEventHandler<AddedFirstModuleEventArgs>();
            RemoveModuleNotify = new MyEventHandler<RemoveModuleEventArgs>();
            AddedModuleNotify = new MyEventHandler<AddedModuleEventArgs>();

            DeviceId = deviceId;
            // Parser also sets Name and Image as side effects; a null result leaves the rack with
            // no slots.
            DdfInfo = Parser(deviceId);
            _rackState = RackState.Normal;
            _mainLowPortState = LowPortState.Normal;
            _backupLowPortState = LowPortState.Normal;
            IsRedundantRack = isRedundantRack;
            ImageModeChangeNotify = new MyEventHandler();
            RackPortStateChangedNotify = new MyEventHandler<RackPortStateChangedEventArgs>();
        }

        /// <summary>
        /// Copy used by Clone: each slot is cloned and the image is drawn into a new Bitmap, while
        /// DdfInfo is the same reference; states reset to Normal and event handlers are new, so the
        /// source rack's subscribers are not carried over.
        /// </summary>
        private EntityRack(ReferenceInt autoSyncId, EntityRack entityRack)
        {
            AutoSyncId = autoSyncId;
            _slotInfoList = new List<SlotInfo>();
            AddedFirstModuleNotify = new MyEventHandler<AddedFirstModuleEventArgs>();
            RemoveModuleNotify = new MyEventHandler<RemoveModuleEventArgs>();
            AddedModuleNotify = new MyEventHandler<AddedModuleEventArgs>();
            foreach (SlotInfo x in entityRack.SlotInfoList)
            {
                _slotInfoList.Add(x.Clone());
            }

            Image = new Bitmap(entityRack.Image);
            Name = entityRack.Name;
            DeviceId = entityRack.DeviceId;
            DdfInfo = entityRack.DdfInfo;
            IsRedundantRack = entityRack.IsRedundantRack;
            _rackState = RackState.Normal;
            _mainLowPortState = LowPortState.Normal;
            _backupLowPortState = LowPortState.Normal;
            ImageModeChangeNotify = new MyEventHandler();
            RackPortStateChangedNotify = new MyEventHandler<RackPortStateChangedEventArgs>();
        }

        public IDdfInfo DdfInfo { get; }

        public IEnumerable<SlotInfo> SlotInfoList => _slotInfoList;

        /// <summary>
        /// The setter has no equality check, so each assignment rewrites every placed module's
        /// state (NoPower gives DeviceNoPower, Normal gives ONLINE, other values leave modules
        /// unchanged) and raises ImageModeChangeNotify.
        /// </summary>
        public RackState RackState
        {
            get => _rackState;
            set
            {
                _rackState = value;
                foreach (ModuleInfo module in GetModuleInfoList())
                {
                    if (_rackState == RackState.NoPower)
                    {
                        module.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.DeviceNoPower;
                    }
                    else if (_rackState == RackState.Normal)
                    {
                        module.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.ONLINE;
                    }
                }

                ImageModeChangeNotify.Invoke();
            }
        }

        /// <summary>
        /// Notifies only on an actual change, marking the event as the main port;
        /// BackupLowPortState mirrors this with IsMainPort false.
        /// </summary>
        public LowPortState MainLowPortState
        {
            get => _mainLowPortState;
            set
            {
                if (_mainLowPortState != value)
                {
                    _mainLowPortState = value;
                    RackPortStateChangedNotify.Invoke(new RackPortStateChangedEventArgs
                    {
                        RackId = Id,
                        IsMainPort = true,
                        PortState = _mainLowPortState
                    });
                }
            }
        }

        public LowPortState BackupLowPortState
        {
            get => _backupLowPortState;
            set
            {
                if (_backupLowPortState != value)
                {
                    _backupLowPortState = value;
                    RackPortStateChangedNotify.Invoke(new RackPortStateChangedEventArgs
                    {
                        RackId = Id,
                        IsMainPort = false,
                        PortState = _backupLowPortState
                    });
                }
            }
        }

        public MyEventHandler ImageModeChangeNotify { get; set; }

        public System.Drawing.Image Image { get; set; }

        public int DeviceId { get; private set; }

        public bool IsRedundantRack { get; private set; }

        public override string ShowName => Message.Rack;

        public MyEventHandler<AddedFirstModuleEventArgs> AddedFirstModuleNotify { get; set; }

        public MyEventHandler<RemoveModuleEventArgs> RemoveModuleNotify { get; set; }

        public MyEventHandler<AddedModuleEventArgs> AddedModuleNotify { get; set; }

        public MyEventHandler<RackPortStateChangedEventArgs> RackPortStateChangedNotify { get; set; }

        /// <summary>
        /// Occupied slots only, in slot order, as a new list each call.
        /// </summary>
        public override List<ModuleInfo> GetModuleInfoList()
        {
            return SlotInfoList.Where(x => x.ModuleInfo != null).Select(x => x.ModuleInfo).ToList();
        }

        /// <summary>
        /// Fails with an empty message when slotIndex is null or out of range, when the slot holds
        /// a module that is not Power (a Power occupant is replaced), or when the module's type is
        /// neither Others nor in the slot's supported list. With forReal false it only validates;
        /// otherwise it places the module and returns its Id.
        /// </summary>
        public MyResult<Guid> AddModuleToSlot(ModuleInfo module, int? slotIndex, bool forReal = true)
        {
            if (!slotIndex.HasValue)
            {
                return MyResult<Guid>.Failure(string.Empty);
            }

            if (!IsSlotInRange(slotIndex))
            {
                return MyResult<Guid>.Failure(string.Empty);
            }

            SlotInfo slotInfo = _slotInfoList[slotIndex.Value];

            if (slotInfo.ModuleInfo != null)
            {
                if (slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType !=
                    DetailModuleType.Power)
                {
                    return MyResult<Guid>.Failure(string.Empty);
                }
            }

            if (module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.Others
                && slotInfo.SupportModuleTypeList.All(x =>
                    x != module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType))
            {
                return MyResult<Guid>.Failure(string.Empty);
            }

            if (forReal)
            {
                // A SyncId of -1 marks a module without one; it takes the next value from
                // AutoSyncId, so a module that already has an id keeps it.
                if (module.SyncId.Value == -1)
                {
                    module.SyncId.Value = AutoSyncId.SafeIncrement();
                }

                // slotInfo is enough
                if (slotInfo.SupportModuleTypeList.Any(x =>
                    x == module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType) ||
                    module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType ==
                    DetailModuleType.Others)
                {
                    slotInfo.ModuleInfo = module;
                }
                else
                {
                    // find the available slot
                    slotInfo = _slotInfoList.FirstOrDefault(x =>
                        x.SupportModuleTypeList.Any(y =>
                            y == module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType) &&
                        x.ModuleInfo is null);

                    if (slotInfo != null)
                    {
                        slotInfo.ModuleInfo = module;
                    }
                }

                if (slotInfo != null)
                {
                    // Example: a main module that is not a group master, placed in a slot listing
                    // CPU, raises AddedFirstModuleNotify; a module in a slot listing any type
                    // besides CPU and the two PLC module types raises AddedModuleNotify; a slot
                    // listing only those three types raises neither.
                    bool isFirstModule = slotInfo.SupportModuleTypeList.Any(x => x == DetailModuleType.CPU)
                                         && module.IsMainModule && !module.IsGroupMaster;
                    bool isSecondModule =
                        slotInfo.SupportModuleTypeList.Any(x => x != DetailModuleType.CPU &&
                                                                x != DetailModuleType.PLC_Module_Module &&
                                                                x != DetailModuleType.PLC_Module_Other_Module);

                    if (isFirstModule)
                    {
                        AddedFirstModuleNotify.Invoke(new AddedFirstModuleEventArgs
                        {
                            RackId = Id,
                            ModuleId = module.Id,
                            IsRedundantRack = IsRedundantRack
                        });
                    }
                    else if (isSecondModule)
                    {
                        AddedModuleNotify.Invoke(new AddedModuleEventArgs
                        {
                            RackId = Id,
                            ModuleId = module.Id,
                            IsRedundantRack = IsRedundantRack
                        });
                    }
                }

                // 初始化Status
                if (RackState == RackState.NoPower)
                {
                    // Any rack state other than NoPower, not only Normal, leads to ONLINE in the
                    // branch below.
                    module.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.DeviceNoPower;
                }
                else
                {
                    module.Modulebase.FieldBus.HardwareConfiguration.ModuleState = ModuleState.ONLINE;
                }
            }
            else
            {
                // Dry run: nothing is assigned, no event fires, and the empty Guid marks the
                // result.
                return MyResult<Guid>.OK(default);
            }

            return MyResult<Guid>.OK(module.Id);
        }

        /// <summary>
        /// Stricter than AddModuleToSlot: any occupant, Power included, makes the slot unavailable,
        /// and an Others module qualifies only if the slot lists Others.
        /// </summary>
        public bool IsAvailableSlot(ModuleInfo module, int? slotIndex)
        {
            if (!slotIndex.HasValue)
            {
                return false;
            }

            if (!IsSlotInRange(slotIndex))
            {
                return false;
            }

            if (_slotInfoList[slotIndex.Value].ModuleInfo != null)
            {
                return false;
            }

            if (_slotInfoList[slotIndex.Value].SupportModuleTypeList.All(x =>
                x != module.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same rules as the module overload, applied to a bare module type.
        /// </summary>
        public bool IsAvailableSlot(DetailModuleType detailModuleType, int? slotIndex)
        {
            if (!slotIndex.HasValue)
            {
                return false;
            }

            if (!IsSlotInRange(slotIndex))
            {
                return false;
            }

            if (_slotInfoList[slotIndex.Value].ModuleInfo != null)
            {
                return false;
            }

            if (_slotInfoList[slotIndex.Value].SupportModuleTypeList.All(x => x != detailModuleType))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The empty Guid is never matched and gives null; otherwise the first occupied slot whose
        /// module has that Id supplies the result, or null.
        /// </summary>
        public override ModuleInfo GetModuleInfoById(Guid moduleId)
        {
            if (moduleId == default)
            {
                return null;
            }

            return SlotInfoList.Where(x => x.ModuleInfo != null)
                .ToList()
                .FirstOrDefault(x => x.ModuleInfo.Id == moduleId)?.ModuleInfo;
        }

        /// <summary>
        /// An out-of-range index and an empty slot both give null.
        /// </summary>
        public ModuleInfo GetModuleInfoBySlotIndex(int slotIndex)
        {
            SlotInfo slotInfo = GetSlotInfo(slotIndex);

            return slotInfo?.ModuleInfo;
        }

        /// <summary>
        /// Indices of every empty slot that lists the module's type, ascending; empty list when
        /// none qualify.
        /// </summary>
        public List<int> GetAvailableSlotList(ModuleInfo module)
        {
            List<int> availableSlotList = new List<int>();

            for (int i = 0; i < _slotInfoList.Count; i++)
            {
                if (IsAvailableSlot(module, i))
                {
                    availableSlotList.Add(i);
                }
            }

            return availableSlotList;
        }

        public List<int> GetAvailableSlotList(int deviceId)
        {
            // The type is resolved from the description by device id before the slots are scanned.
            DetailModuleType detailModuleType =
                DiaReader.GetDetailModuleTypeByDiaDeviceId(deviceId, false);
            List<int> availableSlotList = new List<int>();

            for (int i = 0; i < _slotInfoList.Count; i++)
            {
                if (IsAvailableSlot(detailModuleType, i))
                {
                    availableSlotList.Add(i);
                }
            }

            return availableSlotList;
        }

        /// <summary>
        /// The result equals IsAvailableSlot for the same arguments, so occupied slots are
        /// rejected.
        /// </summary>
        public bool CanAddModuleToSlot(int? slotIndex, ModuleInfo module)
        {
            if (!slotIndex.HasValue)
            {
                return false;
            }

            if (slotIndex < 0 || slotIndex >= _slotInfoList.Count)
            {
                return false;
            }

            return IsAvailableSlot(module, slotIndex);
        }

        public int GetSlotSize()
        {
            return _slotInfoList.Count;
        }

        /// <summary>
        /// Unlike the other index methods, an out-of-range index throws IndexOutOfRangeException
        /// instead of returning false.
        /// </summary>
        public bool RemoveModuleBySlot(int slotIndex)
        {
            if (!IsSlotInRange(slotIndex))
            {
                throw new IndexOutOfRangeException();
            }

            // An empty slot counts as success and raises no event.
            if (_slotInfoList[slotIndex].ModuleInfo is null)
            {
                return true;
            }

            Guid moduleId = _slotInfoList[slotIndex].ModuleInfo.Id;
            // A module holding the empty Guid stays in place and the call reports failure.
            if (moduleId == default)
            {
                return false;
            }

            SlotInfo slotInfo = SlotInfoList.ToList()[slotIndex];
            if (slotInfo == null)
            {
                return true;
            }

            // Event data is built before clearing because it reads the module's SyncId; handlers
            // run with the slot already empty.
            RemoveModuleEventArgs eventArgs = new RemoveModuleEventArgs(Id, moduleId, slotIndex,
                slotInfo.ModuleInfo.SyncId.Value, IsRedundantRack);
            slotInfo.ModuleInfo = null;
            RemoveModuleNotify.Invoke(eventArgs);

            return true;
        }

        /// <summary>
        /// Clears every module that is neither a main module nor a Power type, raises no
        /// RemoveModuleNotify, and always returns true.
        /// </summary>
        public bool RemoveAllModuleWithoutCPUandPower()
        {
            foreach (SlotInfo slotInfo in _slotInfoList)
            {
                if (slotInfo != null && slotInfo.ModuleInfo != null)
                {
                    if (!slotInfo.ModuleInfo.IsMainModule &&
                        slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType !=
                        DetailModuleType.Power)
                    {
                        slotInfo.ModuleInfo = null;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The empty Guid gives false; an id found in no slot gives true, as nothing is left to
        /// remove; otherwise the slot is cleared and RemoveModuleNotify fires with its index.
        /// </summary>
        public override bool RemoveModuleByModuleId(Guid moduleId)
        {
            if (moduleId == default)
            {
                return false;
            }

            SlotInfo slotInfo = SlotInfoList.Where(x => x.ModuleInfo != null)
                .FirstOrDefault(x => x.ModuleInfo.Id == moduleId);

            if (slotInfo == null)
            {
                return true;
            }

            var slotIndex = SlotInfoList.ToList().IndexOf(slotInfo);
            RemoveModuleEventArgs eventArgs = new RemoveModuleEventArgs(Id, moduleId, slotIndex,
                slotInfo.ModuleInfo.SyncId.Value, IsRedundantRack);
            slotInfo.ModuleInfo = null;
            RemoveModuleNotify.Invoke(eventArgs);

            return true;
        }

        /// <summary>
        /// Fails only when redundant mode is on, the rack already holds a main module, and prodCode
        /// is not one of the listed codes; every other case is OK.
        /// </summary>
        public MyResult CanAppendModuleInEnableRedundantMode(string prodCode, bool isEnableRedundantMode)
        {
            bool IsRestrictionNioModuleInRedundantMode(string productCode)
            {
                return productCode == "0x000000005881" ||
                       productCode == "0x000000005882" || productCode == "0x000000005841"
                       || productCode == "0x000000005842";
            }

            bool isRackAlreadyAddedCpu = _slotInfoList.FirstOrDefault(x => x.ModuleInfo != null &&
                                                                           x.ModuleInfo.IsMainModule) != null;

            if (isRackAlreadyAddedCpu && isEnableRedundantMode && !IsRestrictionNioModuleInRedundantMode(prodCode))
            {
                return MyResult.Failure(Message.AddModuleToMainRackInRedundantModeError);
            }

            return MyResult.OK();
        }

        /// <summary>
        /// A null restriction is accepted. With a main module on the rack, Extend-group modules are
        /// refused; without one, Main-group modules are refused. The message includes deviceName
        /// when one is given.
        /// </summary>
        public MyResult CanAppendModuleByInstallRestriction(IInstallRestrictions installRestriction,
            string deviceName = null)
        {
            if (installRestriction is null)
            {
                return MyResult.OK();
            }

            if (_slotInfoList.FirstOrDefault(x => x.ModuleInfo != null && x.ModuleInfo.IsMainModule) != null)
            {
                if (installRestriction.SupportGroup == ModuleSupportGroup.Extend)
                {
                    if (deviceName == null)
                    {
                        return MyResult.Failure(Message.ModuleCanOnlyBePlacedInTheRemoteGroup);
                    }

                    return MyResult.Failure(string.Format(Message.ModuleCanOnlyBePlacedInTheRemoteGroupWithDeviceName,
                        deviceName));
                }

                return MyResult.OK();
            }

            if (installRestriction.SupportGroup == ModuleSupportGroup.Main)
            {
                if (deviceName == null)
                {
                    return MyResult.Failure(Message.ModuleCanOnlyBePlacedInTheMainGroup);
                }

                return MyResult.Failure(
                    string.Format(Message.ModuleCanOnlyBePlacedInTheMainGroupWithDeviceName, deviceName));
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Only codes in the listed set are checked: the candidate counts as one and each placed
        /// listed module adds one, so with 8 already placed the count reaches 9 and the call fails,
        /// allowing at most 8 per rack.
        /// </summary>
        public MyResult CanAppendModuleByEmcRuleRestriction(string prodCode)
        {
            int count = 0;

            bool IsEmcModule(string productCode)
            {
                if (productCode == "0x0000000060C3" || productCode == "0x0000000060C4" ||
                    productCode == "0x0000000060C5")
                {
                    return true;
                }

                return false;
            }

            if (IsEmcModule(prodCode))
            {
                count++;
            }
            else
            {
                return MyResult.OK();
            }

            foreach (SlotInfo slotInfo in SlotInfoList)
            {
                if (slotInfo.ModuleInfo != null && IsEmcModule(slotInfo.ModuleInfo.Modulebase.FieldBus
                        .HardwareConfiguration.DdfInfo.Basic.Device.ProdCode))
                {
                    count++;
                }
            }

            if (count > 8)
            {
                return MyResult.Failure(
                    string.Format(Message.LimitRackEmcModuleQuantity, 8));
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Counts network-type modules other than the listed codes, including the candidate when it
        /// qualifies. A candidate that does not qualify still goes through the scan, so a rack
        /// already holding more than 8 refuses any module.
        /// </summary>
        public MyResult CanAppendModuleByNioRuleRestriction(DetailModuleType detailModuleType, string prodCode)
        {
            int count = 0;

            bool IsScmModule(string productCode)
            {
                if (productCode == "0x000000005841" ||
                    productCode == "0x000000005842")
                {
                    return true;
                }

                return false;
            }

            if (detailModuleType == DetailModuleType.PLC_Module_Network && !IsScmModule(prodCode))
            {
                count++;
            }

            foreach (SlotInfo slotInfo in SlotInfoList)
            {
                if (slotInfo.ModuleInfo != null)
                {
                    string prodCodeForSlotInfo =
                        slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode;
                    DetailModuleType detailModuleTypeForSlotInfo =
                        slotInfo.ModuleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType;

                    if (!IsScmModule(prodCodeForSlotInfo) &&
                        detailModuleTypeForSlotInfo == DetailModuleType.PLC_Module_Network)
                    {
                        count++;
                    }
                }
            }

            if (count > 8)
            {
                return MyResult.Failure(
                    string.Format(Message.LimitRackNioModuleQuantity, 8));
            }

            return MyResult.OK();
        }

        /// <summary>
        /// A null or out-of-range index gives null instead of throwing.
        /// </summary>
        public SlotInfo GetSlotInfo(int? slotIndex)
        {
            if (!IsSlotInRange(slotIndex))
            {
                return null;
            }

            return _slotInfoList[slotIndex.Value];
        }

        /// <summary>
        /// Index of the first slot holding a module with that Id, or null.
        /// </summary>
        public int? GetSlotIndex(Guid moduleId)
        {
            for (int i = 0; i < _slotInfoList.Count; i++)
            {
                if (_slotInfoList[i].ModuleInfo != null && _slotInfoList[i].ModuleInfo.Id == moduleId)
                {
                    return i;
                }
            }

            return null;
        }

        /// <summary>
        /// T must be a type EntityRack converts to, or the cast through object throws
        /// InvalidCastException; the copy uses the given counter, not this rack's.
        /// </summary>
        public override T Clone<T>(ReferenceInt autoSyncId)
        {
            return (T) (object) new EntityRack(autoSyncId, this);
        }

        /// <summary>
        /// Name is set first; with no description for the id it returns null before Image is set,
        /// and no slots are created.
        /// </summary>
        private IDdfInfo Parser(int diaDeviceId)
        {
            Name = DiaReader.GetRackName(diaDeviceId);

            IDdfInfo ddfInfo = DiaReader.GetDdfInfos(diaDeviceId, true).FirstOrDefault();
            if (ddfInfo == null)
            {
                return null;
            }

            Image = DiaReader.GetProductListIcon(diaDeviceId, Name);

            // Slots are added in ascending Id order, so a list index equals the slot Id only when
            // Ids run from 0 without gaps.
            foreach (var slot in ddfInfo.UserDefine.PLC.SlotList.OrderBy(x => x.Id))
            {
                SlotInfo slotInfo = new SlotInfo();
                slotInfo.SupportModuleTypeList.AddRange(slot.TypeList);

                int cellSize = 22;
                int rackHeight = 65;

                int initX = 12; // N Type
                // R type needs both a Name containing "R" and ProdFuncName equal to
                // PLC_DEVICE_Powerrack; otherwise the N offset of 12 applies.
                if (Name.Contains("R") && ddfInfo.Product.ProductInformation.ProdFuncName ==
                    DetailModuleType.PLC_DEVICE_Powerrack)
                {
                    // R Type
                    initX = 16;
                }

                // Example: slot Id 3 gives x = 12 + 3 * 22 = 78 on an N type rack and 16 + 66 = 82
                // on an R type; every slot rect is 22 wide and 65 high at y 0.
                var x = initX + slot.Id * cellSize;
                int y = 0;

                slotInfo.SlotSize = new Rect(x, y, cellSize, rackHeight);
                slotInfo.DefaultModuleId = slot.ModuleId;
                _slotInfoList.Add(slotInfo);
            }

            return ddfInfo;
        }

        /// <summary>
        /// Accepts 0 through Count - 1; null counts as out of range.
        /// </summary>
        private bool IsSlotInRange(int? slotIndex)
        {
            if (!slotIndex.HasValue)
            {
                return false;
            }

            if (slotIndex < 0 || slotIndex >= _slotInfoList.Count)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Immutable payload for RemoveModuleNotify, carrying the slot index and the module's sync id
    /// read before the slot was cleared.
    /// </summary>
    public sealed class RemoveModuleEventArgs : EventArgs
    {
        public RemoveModuleEventArgs(Guid rackId, Guid moduleId, int? slotIndex, int? syncId,
            bool isRedundantRack = false)
        {
            RackId = rackId;
            ModuleId = moduleId;
            SlotIndex = slotIndex;
            SyncId = syncId;
            IsRedundantRack = isRedundantRack;
        }

        public Guid RackId { get; }

        public Guid ModuleId { get; }

        public int? SlotIndex { get; }

        public int? SyncId { get; }

        public bool IsRedundantRack { get; }
    }

    public sealed class InsertedModuleEventArgs : EventArgs
    {
        public Guid RackId { get; set; }

        public Guid SrcModuleId { get; set; }

        public Guid DstModuleId { get; set; }

        public AppendDirection Direction { get; set; }
    }

    /// <summary>
    /// Unlike the Guid-keyed payloads here, this one identifies modules and rack by nullable ints.
    /// </summary>
    public sealed class MovedModuleEventArgs : EventArgs
    {
        public int? SrcModuleId { get; set; }
        public int? DstRackId { get; set; }
        public int? DstModuleId { get; set; }
        public ModulePosition Direction { get; set; }
    }

    public sealed class AppendedModuleEventArgs : EventArgs
    {
        public Guid RackId { get; set; }

        public Guid ModuleId { get; set; }

        public AppendDirection Direction { get; set; }
    }

    /// <summary>
    /// Payload for AddedFirstModuleNotify, raised when a main module that is not a group master
    /// lands in a slot listing CPU.
    /// </summary>
    public sealed class AddedFirstModuleEventArgs : EventArgs
    {
        public Guid RackId { get; set; }

        public Guid ModuleId { get; set; }

        public bool IsRedundantRack { get; set; }
    }
}

/*
 * Models a function card box for one controller module mode as a list of FunctionCardSlot entries,
 * one per physical port that lists function cards, kept consistent with the box type. Port data
 * comes from the description file's user-defined PLC mode that matches the module mode, read
 * through GetModeInformation on each call. ChangeBoxType and AddFunctionCardSlot rebuild or edit
 * the slot list first and only then raise SlotChangedNotify, so handlers see the new state. A box
 * with a dedicated slot type gets one slot on the port carrying that module, and one dedicated
 * type also gets an AsFFTP01 object.
 */
namespace SolsaVel.Network.DeviceBase
{
    using SolsaVel.Common.Interface.DescriptionFile;
    using SolsaVel.Common.Utility;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Appearance;
    using SolsaVel.Define.Enum;
    using SolsaVel.Define.Protocol.HWCONFIG;
    using SolsaVel.Define.Protocol.HWCONFIG.MappingTable;
    using SolsaVel.DescriptionFile.Manager;
    using SolsaVel.Network.DeviceBase.Properties;
    using SolsaVel.ProjectFile.V0008;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    public sealed class FunctionCardBox : IFunctionCardBox
    {
        /// <summary>
        /// Live slot list: ChangeBoxType replaces it as a whole and AddFunctionCardSlot edits it in
        /// place, and FunctionCardSlotList hands out this same instance rather than a copy.
        /// </summary>
        private List<FunctionCardSlot> _functionCardSlotList;

        private readonly ModuleMode _moduleMode;
        private readonly IDdfInfo _ddfInfo;
        /// <summary>
        /// Stays null unless the dedicated slot type equals the one value checked in
        /// CreateAsFFTP01ForDedicatedSlot and the device lookup succeeds; ChangeBoxType resets it
        /// to null before rebuilding.
        /// </summary>
        private AsFFTP01 _asFFTP01;

        // ------------------------ constructor ------------------------ //

        public FunctionCardBox(FunctionCardBoxType functionCardBoxType, ModuleMode moduleMode, IDdfInfo ddfInfo)
        {
            // Both fields must be set before the slot list is built, because
            // GetFunctionCardSlotByFunctionCardBox reads them through GetModeInformation.
            this._moduleMode = moduleMode;
            this._ddfInfo = ddfInfo;

            this.SlotChangedNotify = new MyEventHandler<SlotChangedEventArgs>();

            this.Type = functionCardBoxType;
            // Building the list can throw: NotImplementedException for a non-AsFEN01 box without a
            // dedicated slot type, InvalidOperationException when no port carries the dedicated
            // module, or the FunctionCardSlot constructor's exception when the card's device id is
            // not found.
            this._functionCardSlotList = this.GetFunctionCardSlotByFunctionCardBox(functionCardBoxType);

            // Unlike ChangeBoxType, the constructor raises no SlotChangedNotify event for the
            // initial slots.
            this.CreateAsFFTP01ForDedicatedSlot(FunctionCardMap.GetDedicatedSlotByBox(functionCardBoxType));
        }

        // ------------------------ Property ------------------------ //

        public FunctionCardBoxType Type { get; private set; }

        public IEnumerable<FunctionCardSlot> FunctionCardSlotList
        {
            get
            {
                return this._functionCardSlotList;
            }
        }

        public MyEventHandler<SlotChangedEventArgs> SlotChangedNotify { get; set; }

        public Bitmap Image
        {
            get
            {
                // AsFPFN03 reuses the AsFEN02 picture, and any type without its own case, None
                // included, falls back to the AsFEN01 picture.
                switch (this.Type)
                {
                    case FunctionCardBoxType.AsFEN01:
                        return Resources.as_fen01_44x150;
                    case FunctionCardBoxType.AsFEN02:
                        return Resources.as_fen02_44x150;
                    case FunctionCardBoxType.AsFPFN02:
                        return Resources.as_fpfn02_44x150;
                    case FunctionCardBoxType.AsFOPC02:
                        return Resources.as_fopc02_44x150;
                    case FunctionCardBoxType.AsFFTP01:
                        return Resources.as_fftp01_44x150;

                    case FunctionCardBoxType.AsFPFN03:
                        return Resources.as_fen02_44x150;

                    default:
                        return Resources.as_fen01_44x150;
                }
            }
        }

        public AsFFTP01 AsFFTP01
        {
            get { return this._asFFTP01; }
        }

        // ------------------------ Public method ------------------------ //

        public void ChangeBoxTypeToFitCard(FunctionCardSlotType slotType)
        {
            // The map decides which box type the card needs; the box is rebuilt only when that
            // type differs from the current one.
            FunctionCardBoxType boxFitsSlot = FunctionCardMap.GetBoxFitsSlot(slotType);
            if (Type != boxFitsSlot)
            {
                ChangeBoxType(boxFitsSlot);
            }
        }

        private void CreateAsFFTP01ForDedicatedSlot(FunctionCardSlotType dedicatedSlotType)
        {
            // Only one dedicated slot type, compared by its raw integer value, gets an AsFFTP01;
            // for every other type _asFFTP01 is left as it is.
            if ((int)dedicatedSlotType == 33554698)
            {
                // #748749
                MyResult<int> result = DiaReader.GetDiaDeviceIdByProdCode("0x00000200010A");
                // If the product code is not found, no AsFFTP01 is created and the property keeps
                // returning null.
                if (result.Result)
                {
                    _asFFTP01 = new AsFFTP01(result.ReturnValue, false, false, RoughProductSeries.CX2);
                }
            }
        }

        public void ChangeBoxType(FunctionCardBoxType functionCardBoxType)
        {
            // 和現在相同型態時直接離開
            if (Type == functionCardBoxType)
            {
                return;
            }

            // 改變Box型態 (clear function card spot的狀態)
            Type = functionCardBoxType;
            // The list is rebuilt before any event fires, so SlotChangedNotify handlers read the
            // new slots; the previous FunctionCardSlot objects are dropped.
            _functionCardSlotList = GetFunctionCardSlotByFunctionCardBox(functionCardBoxType);

            _asFFTP01 = null;

            if (functionCardBoxType == FunctionCardBoxType.AsFEN01)
            {
                // Both notifications below need at least one port with function cards, since First
                // and Last throw InvalidOperationException on an empty sequence; with a single
                // such port, that port is reported twice.
                var ethernetPortList = GetModeInformation().PhysicalPortList.Where(x => x.FunctionCardList.Any());

                // Switching to AsFEN01 reports the first and last card ports, in port-list order
                // rather than sorted by id, as emptied (None).
                SlotChangedNotify.Invoke(new SlotChangedEventArgs
                {
                    FunctionCardPhysicalPortId = ethernetPortList.First().Id,
                    FunctionCardSlotType = FunctionCardSlotType.None
                });

                SlotChangedNotify.Invoke(new SlotChangedEventArgs
                {
                    FunctionCardPhysicalPortId = ethernetPortList.Last().Id,
                    FunctionCardSlotType = FunctionCardSlotType.None
                });

                return;
            }

            FunctionCardSlotType dedicatedSlotType = FunctionCardMap.GetDedicatedSlotByBox(functionCardBoxType);

            // A None result here means the slot list came out empty (box None or no card ports),
            // because GetFunctionCardSlotByFunctionCardBox throws for any other box without a
            // dedicated slot type.
            if (dedicatedSlotType == FunctionCardSlotType.None)
            {
                return;
            }

            CreateAsFFTP01ForDedicatedSlot(dedicatedSlotType);

            var rs422PortList = (from x in GetModeInformation().PhysicalPortList
                                 where x.FunctionCardList.Any()
                                 select x);

            // Format X gives upper-case hex without leading zeros, e.g. 266 becomes "0x10A"; the
            // ModuleID text must match exactly, so "0x010A" or "0x10a" would not match.
            string cardSlotTypeHexString = "0x" + ((int)dedicatedSlotType).ToString("X");
            var specialRs422PortList = rs422PortList.Where(x => x.FunctionCardList.Any(y => y.ModuleID == cardSlotTypeHexString));

            // Only the first port carrying the dedicated module is announced, which is the port of
            // the single slot built for it.
            SlotChangedNotify.Invoke(new SlotChangedEventArgs
            {
                FunctionCardPhysicalPortId = specialRs422PortList.First().Id,
                FunctionCardSlotType = dedicatedSlotType
            });
        }

        // #585737
        public bool AddFunctionCardSlot(int functionCardPhysicalPortId, FunctionCardSlotType slotType)
        {
            // An id missing from the port list makes FirstOrDefault return null and the
            // FunctionCardList access throw NullReferenceException, so callers must pass an
            // existing port id.
            var functionCardList = GetModeInformation().PhysicalPortList.FirstOrDefault(x => x.Id == functionCardPhysicalPortId).FunctionCardList;

            // 檢查卡片是否允許放在該Port
            if (!GetFunctionCardSlotTypeList(functionCardList).Any(x => x == slotType) && slotType != FunctionCardSlotType.None)
            {
                // Rejected when the port does not list this card type; allowed types are the
                // port's ModuleIDs parsed as hex, and None is always accepted so a slot can be
                // emptied.
                return false;
            }

            // 如果相同type未改變，直接離開
            if (_functionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == functionCardPhysicalPortId)?.Type == slotType)
            {
                // Reached when the port's slot already has this type, so true comes back without
                // an event; a port with no slot gives null there, which never equals slotType, so
                // the code falls through.
                return true;
            }

            // Replaced rather than updated: the old entry is removed and a new one appended, so
            // list order follows insertion, and readers that need an order sort by PhysicalPortId.
            RemoveFunctionCardSlot(functionCardPhysicalPortId);

            // The FunctionCardSlot constructor throws for a card type whose device id is not
            // found; by then the old slot is already removed and no event is raised.
            _functionCardSlotList.Add(new FunctionCardSlot(slotType, functionCardPhysicalPortId));

            SlotChangedNotify.Invoke(new SlotChangedEventArgs
            {
                FunctionCardPhysicalPortId = functionCardPhysicalPortId,
                FunctionCardSlotType = slotType
            });

            return true;
        }

        public List<FunctionCardSlot> GetFunctionCardSlotByFunctionCardBox(FunctionCardBoxType functionCardBoxType)
        {
            // Returns a fresh list on each call; the constructor and ChangeBoxType store it as the
            // box's live list.
            if (functionCardBoxType == FunctionCardBoxType.None)
            {
                return new List<FunctionCardSlot>();
            }

            // Only ports that list at least one function card can hold a slot.
            IEnumerable<IPhysicalPort> rs422PortList = from x in GetModeInformation().PhysicalPortList
                                                 where x.FunctionCardList.Any()
                                                 select x;

            if (!rs422PortList.Any())
            {
                return new List<FunctionCardSlot>();
            }

            if (functionCardBoxType == FunctionCardBoxType.None)
            {
                return new List<FunctionCardSlot>();
            }

            // AsFEN01 has no dedicated card, so it gets one empty slot per card port; e.g. two
            // card ports give two None slots.
            if (functionCardBoxType == FunctionCardBoxType.AsFEN01)
            {
                var list = new List<FunctionCardSlot>();
                foreach (var item in rs422PortList)
                {
                    list.Add(new FunctionCardSlot(FunctionCardSlotType.None, item.Id));
                }
                return list;
            }

            FunctionCardSlotType dedicatedSlotType = FunctionCardMap.GetDedicatedSlotByBox(functionCardBoxType);
            // Any other box type must map to a dedicated slot type, otherwise this throws.
            if (dedicatedSlotType == FunctionCardSlotType.None)
            {
                throw new NotImplementedException();
            }

            string cardSlotTypeHexString = "0x" + ((int)dedicatedSlotType).ToString("X");
            // Uses the same exact text match as ChangeBoxType, and First throws if no port carries
            // the dedicated module.
            rs422PortList = rs422PortList.Where(x => x.FunctionCardList.Any(y => y.ModuleID == cardSlotTypeHexString));

            return new List<FunctionCardSlot>
            {
                new FunctionCardSlot(dedicatedSlotType, rs422PortList.First().Id)
            };
        }

        // #734247
        public int? GetFunctionCardPortId(FunctionCardBoxSlot functionCardBoxSlot)
        {
            // A box whose controller has no function card port holds no slot: no port either.
            if (Type == FunctionCardBoxType.None || !_functionCardSlotList.Any())
            {
                return null;
            }

            // FunctionCardSlot1 picks the slot on the lowest port id and every other value picks
            // the highest; e.g. slots on ports 5 and 3 give 3 for slot 1 and 5 otherwise, and a
            // single slot gives its port for both.
            if (functionCardBoxSlot == FunctionCardBoxSlot.FunctionCardSlot1)
            {
                return _functionCardSlotList.OrderBy(x => x.PhysicalPortId).First().PhysicalPortId;
            }

            return _functionCardSlotList.OrderBy(x => x.PhysicalPortId).Last().PhysicalPortId;
        }

        // #734247
        public ushort? GetFunctionCardNo(FunctionCardBoxSlot functionCardBoxSlot)
        {
            // Unlike GetFunctionCardPortId there is no empty-list check, so a non-None box with no
            // slots makes First or Last throw.
            if (Type == FunctionCardBoxType.None)
            {
                return null;
            }

            FunctionCardSlotType type;
            if (functionCardBoxSlot == FunctionCardBoxSlot.FunctionCardSlot1)
            {
                type = _functionCardSlotList.OrderBy(x => x.PhysicalPortId).First().Type;
            }
            else
            {
                type = _functionCardSlotList.OrderBy(x => x.PhysicalPortId).Last().Type;
            }

            // An empty slot holds no card and so has no card number.
            if (type == FunctionCardSlotType.None)
            {
                return null;
            }

            int moduleId = (int)type;

            // ModuleID is compared here as a number after hex parsing, so "0x010A" and "0x10A"
            // both match 266; the first matching card across all ports supplies CardNo, and null
            // comes back when none matches.
            return GetModeInformation().PhysicalPortList.SelectMany(x => x.FunctionCardList).FirstOrDefault(y => y.ModuleID.ConvertHexStringToInt32() == moduleId)?.CardNo;
        }

        /// <summary>
        /// The parameter holds a physical port id, not a list position; only the first slot on that
        /// port is removed, and a port without a slot leaves the list unchanged.
        /// </summary>
        private void RemoveFunctionCardSlot(int functionCardSlotIndex)
        {
            var item = _functionCardSlotList.FirstOrDefault(x => x.PhysicalPortId == functionCardSlotIndex);
            if (item == null)
            {
                return;
            }

            _functionCardSlotList.Remove(item);
        }

        /// <summary>
        /// 取得目前作業系統模式 
        /// </summary>
        /// <returns>作業系統資訊</returns>
        private IMode GetModeInformation()
        {
            // Returns null when no mode matches, and every caller dereferences the result
            // directly, so the description file must define this box's module mode.
            return _ddfInfo.UserDefine.PLC.ModeList.FirstOrDefault(x => x.ModuleMode == _moduleMode);
        }

        private List<FunctionCardSlotType> GetFunctionCardSlotTypeList(IReadOnlyList<IFunctionCard> functionCardList)
        {
            var result = new List<FunctionCardSlotType>();
            foreach (var functionCard in functionCardList)
            {
                // The parsed integer is cast straight to the enum, so a ModuleID with no named
                // enum member still yields a value, which AddFunctionCardSlot compares by its
                // integer value.
                var type = (FunctionCardSlotType)functionCard.ModuleID.ConvertHexStringToInt32();
                result.Add(type);
            }

            return result;
        }
    }
}

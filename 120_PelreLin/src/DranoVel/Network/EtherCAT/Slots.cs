/*
 * Models the slots of a device taken from its slot description and tracks which module sits in
 * each slot. The public constructor builds one SlotInfo per described slot, inserts the slot's
 * default module where one exists, and records which module idents and classes each slot accepts.
 * Modules are added through AddModuleToAssignSlot, which applies the analog/digital count limits
 * of Restriction when one is set before handing off to AddModuleToSlot. They are removed through
 * RemoveModuleToSlot. _slotList holds every slot, while SlotHasModuleList holds only occupied
 * slots, and the add and remove methods update both together.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Collections.Generic;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using Language = SolsaVel.Language;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public class Slots
    {
        public Slots(EsiSlotInformation esiSlotInformation, ModuleRestriction moduleRestriction)
        {
            this.EsiSlotInformation = esiSlotInformation;
            this.Restriction = moduleRestriction;
            // Device-wide increments are copied from the description here; the per-slot increments
            // are set on each SlotInfo below.
            this.SlotGroupPdoIncrement = this.EsiSlotInformation.SlotGroupPdoIncrement;
            this.SlotGroupIndexIncrement = this.EsiSlotInformation.SlotGroupIndexIncrement;
            this.SlotIndexIncrement = this.EsiSlotInformation.SlotIndexIncrement;
            this.SlotPdoIncrement = this.EsiSlotInformation.SlotPdoIncrement;
            this.SlotHasModuleList = new ObservableCollectionEx<SlotInfo>();
            int nSlotCount = this.EsiSlotInformation.SlotList.Count;
            this._slotList = new SlotInfo[nSlotCount];
            for (int i = 0; i < nSlotCount; i++)
            {
                EsiDeviceSlotInfo esiDeviceSlotInfo = this.EsiSlotInformation.SlotList[i];
                var slot = new SlotInfo(esiDeviceSlotInfo.Index, esiDeviceSlotInfo.SlotName, esiDeviceSlotInfo.SlotImage)
                {
                    MinInstances = esiDeviceSlotInfo.MinInstances,
                    SlotGroupPdoIncrement = esiDeviceSlotInfo.SlotGroupPdoIncrement,
                    SlotPdoIncrement = esiDeviceSlotInfo.SlotPdoIncrement,
                    SlotGroup = esiDeviceSlotInfo.SlotGroup,
                    SlotIndexIncrement = esiDeviceSlotInfo.SlotIndexIncrement,
                    SlotGroupIndexIncrement = esiDeviceSlotInfo.SlotGroupIndexIncrement
                };
                // The same Module instance becomes both the current and the default module, and
                // the slot is listed as occupied, so a newly built device starts with its defaults
                // inserted. Slots without a default start empty.
                if (esiDeviceSlotInfo.HasDefaultModule)
                {
                    var module = new Module(
                        esiDeviceSlotInfo.DefaultModule.ModuleName,
                        esiDeviceSlotInfo.DefaultModule.Description,
                        esiDeviceSlotInfo.DefaultModule.ModuleIdent,
                        esiDeviceSlotInfo.DefaultModule.ModuleImage,
                        esiDeviceSlotInfo.DefaultModule.ProfileType,
                        esiDeviceSlotInfo.DefaultModule.ModuleClass);
                    slot.Module = module;
                    slot.DefaultModule = module;
                    this.SlotHasModuleList.Add(slot);
                }
                foreach (EsiGroupModuleInfo esiGroupModuleInfo in esiDeviceSlotInfo.CanInsertModuleList)
                {
                    // Idents are collected only from the "All Modules" group, while every group's
                    // class name, including "All Modules", goes into the class list;
                    // IsNeedToUpdateModuleList relies on both lists.
                    if (esiGroupModuleInfo.GroupClass == "All Modules")
                    {
                        foreach (EsiModuleInfo esiModuleInfo in esiGroupModuleInfo.ModuleInfoList)
                            slot.CanAppendModuleIdentList.Add(esiModuleInfo.ModuleIdent);
                    }
                    slot.CanAppendModuleClassList.Add(esiGroupModuleInfo.GroupClass);
                }
                this._slotList[i] = slot;
            }
        }

        /// <summary>
        /// Copy constructor used by Clone: it shares the description and Restriction by reference,
        /// clones each SlotInfo, and re-reads the increments from the description. It indexes the
        /// source by the description's slot count.
        /// </summary>
        private Slots(Slots slots)
        {
            this.EsiSlotInformation = slots.EsiSlotInformation;
            this.Restriction = slots.Restriction;
            this.SlotGroupPdoIncrement = this.EsiSlotInformation.SlotGroupPdoIncrement;
            this.SlotGroupIndexIncrement = this.EsiSlotInformation.SlotGroupIndexIncrement;
            this.SlotPdoIncrement = this.EsiSlotInformation.SlotPdoIncrement;
            this.SlotIndexIncrement = this.EsiSlotInformation.SlotIndexIncrement;
            this.SlotHasModuleList = new ObservableCollectionEx<SlotInfo>();
            int nSlotCount = this.EsiSlotInformation.SlotList.Count;
            this._slotList = new SlotInfo[nSlotCount];
            for (int i = 0; i < nSlotCount; i++)
            {
                SlotInfo slot = slots.SlotInfoList[i];
                this._slotList[i] = slot.Clone();
                // SlotHasModuleList receives a separate clone, not the object just stored in
                // _slotList.
                if (slot.Module != null)
                    this.SlotHasModuleList.Add(slot.Clone());                
            }
        }

        /// <summary>
        /// Limits how many analog and digital modules may be inserted, by matching a module class
        /// against keyword lists in upper case.
        /// </summary>
        public class ModuleRestriction
        {
            public ModuleRestriction(List<string> aioKeyWord, int aioMaxCount, List<string> dioKeyWord, int dioMaxCount)
            {
                this.AioKeyword = aioKeyWord.Select(x => x.ToUpper()).ToList();
                this.AioMaxCount = aioMaxCount;
                this.DioKeyword = dioKeyWord.Select(x => x.ToUpper()).ToList();
                this.DioMaxCount = dioMaxCount;
            }

            /// <summary>
            /// The keyword lists are shared with the source, not copied.
            /// </summary>
            public ModuleRestriction(ModuleRestriction moduleRestriction)
            {
                this.AioKeyword = moduleRestriction.AioKeyword;
                this.AioMaxCount= moduleRestriction.AioMaxCount;
                this.DioKeyword = moduleRestriction.DioKeyword;
                this.DioMaxCount = moduleRestriction.DioMaxCount;
            }

            public List<string> AioKeyword { get; }
            
            public int AioMaxCount { get; }
            
            public List<string> DioKeyword { get; }

            public int DioMaxCount { get; }

            /// <summary>
            /// The class is upper-cased before lookup, so a class "aio" matches a stored keyword
            /// "AIO". A class listed in both keyword lists counts as both analog and digital.
            /// </summary>
            public bool IsAnalog(string moduleClass) => this.AioKeyword.Contains(moduleClass.ToUpper());
            
            public bool IsDigital(string moduleClass) => this.DioKeyword.Contains(moduleClass.ToUpper());        
        }

        public IReadOnlyList<SlotInfo> SlotInfoList => this._slotList;
        
        public ulong SlotCount => (ulong) this._slotList.Length;

        public uint? SlotPdoIncrement { get; }
        
        public uint? SlotGroupPdoIncrement { get; }
        
        public uint? SlotIndexIncrement { get; }
        
        public uint? SlotGroupIndexIncrement { get; }

        public ObservableCollectionEx<SlotInfo> SlotHasModuleList { get; }
        
        public EsiSlotInformation EsiSlotInformation { get; }

        public ModuleRestriction Restriction { get; }

        /// <summary>
        /// Returns an empty list rather than null when no slot has this index.
        /// </summary>
        public IReadOnlyList<EsiGroupModuleInfo> GetCanInsertModuleList(uint index)
        {
            EsiDeviceSlotInfo esiDeviceSlotInfo = this.EsiSlotInformation.SlotList.FirstOrDefault(x => x.Index == index);
            if (esiDeviceSlotInfo != null)
                return esiDeviceSlotInfo.CanInsertModuleList;
            else 
                return new List<EsiGroupModuleInfo>();
        }

        /// <summary>
        /// Returns null when there is no description, the slot list is empty, or no slot has this
        /// index.
        /// </summary>
        public Image GetSlotImage(uint slotIndex)
        {
            if (this.EsiSlotInformation == null)
                return null;
            if (!this.EsiSlotInformation.SlotList.Any())
                return null;
            EsiDeviceSlotInfo esiDeviceSlotInfo = this.EsiSlotInformation.SlotList.FirstOrDefault(x => x.Index == slotIndex);
            if (esiDeviceSlotInfo == null)
                return null;
            return esiDeviceSlotInfo.SlotImage;
        }

        public Slots Clone()
        {
            return new Slots(this);
        }

        /// <summary>
        /// Tells whether changing from slot oldIndex to slot newIndex needs the module list
        /// rebuilt. An unknown index on either side returns true. If the old slot has class groups
        /// and none is "All Modules", the class lists are compared in order. For example,
        /// ["AI","DI"] against ["DI","AI"] returns true. Otherwise the ident lists decide, and an
        /// empty old ident list always returns true.
        /// </summary>
        public bool IsNeedToUpdateModuleList(uint oldIndex, uint newIndex)
        {
            SlotInfo oldSlotInfo = this.SlotInfoList.FirstOrDefault(x => x.Index == oldIndex);
            if (oldSlotInfo == null)
                return true;
            SlotInfo newSlotInfo = this.SlotInfoList.FirstOrDefault(x => x.Index == newIndex);
            if (newSlotInfo == null)
                return true;
            if (oldSlotInfo.CanAppendModuleClassList.Any())
            {
                if (!oldSlotInfo.CanAppendModuleClassList.Any(x => x == "All Modules"))
                    return !oldSlotInfo.CanAppendModuleClassList.SequenceEqual(newSlotInfo.CanAppendModuleClassList);
            }
            return !oldSlotInfo.CanAppendModuleIdentList.Any() || !oldSlotInfo.CanAppendModuleIdentList.SequenceEqual(newSlotInfo.CanAppendModuleIdentList);
        }

        /// <summary>
        /// With a restriction, the restricted add is tried first and its result is returned unless
        /// it failed while loading a project. In that case the unrestricted add runs, so a saved
        /// configuration over the limits still loads. Without a restriction the unrestricted add
        /// runs directly.
        /// </summary>
        internal MyResult AddModuleToAssignSlot(uint slotIndex, uint moduleIdent , bool isLoadingProject)
        {
            if (this.Restriction != null)
            {
                MyResult result = this.AddModuleToSlotWithRestriction(slotIndex, moduleIdent);
                if (result || !isLoadingProject)
                    return result;
            }
            return this.AddModuleToSlot(slotIndex, moduleIdent);
        }

        /// <summary>
        /// The slot's module is cleared before the occupied list is searched, so a failure from the
        /// second lookup still leaves the slot empty.
        /// </summary>
        internal MyResult RemoveModuleToSlot(uint slotIndex)
        {
            SlotInfo slotInfo = this._slotList.FirstOrDefault(x => x.Index == slotIndex);
            if (slotInfo == null)
                return MyResult.Failure("Cannot found slot by slot index.");
            slotInfo.Module = null;
            SlotInfo removeSlot = this.SlotHasModuleList.FirstOrDefault(x => x.Index == slotIndex);
            if (removeSlot == null)
                return MyResult.Failure("Cannot found slot by slot index.");
            this.SlotHasModuleList.Remove(removeSlot);
            return MyResult.OK();
        }

        /// <summary>
        /// Searches only the groups the given slot accepts and builds a new Module from the first
        /// ident match. It returns null for an unknown slot or an ident this slot cannot take.
        /// </summary>
        private Module GetModule(uint slotIndex, ulong moduleIdent)
        {
            EsiDeviceSlotInfo esiDeviceSlotInfo = this.EsiSlotInformation.SlotList.FirstOrDefault(x => x.Index == slotIndex);
            if (esiDeviceSlotInfo == null)
                return null;
            foreach (EsiGroupModuleInfo esiGroupModuleInfo in esiDeviceSlotInfo.CanInsertModuleList)
            foreach (EsiModuleInfo esiModuleInfo in esiGroupModuleInfo.ModuleInfoList)
            {
                if (esiModuleInfo.ModuleIdent == moduleIdent)
                    return new Module(
                        esiModuleInfo.ModuleName,
                        esiModuleInfo.Description,
                        esiModuleInfo.ModuleIdent,
                        esiModuleInfo.ModuleImage,
                        esiModuleInfo.ProfileType,
                        esiModuleInfo.ModuleClass);
            }
            return null;
        }

        /// <summary>
        /// The name lookup searches every slot, so a readable module name is available for the
        /// error message even when this slot rejects the ident.
        /// </summary>
        private MyResult AddModuleToSlot(uint slotIndex, uint moduleIdent)
        {
            SlotInfo slotInfo = this._slotList.FirstOrDefault(x => x.Index == slotIndex);
            if (slotInfo == null)
                return MyResult.Failure("Cannot found slot by slot index.");
            MyResult<(string, string)> myResult = this.GetModuleInfoByModuleIdent(moduleIdent);
            if (!myResult.Result)
                return MyResult.Failure(myResult.ErrorMessage);
            string moduleName = myResult.ReturnValue.Item2;
            // An empty slot is appended to the occupied list. An occupied slot has its entry
            // replaced at the same position, so the order of SlotHasModuleList is kept.
            if (slotInfo.Module == null)
            {
                Module module = this.GetModule(slotIndex, moduleIdent);
                if (module == null)
                    return MyResult.Failure($"Cannot found module : {moduleName}");
                slotInfo.Module = module;
                this.SlotHasModuleList.Add(slotInfo);
            }
            else
            {
                Module module = this.GetModule(slotIndex, moduleIdent);
                if (module == null)
                    return MyResult.Failure($"Cannot found module : {moduleName}");
                slotInfo.Module = module;
                SlotInfo updateSlotInfo = this.SlotHasModuleList.FirstOrDefault(x => x.Index == slotIndex);
                if (updateSlotInfo == null)
                    return MyResult.Failure("Cannot found slot by slot index.");
                int updateSlotInfoIndex = this.SlotHasModuleList.IndexOf(updateSlotInfo);
                this.SlotHasModuleList[updateSlotInfoIndex] = slotInfo;
            }
            return MyResult.OK();
        }

        /// <summary>
        /// Counts occupied slots whose module class is digital (or analog) and fails when the count
        /// has reached the maximum. For example, with DioMaxCount 2 and two digital modules already
        /// inserted, adding a third digital module fails. The new module is judged by its group
        /// class, while inserted modules are judged by their own ModuleClass.
        /// </summary>
        private MyResult CheckRestriction(string moduleClass, string moduleName)
        {
            if (this.Restriction.IsDigital(moduleClass) && this.SlotInfoList.Where(x => x.Module != null && this.Restriction.IsDigital(x.Module.ModuleClass)).Count() >= this.Restriction.DioMaxCount)
                return MyResult.Failure(string.Format(Language.Message.FailedToAddModule, moduleName, Language.UserInterface.Digital, this.Restriction.DioMaxCount));
            if (this.Restriction.IsAnalog(moduleClass) && this.SlotInfoList.Where(x => x.Module != null && this.Restriction.IsAnalog(x.Module.ModuleClass)).Count() >= this.Restriction.AioMaxCount)
                return MyResult.Failure(string.Format(Language.Message.FailedToAddModule, moduleName, Language.UserInterface.Analog, this.Restriction.AioMaxCount));
            return MyResult.OK();
        }

        private MyResult AddModuleToSlotWithRestriction(uint slotIndex, uint moduleIdent)
        {
            SlotInfo slotInfo = this.SlotInfoList.FirstOrDefault(x => x.Index == slotIndex);
            if (slotInfo == null)
                return MyResult.Failure("Cannot found slot by slot index.");
            MyResult<(string, string)> myResult = this.GetModuleInfoByModuleIdent(moduleIdent);
            if (!myResult.Result)
                return MyResult.Failure(myResult.ErrorMessage);
            (string moduleClass, string moduleName) = myResult.ReturnValue;
            // Replacing a module with another of the same kind leaves the analog or digital count
            // unchanged, so the limit check is skipped. For example, swapping one analog module
            // for another in the same slot never fails the limit.
            if (slotInfo.Module != null)
            {
                if ((this.Restriction.IsAnalog(moduleClass) && this.Restriction.IsAnalog(slotInfo.Module.ModuleClass)) || (this.Restriction.IsDigital(moduleClass) && this.Restriction.IsDigital(slotInfo.Module.ModuleClass)))
                    return this.AddModuleToSlot(slotIndex, moduleIdent);
            }
            // Reached when the slot is empty or the kind changes; the current count still includes
            // the module being replaced.
            MyResult checkResult = this.CheckRestriction(moduleClass, moduleName);
            if (!checkResult.Result)
                return checkResult;
            return this.AddModuleToSlot(slotIndex, moduleIdent);
        }

        /// <summary>
        /// Returns the group class and the module name for the first match, searching slots and
        /// groups in description order. The class is the group's GroupClass, not the module's
        /// ModuleClass. On failure the ident is shown as eight hex digits, for example 0x1A becomes
        /// 0000001A.
        /// </summary>
        private MyResult<(string, string)> GetModuleInfoByModuleIdent(uint moduleIdent)
        {
            string moduleName = string.Empty;
            foreach (EsiDeviceSlotInfo esiDeviceSlotInfo in this.EsiSlotInformation.SlotList)
            {
                foreach (EsiGroupModuleInfo esiGroupModuleInfo in esiDeviceSlotInfo.CanInsertModuleList)
                {
                    EsiModuleInfo esiModuleInfo = esiGroupModuleInfo.ModuleInfoList.FirstOrDefault(x => x.ModuleIdent == moduleIdent);
                    if (esiModuleInfo != null)
                    {
                        moduleName = esiModuleInfo.ModuleName;
                        return MyResult<(string, string)>.OK((esiGroupModuleInfo.GroupClass, moduleName));
                    }
                }
            }
            return MyResult<(string, string)>.Failure($"Cannot found module information by ModuleIdent : #x{moduleIdent:X8}");
        }

        /// <summary>
        /// Sized once in the constructor to the description's slot count and never resized; modules
        /// change inside its elements.
        /// </summary>
        private SlotInfo[] _slotList;
    }
}

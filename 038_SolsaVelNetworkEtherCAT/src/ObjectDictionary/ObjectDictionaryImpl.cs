using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;

namespace SolsaVel.Network.EtherCAT.ObjectDictionary
{
    /// <inheritdoc />
    /// <summary>
    /// The implementation of object dictionary (Base + expansion modules).
    /// </summary>
    /// <remarks>
    /// This object holds only weak references to the related <see cref="IDevice"/> and <see cref="Slots"/> instances.
    /// </remarks>
    internal class ObjectDictionaryImpl : IObjectDictionary
    {
        /// <summary>
        /// Weak references mean every walk may find the device or slots gone; each method then
        /// yields nothing instead of throwing.
        /// </summary>
        private readonly System.WeakReference<IDevice> _weakDevice;
        private readonly System.WeakReference<Slots> _weakModules;

        public ObjectDictionaryImpl(IDevice device, Slots slots)
        {
            _weakDevice = new System.WeakReference<IDevice>(device);
            _weakModules = new System.WeakReference<Slots>(slots);
        }

        /// <summary>
        /// Traverse two levels: Base and expansion modules
        /// </summary>
        /// <returns>Iterator</returns>
        public IEnumerable<SlotAwareObjectInformation> All()
        {
            // step 1. traverse the base device
            if (GetWeakDevice() == null)
            {
                yield break;
            }

            // Base device entries always come before module entries, and none of them carry a slot
            // index.
            foreach (var o in Device())
            {
                yield return o;
            }

            // step 2. loop slots
            if (GetWeakSlots() == null) yield break;

            foreach (var slotInfo in GetWeakSlots().SlotInfoList)
            {
                // Empty slots are skipped; Slot would yield nothing for them anyway.
                if (slotInfo.Module == null) continue;
                foreach (var info in Slot(slotInfo.Index))
                {
                    yield return info;
                }
            }
        }

        /// <summary>
        /// Traverse one level, which must be on of expansion modules
        /// </summary>
        /// <param name="slotIndex">The index of the slot</param>
        /// <returns>Iterator</returns>
        public IEnumerable<SlotAwareObjectInformation> Slot(uint slotIndex)
        {
            var modules = GetWeakSlots();
            if (modules == null) yield break;

            // A missing slot list, slot or module ends the walk with no entries.
            var ident = GetModuleIdentBySlotIndex(slotIndex);
            if (!ident.Result) yield break;

            var infos = EsiReader.GetObjectInfoDictionaryByModuleIdent(GetWeakDevice(), ident.ReturnValue);

            foreach (var o in infos)
            {
                // The slot is looked up again for each entry because its own increments feed the
                // offset.
                var si = modules.SlotInfoList.FirstOrDefault(x => x.Index == slotIndex);

                if (si == null) continue;

                // The index is shifted by slot position using both the list-wide and per-module
                // increments, and only for what the entry depends on (slot, slot group).
                var newIndexBySlot = OffsetUtility.GetSlotPdoIndexOffset(
                    slotIndex: slotIndex,
                    slotIndexIncrementFromSlots: GetWeakSlots().SlotIndexIncrement,
                    slotIndexIncrementFromSlot: si.SlotIndexIncrement,
                    slotGroupIndexIncrementFromSlots: GetWeakSlots().SlotGroupIndexIncrement,
                    slotGroupIndexIncrementFromSlot: si.SlotGroupIndexIncrement,
                    dependOnSlot: o.DependOnSlot,
                    dependOnSlotGroup: o.DependOnSlotGroup
                );

                // Each entry is a new object, so shifting its index never changes the shared
                // dictionary entry it came from.
                var slotAwareInfo = new SlotAwareObjectInformation(o, slotIndex);
                slotAwareInfo.UpdateIndex(newIndexBySlot);
                yield return slotAwareInfo;
            }
        }

        /// <summary>
        /// Traverse one level, which must be on base module
        /// </summary>
        /// <returns>Iterator</returns>
        public IEnumerable<SlotAwareObjectInformation> Device()
        {
            if (GetWeakDevice() == null) yield break;

            // Device entries keep their original index; no slot offset applies.
            var infos = EsiReader.GetObjectInfoDictionaryByDevice(GetWeakDevice());

            foreach (var newIndexBySlot in infos)
            {
                // too lazy to copy properties
                // just new and let GC auto-remove it
                yield return new SlotAwareObjectInformation(
                    obj: newIndexBySlot,
                    dependingSlotIndex: null
                );
            }
        }

        /// <summary>
        /// The three failure cases have distinct messages so a caller can tell no slot list,
        /// unknown slot and empty slot apart.
        /// </summary>
        internal MyResult<uint> GetModuleIdentBySlotIndex(uint slotIndex)
        {
            var modules = GetWeakSlots();
            if (modules == null)
                return MyResult<uint>.Failure("Modules is null");

            var slotInfo = modules.SlotInfoList.FirstOrDefault(x => x.Index == slotIndex);

            if (slotInfo == null)
                return MyResult<uint>.Failure("Slot is null");

            if (slotInfo.Module == null)
                return MyResult<uint>.Failure("Module is null");

            return MyResult<uint>.OK(slotInfo.Module.Ident);
        }

        private IDevice GetWeakDevice()
        {
            // A collected target leaves null, which callers treat as "nothing to list".
            _weakDevice.TryGetTarget(out var device);
            return device;
        }

        private Slots GetWeakSlots()
        {
            _weakModules.TryGetTarget(out var slots);
            return slots;
        }
    }

    /// <inheritdoc />
    /// <summary>
    /// The object information with slot index, if exists.
    /// </summary>
    /// <remarks>
    /// We can learn more detail about the information by combining :ref:`ObjectInformation <cs.DF.EsiStructureFile.ObjectInformation>`.
    /// </remarks>
    public class SlotAwareObjectInformation : ObjectInformation
    {
        /// <summary>
        /// The array index or slot index of the equipped object
        /// </summary>
        /// <remarks>The index, if exists, is from the view of a single device</remarks>
        public uint? DependingSlotIndex { get; }

        /// <summary>
        /// 変更禁止
        /// </summary>
        internal SlotAwareObjectInformation(ObjectInformation obj, uint? dependingSlotIndex)
        {
            // Only these members are copied from the source; any other state of the source stays
            // behind.
            ObjectItem = obj.ObjectItem;
            ObjectSubItem = obj.ObjectSubItem;
            DependOnSlot = obj.DependOnSlot;
            DependOnSlotGroup = obj.DependOnSlotGroup;
            DependingSlotIndex = dependingSlotIndex;
        }
    }
}

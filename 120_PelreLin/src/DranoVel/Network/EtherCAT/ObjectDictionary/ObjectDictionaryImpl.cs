using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;


namespace PelreLin.DranoVel.Network.EtherCAT.ObjectDictionary
{
    /// <summary>
    /// Implements the <see cref="IObjectDictionary"/> interface.
    /// </summary>
    internal class ObjectDictionaryImpl : IObjectDictionary
    {
        /// <summary>
        /// A weak reference to a device that can have an object dictionary iterated.
        /// </summary>
        private readonly WeakReference<IDevice> _weakDevice;
        /// <summary>
        /// A weak reference to a slot collection whose slots desire to have the object dictionary iterated.
        /// </summary>
        private readonly WeakReference<Slots> _weakModules;
        

        /// <summary>
        /// Initializes a new <see cref="ObjectDictionaryImpl"/> instance.
        /// </summary>
        /// <param name="device">The device for which the object dictionary should be generated.</param>
        /// <param name="slots">The slots on which the device resides or can potentially reside.</param>
        public ObjectDictionaryImpl(IDevice device, Slots slots)
        {
            // Weak references let the device and slots be collected while this dictionary is still
            // held; every query therefore re-checks the targets and yields nothing once they are
            // gone.
            _weakDevice = new WeakReference<IDevice>(device);
            _weakModules = new WeakReference<Slots>(slots);
        }
        

        /// <inheritdoc />
        public IEnumerable<SlotAwareObjectInformation> All()
        {
            // Checked before Device() so a collected device ends the whole sequence, including the
            // slot objects.
            if (GetWeakDevice() == null)
            {
                yield break;
            }

            var deviceIoMap = Device();
            foreach (var deviceObject in deviceIoMap)
            {
                yield return deviceObject;
            }

            // Fetched after the device objects are yielded, since the target can be collected
            // between the two parts of the lazy iteration.
            var modules = GetWeakSlots();
            if (modules == null)
            {
                yield break;
            }

            foreach (var slotInfo in modules.SlotInfoList)
            {
                // Empty slots are skipped here; Slot() would also yield nothing for them through
                // GetModuleIdentBySlotIndex.
                if (slotInfo.Module == null)
                {
                    continue;
                }
                
                deviceIoMap = Slot(slotInfo.Index);
                foreach(var slotObject in deviceIoMap)
                {
                    yield return slotObject;
                }
            }
        }
        /// <inheritdoc />
        public IEnumerable<SlotAwareObjectInformation> Slot(uint slotIndex)
        {
            var modules = GetWeakSlots();
            if (modules == null)
            {
                yield break;
            }

            // A missing slot, missing module or collected slot collection all end the sequence
            // empty rather than throwing.
            var moduleIdentResult = GetModuleIdentBySlotIndex(slotIndex);
            if (!moduleIdentResult.Result)
            {
                yield break;
            }

            var normalObjList = EsiReader.GetObjectInfoDictionaryByModuleIdent(GetWeakDevice(),
                moduleIdentResult.ReturnValue);
            foreach (var o in normalObjList)
            {
                // Looked up per object because the slot collection is a weak target; if the slot
                // disappears, the remaining objects are skipped.
                var curSlot = modules.SlotInfoList.FirstOrDefault(x => x.Index == slotIndex);
                if (curSlot == null)
                {
                    continue;
                }
                // calculate this slot's PDO configuration
                var slotIndexOffset = OffsetUtility.GetSlotPdoIndexOffset(slotIndex, GetWeakSlots().SlotIndexIncrement,
                    curSlot.SlotIndexIncrement, GetWeakSlots().SlotGroupIndexIncrement, curSlot.SlotGroupIndexIncrement,
                    o.DependOnSlot, o.DependOnSlotGroup);
                // Each object is copied before its index is shifted, so the shared dictionary
                // entries read from the description file keep their unshifted index.
                var theMode = new SlotAwareObjectInformation(o, slotIndex);
                theMode.UpdateIndex(slotIndexOffset);
                yield return theMode;
            }
        }
        /// <inheritdoc />
        public IEnumerable<SlotAwareObjectInformation> Device()
        {
            if (GetWeakDevice() == null)
            {
                yield break;
            }

            var devList = EsiReader.GetObjectInfoDictionaryByDevice(GetWeakDevice());
            foreach (var io in devList)
            {
                // Device objects carry no slot index, so a null DependingSlotIndex marks an object
                // as belonging to the device itself.
                yield return new SlotAwareObjectInformation(io, null);
            }
        }
        

        /// <summary>
        /// Gets a module's ident by the <paramref name="slotIndex">slot</paramref> at which it resides.
        /// </summary>
        /// <param name="slotIndex">The index of slot at which the module resides.</param>
        /// <returns>The module ident of the module residing at <paramref name="slotIndex"/>.</returns>
        internal MyResult<uint> GetModuleIdentBySlotIndex(uint slotIndex)
        {
            var modules = GetWeakSlots();
            if (modules == null)
            {
                return MyResult<uint>.Failure("Modules is null");
            }

            var curSlot = modules.SlotInfoList.FirstOrDefault(x => x.Index == slotIndex);
            if (curSlot == null)
            {
                return MyResult<uint>.Failure("Slot is null");
            }

            if (curSlot.Module == null)
            {
                return MyResult<uint>.Failure("Module is null");
            }
            
            // Failure messages only name which link was missing; callers such as Slot() treat
            // every failure the same.
            return MyResult<uint>.OK(curSlot.Module.Ident);
        }
        

        /// <summary>
        /// Gets the <see cref="IDevice"/> referenced by <see cref="_weakDevice"/>.
        /// </summary>
        /// <returns>The device referenced by the <see cref="_weakDevice" /> if it exists; <c>null</c> otherwise.</returns>
        private IDevice GetWeakDevice()
        {
            IDevice ret;
            // TryGetTarget leaves ret null when the target has been collected, which callers use
            // as the "gone" signal.
            _weakDevice.TryGetTarget(out ret);
            return ret;
        }
        /// <summary>
        /// Gets the <see cref="Slots"/> referenced by <see cref="_weakModules"/>.
        /// </summary>
        /// <returns>The modules referenced by the <see cref="_weakModules"/> if it exists; 
        /// <c>null</c> otherwise.</returns>
        private Slots GetWeakSlots()
        {
            Slots ret;
            _weakModules.TryGetTarget(out ret);
            return ret;
        }
    }
}

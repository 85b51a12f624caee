/*
 * Computes how far a slot's object index is shifted from the index given in the description data,
 * for module init commands and for slot PDOs. The overloads that take Slots and SlotInfo only
 * unpack increments and dependency flags from them and forward to the nullable-argument versions,
 * with the SlotInfo value named "FromSlot" and the Slots value "FromSlots". In the branching
 * versions dependOnSlot is checked first and scales by slotIndex - 1, dependOnSlotGroup scales by
 * the slot group number, and neither flag gives 0; the other two versions let later checks
 * overwrite earlier ones.
 */
using System;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.DescriptionFile.Manager;

namespace PelreLin.DranoVel.Network.EtherCAT
{

    internal static class OffsetUtility
    {

        internal static uint GetModuleInitCmdIndexOffset(uint slotIndex, IModuleInitCmdInfo moduleCmd, Slots slotGroup, SlotInfo slotInfo)
        {
            // Resolves to the nine-parameter overload below; argument order matters because every
            // increment is a uint? and a swap would still compile.
            return GetModuleInitCmdIndexOffset(
                slotIndex,
                slotInfo.SlotGroupIndexIncrement,
                slotGroup.SlotGroupIndexIncrement,
                slotInfo.SlotIndexIncrement,
                slotGroup.SlotIndexIncrement,
                moduleCmd.Index.DependOnSlot,
                moduleCmd.Index.DependOnSlotGroup,
                slotInfo.SlotGroup
            );
        }


        internal static uint GetModuleInitCmdIndexOffset(
          uint slotIndex,
          uint? slotGroupIndexIncrementFromSlot,
          uint? slotGroupIndexIncrementFromSlots,
          uint? slotIndexIncrementFromSlot,
          uint? slotIndexIncrementFromSlots,
          bool? dependOnSlot,
          bool? dependOnSlotGroup,
          uint? numberOfSlotGroup)
        {
            // 若dependOnSlot為true
            if (dependOnSlot == true)
            {
                // Slot indices count from 1, so slot 1 always gets offset 0.
                uint decreasedSlotendex = slotIndex - 1;
                // The SlotInfo increment wins, then the Slots one, then 16; for example, slot 3
                // with neither set gives (3 - 1) * 16 = 32.
                uint startingIndexInCanIdentifierPropertySettingParameter = slotIndexIncrementFromSlot ?? slotIndexIncrementFromSlots ?? 16;
                return decreasedSlotendex * startingIndexInCanIdentifierPropertySettingParameter;
            }
            //若dependOnSlotGroup為true
            if (dependOnSlotGroup == true)
            {
                // This branch ignores slotIndex: the offset is the slot group number times the
                // group increment, so group 2 with increment 0x100 gives 0x200, and a missing
                // number or increment gives 0.
                uint multiple = numberOfSlotGroup ?? 0U;
                uint startingIndexInCanIdentifierPropertySettingParameter = (slotGroupIndexIncrementFromSlot ?? slotGroupIndexIncrementFromSlots) ?? 0;
                return multiple * startingIndexInCanIdentifierPropertySettingParameter;
            }
            // 若兩者皆 false 表示不需偏移
            return 0;
        }

        /// <summary>
        /// Each matching if replaces the previous result, so precedence runs from lowest to
        /// highest: group increment from Slots, slot increment from Slots, group increment from
        /// SlotInfo, slot increment from SlotInfo. Both kinds are multiplied by slotIndex - 1. For
        /// example, dependOnSlot true with a Slots increment of 4, a SlotInfo increment of 8 and
        /// slot 3 gives 8 first and then 16.
        /// </summary>
        internal static uint GetSlotPdoIndexOffset(uint slotIndex, uint? slotIndexIncrementFromSlots, uint? slotIndexIncrementFromSlot, uint? slotGroupIndexIncrementFromSlots, uint? slotGroupIndexIncrementFromSlot, bool? dependOnSlot, bool? dependOnSlotGroup)
        {
            uint voidPdoIndex = 0;
            if (dependOnSlotGroup != null && dependOnSlotGroup == true && (slotGroupIndexIncrementFromSlots != null) == true)
                voidPdoIndex = (slotIndex - 1) * (uint)slotGroupIndexIncrementFromSlots;
            if (dependOnSlot != null && dependOnSlot == true && (slotIndexIncrementFromSlots != null) == true)
                voidPdoIndex = (slotIndex - 1) * (uint)slotIndexIncrementFromSlots;
            if (dependOnSlotGroup != null && dependOnSlotGroup == true && (slotGroupIndexIncrementFromSlot != null) == true)
                voidPdoIndex = (slotIndex - 1) * (uint)slotGroupIndexIncrementFromSlot;
            if (dependOnSlot != null && dependOnSlot == true && (slotIndexIncrementFromSlot != null) == true)
                voidPdoIndex = (slotIndex - 1) * (uint)slotIndexIncrementFromSlot;
            return voidPdoIndex;
        }

        internal static uint GetSlotPdoIndexOffset(uint slotIndex, Slots slotGroup, SlotInfo slotInfo, ObjectInformation pdoFromEsi)
        {
            // The call has eight arguments, so it forwards to the overload that takes
            // numberOfSlotGroup, not to the seven-parameter one above.
            return GetSlotPdoIndexOffset(
                slotIndex,
                slotInfo.SlotGroup,
                slotGroup.SlotPdoIncrement,
                slotInfo.SlotPdoIncrement,
                slotGroup.SlotGroupPdoIncrement,
                slotInfo.SlotGroupPdoIncrement,
                pdoFromEsi.DependOnSlot,
                pdoFromEsi.DependOnSlotGroup
            );
        }

        internal static uint GetSlotPdoIndexOffset(uint slotIndex, Slots slotGroup, SlotInfo slotInfo, IPdoType pdoFromEsi)
        {
            return GetSlotPdoIndexOffset(
                slotIndex,
                slotInfo.SlotGroup,
                slotGroup.SlotPdoIncrement,
                slotInfo.SlotPdoIncrement,
                slotGroup.SlotGroupPdoIncrement,
                slotInfo.SlotGroupPdoIncrement,
                pdoFromEsi.Index.DependOnSlot,
                pdoFromEsi.Index.DependOnSlotGroup
            );
        }

        internal static uint GetSlotPdoIndexOffset(uint slotIndex, uint? numberOfSlotGroup, uint? slotPdoIncrementFromSlots, uint? slotPdoIncrementFromSlot, uint? slotGroupPdoIncrementFromSlots, uint? slotGroupPdoIncrementFromSlot, bool? dependOnSlot, bool? dependOnSlotGroup)
        {
            uint decreasedSlotIndex = slotIndex - 1;
            if (dependOnSlot == true)
            {
                // Unlike the init-command version, a missing increment here defaults to 0, which
                // makes the offset 0.
                uint textEsiGroupPdoIndexOffset = slotPdoIncrementFromSlot ?? slotPdoIncrementFromSlots ?? 0;
                return decreasedSlotIndex * textEsiGroupPdoIndexOffset;
            }
            if (dependOnSlotGroup == true)
            {
                uint multiple = numberOfSlotGroup ?? 0U;
                uint textEsiGroupPdoIndexOffset = slotGroupPdoIncrementFromSlot ?? slotGroupPdoIncrementFromSlots ?? 0;
                return multiple * textEsiGroupPdoIndexOffset;
            }
            // 若兩者皆 false 表示不需偏移
            return 0;
        }

        /// <summary>
        /// Uses the same overwrite order as the seven-parameter GetSlotPdoIndexOffset, applied to
        /// the PDO increments.
        /// </summary>
        internal static uint GetSlotPdoOffset(uint slotIndex, uint? slotPdoIncrementFromSlots, uint? slotPdoIncrementFromSlot, uint? slotGroupPdoIncrementFromSlots, uint? slotGroupPdoIncrementFromSlot, bool? dependOnSlot, bool? dependOnSlotGroup)
        {
            uint voidPdoIndex = 0;
            if (dependOnSlotGroup != null && dependOnSlotGroup == true && (slotGroupPdoIncrementFromSlots != null) == true)
                voidPdoIndex = (slotIndex - 1) * (uint)slotGroupPdoIncrementFromSlots;
            if (dependOnSlot != null && dependOnSlot == true && (slotPdoIncrementFromSlots != null) == true)
                voidPdoIndex = (slotIndex - 1) * (uint)slotPdoIncrementFromSlots;
            if (dependOnSlotGroup != null && dependOnSlotGroup == true && (slotGroupPdoIncrementFromSlot != null) == true)
                voidPdoIndex = (slotIndex - 1) * (uint)slotGroupPdoIncrementFromSlot;
            if (dependOnSlot != null && dependOnSlot == true && (slotPdoIncrementFromSlot != null) == true)
                voidPdoIndex = (slotIndex - 1) * (uint)slotPdoIncrementFromSlot;
            return voidPdoIndex;
        }
    }
}

/*
 * Manages the function cards of a device. A box holds slots addressed by a nullable physical port
 * id. Slots can be added for a given slot type or removed, the box type can be changed, and card
 * numbers can be set and read per slot. Support and CanRemove queries let a caller test an action
 * before doing it. Card detection mode is set and read per port, and the CAN port working mode can
 * be read.
 */
using SolsaVel.Define.Enum;
using System.Collections.Generic;

namespace SolsaVel.Network.DeviceBase
{
    public interface IFunctionCardBehavior
    {
        IFunctionCardBox FunctionCardBox { get; }

        bool AddFunctionCardSlot(int? functionCardPhysicalPortId, FunctionCardSlotType slotType);

        bool RemoveFunctionCardSlot(int? functionCardPhysicalPortId);

        void ChangeBoxType(FunctionCardBoxType functionCardBoxType);

        bool SupportFunctionCardSlot(int? functionCardPhysicalPortId, FunctionCardSlotType functionCardSlotType);

        IEnumerable<FunctionCardSlotType> GetFunctionCardSlotSupportList(int? functionCardPhysicalPortId);

        /// <summary>
        /// Gets a value indicating whether this box can delete; if there's at least one slot is set to AsFFTP01 then false, else true.
        /// </summary>
        bool CanRemoveFunctionCardBox();

        bool CanRemoveFunctionCardSlot(int? functionCardPhysicalPortId);

        bool SetFunctionCard(FunctionCardBoxSlot slot, int cardNo);

        ushort GetFunctionCard(FunctionCardBoxSlot functionCardBoxSlot);

        ushort GetCanPortWorkingMode();

        IEnumerable<FunctionCardBoxType> GetSupportFunctionCardBoxType();

        void SetFunctionCardDetectionMode(int? functionCardPhysicalPortId, CardDetectMode cardDetectMode);

        CardDetectMode GetFunctionCardDetectionMode(int? functionCardPhysicalPortId);
    }
}

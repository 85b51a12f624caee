/*
 * Carries the port id and the new slot type that SlotChangedNotify reports for one changed slot.
 */
namespace SolsaVel.Network.DeviceBase
{
    using System;
    using SolsaVel.Define.Enum;

    public sealed class SlotChangedEventArgs : EventArgs
    {
        public int FunctionCardPhysicalPortId { get; set; }

        public FunctionCardSlotType FunctionCardSlotType { get; set; }
    }
}

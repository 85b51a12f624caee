/*
 * Ownership flag held in bit 0 of a ushort: 1 is owned, 0 is not.
 */
namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
    using System;

    [Flags]
    public enum OwnedStatusType : ushort
    {
        No = 0,
        Owned = 1
    }
}

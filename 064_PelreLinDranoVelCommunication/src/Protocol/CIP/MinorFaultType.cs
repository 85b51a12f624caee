/*
 * Minor fault bits 8 and 9 of a ushort, where 0x300 means both are set.
 */
namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
    using System;

    [Flags]
    public enum MinorFaultType : ushort
    {
        None = 0,
        RecoverableFault = 0x100,
        UnrecoverableFault = 0x200,
        RecoverAndUnrecoverableFault = 0x300
    }
}

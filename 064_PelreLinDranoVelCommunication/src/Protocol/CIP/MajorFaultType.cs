/*
 * Major fault bits 10 and 11 of a ushort, where 0xc00 means both are set.
 */
namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
    using System;
    [Flags]
    public enum MajorFaultType : ushort
    {
        None = 0,
        RecoverableFault = 0x400,
        UnrecoverableFault = 0x800,
        RecoverAndUnrecoverableFault = 0xc00
    }
}

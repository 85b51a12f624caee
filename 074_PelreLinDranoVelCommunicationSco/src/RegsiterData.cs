/*
 * Pairs a register data type with either its address or a read value.
 */
using System;

namespace PelreLin.DranoVel.Communication.ScopeProtocol
{
    public class RegisterData
    {
        public RegisterDataTypes Type;
        public UInt32 Addr;
    }
    public class RegisterValue
    {
        public RegisterDataTypes Type;
        public Int64 Value;
    }
}

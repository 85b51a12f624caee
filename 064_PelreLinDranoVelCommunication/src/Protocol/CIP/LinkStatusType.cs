/*
 * Byte-backed link state with two values, inactive and active.
 */
namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
    public enum LinkStatusType : byte
    {
            Inactive = 0,
            Active = 1,
    }
}

/*
 * Names five access widths, each tagged with a BitSize value; IecMemoryBlock uses their integer
 * order to pick its flag arrays.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.VariableTable;

namespace PelreLin.DranoVel.CornerProgramming.Address
{
    public enum LocationPrefix
    {
        [BitSize(1)]
        X,
        [BitSize(8)]
        B,
        [BitSize(16)]
        W,
        [BitSize(32)]
        D,
        [BitSize(64)]
        L,
    }
}

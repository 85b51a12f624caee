/*
 * Turns a register number into an address by adding it to a fixed base for each register kind, and
 * subclasses may override either mapping.
 */
namespace PelreLin.DranoVel.Communication.CommProcessDVP.Process
{
    public class DVPCommRegisterAddressBase
    {
        public virtual ushort RelayD(ushort regNum)
        {
            ushort registerBase = 0x1000;
            return CalculateAddress(registerBase, regNum);
        }

        public virtual ushort RelayM(ushort regNum)
        {
            ushort registerBase = 0x800;
            return CalculateAddress(registerBase, regNum);
        }

        private ushort CalculateAddress(ushort regBase, ushort regNum)
        {
            // The sum is an int cast back to ushort, so in an unchecked build values past 0xFFFF
            // wrap: 0x1000 + 0xF001 gives 0x0001.
            return (ushort)(regBase + regNum);
        }
    }
}

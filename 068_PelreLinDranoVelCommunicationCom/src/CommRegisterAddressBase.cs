using System;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Class CommRegisterAddressBase 
    /// </summary>
    public class CommRegisterAddressBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommRegisterAddressBase"/> class.
        /// </summary>
        public CommRegisterAddressBase()
        {
        }

        #region RegisterAddressCalc

        /// <summary>
        /// A_H the relay.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_Relay(UInt32 x)
        {
            // Every mapping is virtual so a derived class can replace it for another register
            // layout. This one passes the number through unchanged.
            return x;
        }

        /// <summary>
        /// A_H the relay dot x.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayDotX(UInt32 x, UInt32 y)
        {
            // The Dot forms address bit y of word x as x × 16 + y, so y stays in 0..15 or it
            // reaches the next word. AH_RelayDotX(2, 3) = 0x6000 + 35 = 0x6023.
            return 0x6000 + (x * 16) + y;
        }

        /// <summary>
        /// A_H the relay x.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayX(UInt32 x)
        {
            return 0x8000 + x;
        }

        /// <summary>
        /// A_H the relay dot y.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayDotY(UInt32 x, UInt32 y)
        {
            // DotY and Y share base 0xA000, so AH_RelayDotY(2, 3) and AH_RelayY(0x23) both give
            // 0xA023.
            return 0xA000 + (x * 16) + y;
        }

        /// <summary>
        /// A_H the relay y.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayY(UInt32 x)
        {
            return 0xA000 + x;
        }

        /// <summary>
        /// A_H the relay m.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayM(UInt32 x)
        {
            return x;
        }

        /// <summary>
        /// A_H the relay sm.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelaySM(UInt32 x)
        {
            return 0x4000 + x;
        }

        /// <summary>
        /// A_H the relay sr.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelaySR(UInt32 x)
        {
            return 0xC000 + x;
        }

        /// <summary>
        /// A_H the relay dot sr.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayDotSR(UInt32 x, UInt32 y)
        {
            // The bit form uses base 0xC0000000 while plain SR uses 0xC000, so the two land in
            // unrelated ranges.
            return 0xC0000000 + (x * 16) + y;
        }

        /// <summary>
        /// A_H the relay dot d.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayDotD(UInt32 x, UInt32 y)
        {
            return 0x10000000 + (x * 16) + y;
        }

        /// <summary>
        /// A_H the relay dot ed.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayDotED(UInt32 x, UInt32 y)
        {
            // x is expected to be at least 0x10000. Below that the unsigned subtraction wraps.
            // (0x10001, 5) gives 0x10100000 + 16 + 5 = 0x10100015.
            return 0x10100000 + ((x - 0x10000) * 16) + y;
        }

        /// <summary>
        /// A_H the relay d.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayD(UInt32 x)
        {
            return x;
        }

        /// <summary>
        /// A_H the relay ed.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayED(UInt32 x)
        {
            // Equals 0x20000000 + x for x of 0x8000 or more, so 0x8005 maps to 0x20008005. Smaller
            // x wraps around.
            return 0x20008000 + (x - 0x8000);
        }

        /// <summary>
        /// A_H the relay eed.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayEED(UInt32 x)
        {
            // Equals 0x20000000 + x for x of 0x10000 or more, so 0x10002 maps to 0x20010002.
            return 0x20010000 + (x - 0x10000);
        }

        /// <summary>
        /// A_H the relay dot b.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="z">The z.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayDotB(UInt32 x, UInt32 y, UInt32 z)
        {
            // x fills the upper 16 bits and y × 16 + z the lower 16, which must stay below 65536.
            // (1, 2, 3) gives 0x30010023.
            return 0x30000000 + (x * 65536) + (y * 16) + z;
        }

        /// <summary>
        /// A_H the relay b.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayB(UInt32 x, UInt32 y)
        {
            // x goes into the upper 16 bits and y into the lower, so (1, 0x20) gives 0x40010020.
            return 0x40000000 + (x * 65536) + y;
        }

        /// <summary>
        /// A_H the relay dot w.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayDotW(UInt32 x, UInt32 y)
        {
            return 0x50000000 + (x * 16) + y;
        }

        /// <summary>
        /// A_H the relay w.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayW(UInt32 x)
        {
            return 0x60000000 + x;
        }

        /// <summary>
        /// A_H the relay dot u.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayDotU(UInt32 x, UInt32 y)
        {
            return 0x70000000 + (x * 16) + y;
        }

        /// <summary>
        /// A_H the relay u.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayU(UInt32 x)
        {
            // Unsigned arithmetic is unchecked by default, so an x that pushes the sum past
            // 0xFFFFFFFF wraps to a small address.
            return 0x80000000 + x;
        }

        /// <summary>
        /// A_H the relay am.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayAM(UInt32 x)
        {
            return 0x90000000 + x;
        }

        /// <summary>
        /// A_H the relay ar.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayAR(UInt32 x)
        {
            return 0x91000000 + x;
        }

        /// <summary>
        /// A_H the relay dot ar.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayDotAR(UInt32 x, UInt32 y)
        {
            // DotAR and AR share base 0x91000000, so (2, 3) here equals AH_RelayAR(0x23).
            return 0x91000000 + (x * 16) + y;
        }

        /// <summary>
        /// A_H the relay ac.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayAC(UInt32 x)
        {
            return 0x92000000 + x;
        }

        /// <summary>
        /// A_H the relay dot v.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayDotV(UInt32 x, UInt32 y)
        {
            return 0x51000000 + (x * 16) + y;
        }

        /// <summary>
        /// A_H the relay v.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayV(UInt32 x)
        {
            return 0x61000000 + x;
        }

        /// <summary>
        /// A_H the relay dot l.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayDotL(UInt32 x, UInt32 y)
        {
            return 0x52000000 + (x * 16) + y;
        }

        /// <summary>
        /// A_H the relay l.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayL(UInt32 x)
        {
            return 0x62000000 + x;
        }

        /// <summary>
        /// A_H the relay dot el.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayDotEL(UInt32 x, UInt32 y)
        {
            // Like DotED, x is expected from 0x10000 up; (0x10000, 1) gives 0x52100001.
            return 0x52100000 + ((x - 0x10000) * 16) + y;
        }

        /// <summary>
        /// A_H the relay el.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayEL(UInt32 x)
        {
            // Equals 0x62000000 + x for x of 0x10000 or more.
            return 0x62010000 + (x - 0x10000);
        }

        /// <summary>
        /// A_H the relay s.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayS(UInt32 x)
        {
            return 0x5000 + x;
        }

        /// <summary>
        /// A_H the relay t.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayT(UInt32 x)
        {
            return 0xE000 + x;
        }

        /// <summary>
        /// A_H the relay c.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayC(UInt32 x)
        {
            return 0xF000 + x;
        }

        /// <summary>
        /// A_H the relay hc.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayHC(UInt32 x)
        {
            // HC numbers of 0x200 or more run into the E range that starts at 0xFE00.
            return 0xFC00 + x;
        }

        /// <summary>
        /// A_H the relay dot hc.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayDotHC(UInt32 x, UInt32 y)
        {
            // Shares base 0xFC00 with AH_RelayHC, so (1, 2) equals AH_RelayHC(0x12).
            return 0xFC00 + (x * 16) + y;
        }

        /// <summary>
        /// A_H the relay e.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayE(UInt32 x)
        {
            return 0xFE00 + x;
        }

        /// <summary>
        /// A_H the relay fr.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayFR(UInt32 x)
        {
            // The leading zero changes nothing: the base is 0x40000, that is 262144.
            return 0x0040000 + x;
        }

        /// <summary>
        /// A_H the relay tk.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>UInt32.</returns>
        public virtual UInt32 AH_RelayTK(UInt32 x)
        {
            return 0xFE00 + x;
        }

        #endregion
    }
}

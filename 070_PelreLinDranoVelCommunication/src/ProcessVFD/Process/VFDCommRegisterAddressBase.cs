namespace PelreLin.DranoVel.Communication.ProcessVFD.Process
{
    /// <summary>
    ///  VFD 通訊處理層的共用起始暫存器位址
    /// </summary>
    public class VFDCommRegisterAddressBase
    {
        #region Virtual functions
        /// <summary>
        /// 計算出 Relay S 的起始位址。
        /// </summary>
        public virtual ushort RelayS(
            ushort regNum)
        {
            // Each Relay method is virtual so a device variant can replace its base address or
            // offset independently of the others.
            ushort regBase = 0x0000;

            return CalculateAddress(regBase, regNum);
        }

        /// <summary>
        /// 計算出 Relay X 的起始位址。
        /// </summary>
        public virtual ushort RelayX(
            ushort regNum)
        {
            ushort regBase = 0x0400;

            return CalculateAddress(regBase, regNum);
        }

        /// <summary>
        /// 計算出 Relay Y 的起始位址。
        /// </summary>
        public virtual ushort RelayY(
            ushort regNum)
        {
            ushort regBase = 0x0500;

            return CalculateAddress(regBase, regNum);
        }

        /// <summary>
        /// 計算出 Relay T 的起始位址。
        /// </summary>
        public virtual ushort RelayT(
            ushort regNum)
        {
            ushort regBase = 0x0600;

            return CalculateAddress(regBase, regNum);
        }

        /// <summary>
        /// 計算出 Relay M 的起始位址。
        /// </summary>
        public virtual ushort RelayM(
            ushort regNum)
        {
            ushort regBase = 0x0800;

            return CalculateAddress(regBase, regNum);
        }

        /// <summary>
        /// 計算出 Relay EM 的起始位址。
        /// </summary>
        public virtual ushort RelayEM(
            ushort regNum)
        {
            ushort regBase = 0xB000;

            // The result is 0xAA00 + regNum, since the offset is taken after adding the base. For
            // example, regNum 0x10 gives 0xB010 - 0x0600 = 0xAA10. The subtraction is done in int
            // and cast back, so it wraps modulo 0x10000 like the sum does.
            return (ushort)(CalculateAddress(regBase, regNum) - 0x0600);
        }

        /// <summary>
        /// 計算出 Relay C 的起始位址。
        /// </summary>
        public virtual ushort RelayC(
            ushort regNum)
        {
            ushort regBase = 0x0E00;

            return CalculateAddress(regBase, regNum);
        }

        /// <summary>
        /// 計算出 Relay D 的起始位址。
        /// </summary>
        public virtual ushort RelayD(
            ushort regNum)
        {
            ushort regBase = 0x1000;

            return CalculateAddress(regBase, regNum);
        }

        /// <summary>
        /// 計算出 Relay ED 的起始位址。
        /// </summary>
        public virtual ushort RelayED(
            ushort regNum)
        {
            ushort regBase = 0x9000;

            // The result is 0x8000 + regNum. For example, regNum 5 gives 0x9005 - 0x1000 = 0x8005.
            return (ushort)(CalculateAddress(regBase, regNum) - 0x1000);
        }

        /// <summary>
        /// 計算出 Relay Q 的起始位址。
        /// </summary>
        public virtual ushort RelayQ(
            ushort regNum)
        {
            ushort regBase = 0x4000;

            return CalculateAddress(regBase, regNum);
        }

        /// <summary>
        /// 計算出 Relay P 的起始位址。
        /// </summary>
        public virtual ushort RelayP(
            ushort regNum)
        {
            ushort regBase = 0x2000;

            return CalculateAddress(regBase, regNum);
        }

        /// <summary>
        /// 計算出 Relay EP 的起始位址。
        /// </summary>
        public virtual ushort RelayEP(
            ushort regNum)
        {
            ushort regBase = 0x5000;

            // The result is 0x3000 + regNum. For example, regNum 0x20 gives 0x5020 - 0x2000 =
            // 0x3020.
            return (ushort)(CalculateAddress(regBase, regNum) - 0x2000);
        }

        /// <summary>
        /// 計算暫存器的位址
        /// </summary>
        private ushort CalculateAddress(
            ushort regBase,
            ushort regNum)
        {
            // The two ushorts are added as int, and the cast keeps only the low 16 bits, so a sum
            // above 0xFFFF wraps instead of throwing. For example, 0xB000 + 0x5500 = 0x10500
            // becomes 0x0500. Callers must keep regNum inside the area's range to stay in their
            // own block.
            return (ushort)(regBase + regNum);
        }
        #endregion
    }
}

/*
 * Describes copying BitSize bits from SrcBitOffs in the source slave, which is fixed at
 * construction, to DstBitOffs in the slave at DstSlavePhysAddr.
 */
namespace EcEniEngine.EniGenerator
{
    class EcConfigSlaveToSlaveCopyLink
    {
        #region Properties

        public EcConfigSlave Src { get; private set; }
        public uint DstSlavePhysAddr { get; set; }
        public uint SrcBitOffs { get; set; }
        public uint DstBitOffs { get; set; }
        public EcEniDeviceSlaveToSlave.PdoInfo SrcPdoInfo { get; set; }
        public EcEniDeviceSlaveToSlave.PdoInfo DstPdoInfo { get; set; }
        public uint BitSize { get; set; }
        public bool ReadOnly { get; set; }
        public bool InCycle { get; set; }

        #endregion //Properties

        #region Constructors

        public EcConfigSlaveToSlaveCopyLink(EcConfigSlave src)
        {
            Src = src;
        }

        #endregion //Constructors

        #region Public methods

        /// <summary>
        /// Shows offsets and size only. For example, 16, 32 and 8 give "Src 16, Dst 32, Size 8";
        /// neither slave appears.
        /// </summary>
        public override string ToString()
        {
            return "Src " + SrcBitOffs.ToString() + ", Dst " + DstBitOffs.ToString() + ", Size " + BitSize.ToString();
        }

        #endregion //Public methods
    }
}

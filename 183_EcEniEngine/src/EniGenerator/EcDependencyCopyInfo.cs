namespace EcEniEngine.EniGenerator
{
    internal class EcDependencyCopyInfo
    {
        /// <summary>
        /// Reference onto the copy link configuration
        /// </summary>
        public EcConfigSlaveToSlaveCopyLink Configuration { get; set; }

        /// <summary>
        /// Source bit offset inside of the PDI
        /// </summary>
        public uint SrcBitOffs { get; set; }

        /// <summary>
        /// Destination bit offset inside of the PDI
        /// </summary>
        public uint DstBitOffs { get; set; }

        /// <summary>
        /// The bit size
        /// </summary>
        public uint BitSize { get; set; }

        /// <summary>
        /// true, if the copy info was used and thus an additional PDO must be generated
        /// </summary>
        public bool Patched { get; set; }

        public override string ToString()
        {
            // Values are in bits; the text is meant for debug display.
            return "Src " + SrcBitOffs + ", Dst " + DstBitOffs + ", Size " + BitSize;
        }
    }
}

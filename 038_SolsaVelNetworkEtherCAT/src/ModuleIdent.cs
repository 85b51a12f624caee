namespace SolsaVel.Network.EtherCAT
{
    /// <summary>
    ///     U32的id码
    /// </summary>
    public class ModuleIdent
    {
        /// <summary>
        /// Default is false unless it is set explicitly.
        /// </summary>
        public ModuleIdent()
        {
            Default = false;
        }

        /// <summary>
        ///     是否是默认
        /// </summary>
        public bool Default { get; set; }

        /// <summary>
        ///     U32的id码
        /// </summary>
        public uint Ident { get; set; }
    }
}

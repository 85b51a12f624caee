namespace SolsaVel.Network.ProjectConverter.EIP
{
    //==============================================================
    /// <summary> 節點協定 </summary>
    internal enum  NodeProtocol
    {
        /// <summary> 基本 </summary>
        BASE,

        /// <summary> 乙太通訊 </summary>
        EIP,

        /// <summary> 乙太複合 </summary>
        ECAT
	}     
}

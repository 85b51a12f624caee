namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Device level ring capabilities the device declares.
    /// </summary>
    public interface IDlrClass : ICommonObjectClassEntry
    {
        /// <summary>
        /// {TRUE FALSE}
        /// </summary>
        bool RingSupervisorCapable { get; }
        /// <summary>
        /// {TRUE ，FALSE}  
        /// </summary>
        bool RedundantGatewayCapable { get; }
    }
}

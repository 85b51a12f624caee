namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// A ProxiedConnect entry of the ConnectionManager section.
    /// </summary>
    public interface IProxiedConnectN : IConnectionNBase
    {
    }
}

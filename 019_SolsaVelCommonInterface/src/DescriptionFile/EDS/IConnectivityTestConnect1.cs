namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// The ConnectivityTestConnect1 entry of the ConnectionManager section.
    /// </summary>
    public interface IConnectivityTestConnect1 : IConnectionNBase
    {
    }
}

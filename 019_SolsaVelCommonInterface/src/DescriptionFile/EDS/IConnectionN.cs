namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// A Connection entry of the ConnectionManager section.
    /// </summary>
    public interface IConnectionN : IConnectionNBase
    {
    }
}

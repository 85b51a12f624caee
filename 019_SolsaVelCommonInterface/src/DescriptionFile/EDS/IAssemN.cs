namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// An Assem entry of the Assembly section.
    /// </summary>
    public interface IAssemN : IAssemNBase
    {
    }
}

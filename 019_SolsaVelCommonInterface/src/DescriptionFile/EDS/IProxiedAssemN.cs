namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// A ProxiedAssem entry of the Assembly section.
    /// </summary>
    public interface IProxiedAssemN : IAssemNBase
    {
    }
}

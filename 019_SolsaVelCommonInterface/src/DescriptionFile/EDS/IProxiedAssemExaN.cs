namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// A ProxiedAssemExa entry of the Assembly section.
    /// </summary>
    public interface IProxiedAssemExaN : IAssemExaNBase
    {
    }
}

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// A ProxiedParam entry of the Params section.
    /// </summary>
    public interface IProxiedParamN : IParamNBase
    {
    }
}

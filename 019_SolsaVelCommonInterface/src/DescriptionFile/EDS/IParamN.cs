namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// A Param entry of the Params section.
    /// </summary>
    public interface IParamN : IParamNBase
    {
    }
}

/*
 * One group member: the parameter number and the IEdsParam entry for it.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEdsGroupItem
    {
        int Parameter { get; }
        IEdsParam ParameterEntity { get; }
    }
}

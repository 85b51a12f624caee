/*
 * Name, attribute and parameter-number text shared by all three group levels.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IGroupBase
    {
        string Name { get; }
        string GroupAttr { get; }
        string ParamNo { get; }
    }
}

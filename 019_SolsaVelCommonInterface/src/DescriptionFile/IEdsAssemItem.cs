/*
 * One assembly member: its size, its reference text and an IEdsParam entity for it.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEdsAssemItem
    {
        uint MemberSize { get; }
        string MemberReference { get; }
        IEdsParam MemberEntity { get; }
    }
}

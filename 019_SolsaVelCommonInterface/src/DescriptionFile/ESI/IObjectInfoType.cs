/*
 * Extra info of an object: its type data, display name and optional unit.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IObjectInfoType
    {
        IObjectInfoTypeType InfoType { get; }

        string DisplayName { get; }

        uint? Unit { get; }
    }
}

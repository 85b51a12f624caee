/*
 * One operation mode, as a name, a description and an activation word.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IOpModeInfo
    {
        string Name { get; }

        string Desc { get; }

        ulong AssignActivate { get; }
    }
}

/*
 * One supported backplane: its module id, default and main flags, and a communication rack id.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface ISupportBackplane
    {
        ushort Id { get; }
        string ModuleID { get; }
        bool IsDefaultBackplane { get; }
        bool IsMainBackplane { get; }
        string CommunicationRackId { get; }

    }
}

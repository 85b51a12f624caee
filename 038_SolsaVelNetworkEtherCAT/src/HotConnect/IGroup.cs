/*
 * Names a device group, marks its master, and holds the identification value and offset.
 */
namespace SolsaVel.Network.EtherCAT.HotConnect
{
    public interface IGroup
    {
        string GroupName { get; }

        bool IsGroupMaster { get; }

        ushort IdentificationValue { get; set; }

        ulong IdentificationOffset { get; set; }
    }
}

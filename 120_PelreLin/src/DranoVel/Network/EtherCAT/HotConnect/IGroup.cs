namespace PelreLin.DranoVel.Network.EtherCAT.HotConnect
{
    /// <summary>
    /// Group membership and identification data.
    /// </summary>
    public interface IGroup
    {
        string GroupName { get; }


        bool IsGroupMaster { get; }


        /// <summary>
        /// Identification value, read together with IdentificationOffset.
        /// </summary>
        ushort IdentificationValue { get; set; }


        ulong IdentificationOffset { get; set; }

        /// <summary>
        /// Position of the member in its group's chain behind the master, from 1.
        /// </summary>
        int ConnectOrder { get; set; }
    }
}

using System;

namespace SolsaVel.ProjectTreeManager.Ecat
{
    /// <summary>
    /// Carries a context-menu command from a tree node to its handler, naming the station, network
    /// and node it applies to.
    /// </summary>
    public class BarButtonEventArgs
    {
        public BarButtonEventArgs(Guid stationId, Guid networkId, Guid nodeId, BarButtonActionType barButtonActionType)
        {
            StationId = stationId;
            NetworkId = networkId;
            NodeId = nodeId;
            BarButtonActionType = barButtonActionType;
        }

        public Guid StationId { get; }
        public Guid NetworkId { get; }
        public Guid NodeId { get; }
        public BarButtonActionType BarButtonActionType { get; }
    }

    public enum BarButtonActionType
    {
        Remove_Network,
        HardwareConfiguration,
        EtherCAT_EditArea,
        Insert_Device,
        Add_Group,
        Remove_Group,
        Copy,
        Delete,
        Paste,
        EditArea_Master_General,
        EditArea_Master_IOMapping,
        EditArea_Master_AdvancedOption,
        EditArea_Master_Parameter,
        EditArea_Slave_General,
        EditArea_Slave_Modules,
        EditArea_Slave_PdoMapping,
        EditArea_Slave_IOMapping,
        EditArea_Slave_AdvancedOption,
        EditArea_Slave_DistributedClocks,
        EditArea_Slave_InitCommands,
        EditArea_Slave_Parameter,
        AttachGroup,
        DetachGroup
    }
}

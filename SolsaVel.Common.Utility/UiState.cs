namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// The state a view or tree is shown in: editable offline, or connected to the device.
    /// </summary>
    public enum UiState
    {
        Normal,
        Online,
        // States that the device views (005, 007, 012) name.
        Offline,
        Edit,
        // The name that the diagram views (014, 011) give the same state: the AS device view's
        // double-click adds a product when its base view reports Editable.
        Editable = Edit,
        EvenRead,
        Operate,
        Monitoring,
        Connecting,
        Connected,
        Disconnect,
        Connecting_ExternalSoftware,
        ExternalSoftwareConnection,
        LockForExternalSoftwareConnection,
        ReadOnly,
        ReadOnlyLogin,
        Simulation,
        Frozen,
        Idle,
        ExUiOpened,
        // The project tree's state (045) in which every menu item of the root node is offered.
        Online_Offline,
        // Members that the AS device view (006) names.
        Common,
        Compare,
        ExternalSoftwareOpened,
        Modifying,
        OnlineConnecting,
        View,
        // Members that the AH project tree (016) names.
        Monitor,
        SimpleMonitor,
        // The configurator's frame with no project open (209 HWCONFIG).
        SoftwareFrame,
        Down,
        DesignMode,
        ModbusRTU,
        NewProject,
        OpenDevice,
        NoActiveDocument,
        WaitUserCreateProject,
        Up,
        NoOpenDevice,
        // States that the EtherCAT network view of the main application (098) names.
        Enabled,
        Disabled,
        Running,
        InContent,
        WebNavigate,
        NodeSearching,
    }
}

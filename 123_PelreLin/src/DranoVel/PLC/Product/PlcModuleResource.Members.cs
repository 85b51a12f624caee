namespace PelreLin.DranoVel.Plc.Product
{
    using PelreLin.DranoVel.Programming.Address;
    using PelreLin.DranoVel.Programming.Monitor.GUI;
    using PelreLin.DranoVel.Programming.Project.Instance;
    using PelreLin.DranoVel.Programming.Project.Type;

    /// <summary>
    /// A module holds no programming project and no monitor: its variable, POU, address and
    /// monitor managers are null (as PlcResource's are while no project is loaded). Its parameter
    /// table keeps the IP and mode settings at the controller's addresses (PlcDeviceBase).
    /// </summary>
    public partial class PlcModuleResource
    {
        public GlobalVarManager GlobalVariableManager => null;

        public PouManager PouVariableManager => null;

        public AddressManager AddressManager => null;

        public MonitorViewManager MoniViewManager => null;

        public int IP1_modeAddress => 0x8007;

        public int IP1_ipAddress => 0x8000;

        public int IP1_maskAddress => 0x8002;

        public int GatewayAddress => 0x8004;

        public int IP2_modeAddress => 0x8019;

        public int IP2_ipAddress => 0x8015;

        public int IP2_maskAddress => 0x8017;

        public int OperatingModeAddress => 0x8014;

        public int IOModuleConfigSelectionAddress => 0x03;
    }
}

namespace SolsaVel.Network.EtherCAT
{
    public partial class Network
    {
        /// <summary>
        /// The state that StateChanged reports: normal, or the start and end of a scan.
        /// </summary>
        public enum StateType : int
        {
            Normal = 0,
            Scan_Start = 1,
            Scan_End = 2,
            // States that the EtherCAT network view (009) announces: the network rebuilt from a scan result, and edited.
            BeforeBuildingNetwork = 3,
            AfterBuildingNetwork = 4,
            Edit = 5
        }
    }
}

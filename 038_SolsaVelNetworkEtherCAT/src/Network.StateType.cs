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
            Scan_End = 2
        }
    }
}

namespace SolsaVel.Common.Communication.ConnectorSource
{
    public partial class CommgrConnectorSource
    {
        /// <summary>
        /// Puts every setting back to the value a new source starts with (the first driver, no
        /// target address, station 0).
        /// </summary>
        public void SetSourceToDefault()
        {
            var source = new CommgrConnectorSource();
            DriverId = source.DriverId;
            DriverName = source.DriverName;
            TargetIpAddressInfo = source.TargetIpAddressInfo;
            IsNnu = source.IsNnu;
            ComNumber = source.ComNumber;
            ConInterface = source.ConInterface;
            FirstStation = source.FirstStation;
            EthCardName = source.EthCardName;
            EthCardMacAddress = source.EthCardMacAddress;
            SlaveID = source.SlaveID;
            TimeoutMs = source.TimeoutMs;
            RetryCount = source.RetryCount;
        }
    }
}

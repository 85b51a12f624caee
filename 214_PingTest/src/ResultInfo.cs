namespace PingTest
{
    /// <summary>
    /// One pinged address as the result list keeps it. sortNum is the order of arrival;
    /// uintIPAddress is the sort key that SortIPAddress fills in.
    /// </summary>
    public class ResultInfo
    {
        public bool Succeeed;
        public string IPAddress;
        public string HostName;
        public string MACAddress;
        public int sortNum;
        public uint uintIPAddress;
    }
}

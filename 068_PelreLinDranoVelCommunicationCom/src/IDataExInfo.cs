using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    /// <summary>
    /// Master port and slave connection details for data exchange.
    /// </summary>
    public  interface IDataExInfo
    {
        int MasterPortNumber { get; }
        /// <summary>
        /// This is the only settable property. The port number is changed through SetPortNumber
        /// instead.
        /// </summary>
        int MaxIOConnections { get; set;}
        void SetPortNumber(int portNumber);

        List<SlaveDevicesInfo> GetSlaveDevicesConnectionInfo();
        // used by 119: the table's key among a device's tables, and its slave nodes for the result list
        string ID { get; }
        string SlaveNodeDescription { get; }
    }
}

/*
 * Carries the fieldbus type, device ID, port and connection check status of one online device, all
 * set once in the constructor and read-only outside the class.
 */
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    public class OnlineData
    {
        public FieldbusType FieldbusType { get; private set; }

        public string DeviceID { get; private set; }

        public int Port { get; private set; }

        public CheckStatus ConnectionStatus { get; private set; }

        /// <summary>
        /// The parameters share the property names, so the this. prefix is what assigns the
        /// properties rather than the parameters.
        /// </summary>
        public OnlineData(FieldbusType FieldbusType, string DeviceID, int Port, CheckStatus ConnectionStatus)
        {
            this.FieldbusType = FieldbusType;
            this.DeviceID = DeviceID;
            this.Port = Port;
            this.ConnectionStatus = ConnectionStatus;
        }
    }
}

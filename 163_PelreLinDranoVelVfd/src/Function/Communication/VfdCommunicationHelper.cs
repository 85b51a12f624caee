/*
 * Looks up and creates VFDUartConnector instances by COM port name, reusing any already present in
 * the static ConnectorBase.Connectors collection.
 */
using PelreLin.DranoVel.Communication.Connector;
using MNTR_Library;
using System.Collections.Generic;
using System.IO.Ports;

namespace PelreLin.DranoVel.Vfd.Function.Communication
{
    public static class VfdCommunicationHelper
    {
        /// <summary>
        /// Port names are matched with exact, case-sensitive string equality; an empty list means
        /// no VFD connector exists for that port.
        /// </summary>
        public static List<IConnector> GetUart(string comPort)
        {
            List<IConnector> result = new List<IConnector>();
            foreach (ConnectorBase connector in ConnectorBase.Connectors)
            {
                if (connector is VFDUartConnector &&
                    (connector as VFDUartConnector).ComPort == comPort)
                {
                    result.Add((IConnector)connector);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first existing connector for the port unchanged and ignores every other
        /// argument. Only a new connector gets them, with a null port turned into an empty string.
        /// </summary>
        public static IConnector CreateUart(string comPort, int baudrate, int dataBits=8, Parity parity = Parity.None, StopBits stopBits=StopBits.Two, int readBufferSize=12000, int writeBufferSize=1024, int readTimeout=1000, int writeTimeout=500, string name="") 
        {
            List<IConnector> uarts = GetUart(comPort);
            if (uarts.Count == 0)
            {               
                return new VFDUartConnector(comPort??string.Empty, baudrate, dataBits, parity, stopBits, readBufferSize, writeBufferSize, readTimeout, writeTimeout, name);
            }
            return uarts[0];
        }

        /// <summary>
        /// Ignores the name argument; a new connector gets 8 data bits, no parity, two stop bits
        /// and a read timeout of 300.
        /// </summary>
        public static IConnector CreateUart(string comPort, int baudrate, string name)
        {
            List<IConnector> uarts = GetUart(comPort);
            if (uarts.Count == 0)
            {
                return new VFDUartConnector(comPort, baudrate, 8, Parity.None, StopBits.Two, 12000, 1024, 300, 500, "");
            }
            return uarts[0];
        }
    }
}

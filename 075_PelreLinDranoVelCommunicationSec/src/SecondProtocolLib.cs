using System;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.Record;

namespace PelreLin.DranoVel.Communication.SecondProtocol
{
    /// <summary>
    /// Builds packets for the second protocol and exchanges them with a slave through the Modbus
    /// link in setup, recording each sent and received frame.
    /// </summary>
    public class SecondProtocolLib
    {
        #region Parameters
        ICommunicationRecord communication;
        protected internal IModbusSetup setup;
        #endregion

        #region Constructor
        public SecondProtocolLib(IModbusSetup setup, ICommunicationRecord communication)
        {
            this.setup = setup;
            this.communication = communication;
        }
        #endregion

        #region Second Protocol Main Function
        /// <summary>
        /// Sends a message to a slave and gets the slave's response.
        /// </summary>
        /// <param name="slaveID">Slave's ID</param>
        /// <param name="FunNum">Function number</param>
        /// <param name="CmdType">Command type (for hardware software inner)</param>
        /// <param name="CmdNum">Command type (AlgoServer, AlgoControl, ncps...)</param>
        /// <param name="data">Parameter on transport</param>
        /// <param name="SendDataBufPt">Data parameter</param>
        /// <param name="recvData">Get recevie data package</param>
        /// <returns></returns>
        public bool SecondTransfer(int slaveID, byte FunNum, byte CmdType, byte CmdNum, byte[] data, int SendDataBufPt, out byte[] recvData)
        {
            // Packet layout: address, function, command type, command number, one length byte,
            // then the payload. A payload of 3 bytes gives an 8-byte packet.
            byte[] sendCommandPackage = new byte[SendDataBufPt + 5];

            byte[] byte_slaveID = BitConverter.GetBytes(slaveID);

            // Only the lowest byte of the slave ID goes into the packet on a little-endian
            // machine, so 258 is sent as 0x02.
            sendCommandPackage[0] = byte_slaveID[0];
            sendCommandPackage[1] = FunNum;
            sendCommandPackage[2] = CmdType;
            sendCommandPackage[3] = CmdNum;

            byte[] bytes_SendDataBufPt = BitConverter.GetBytes(SendDataBufPt);

            // Send command parameters;
            sendCommandPackage[4] = bytes_SendDataBufPt[0];
            // Data must hold at least SendDataBufPt bytes, and null data throws, even for a zero
            // length.
            Array.Copy(data, 0, sendCommandPackage, 5, SendDataBufPt);

            recvData = null;
            // Send and Receive second protocol command packages
            return SendAndReceiveSecondProtocol(sendCommandPackage, out recvData);
        }

        /// <summary>
        /// Sends a message to a slave and gets the slave's response.
        /// </summary>
        /// <param name="slaveID">Slave's ID</param>
        /// <param name="FunNum">Function number</param>
        /// <param name="CmdType">Command type (for hardware software inner)</param>
        /// <param name="CmdNum">Command type (AlgoServer, AlgoControl, ncps...)</param>
        /// <param name="data">Parameter on transport</param>
        /// <param name="SendDataBufPt">Data parameter</param>
        /// <param name="recvData">Get recevie data package</param>
        /// <returns></returns>
        public bool SecondTransfer(int slaveID, byte FunNum, byte CmdType, byte CmdNum, byte[] data, int SendDataBufPt, out byte[] recvData, out byte[] sendData)
        {
            // This overload hands the built packet back, so the caller can inspect or log exactly
            // what was sent.
            sendData = new byte[SendDataBufPt + 5];

            byte[] byte_slaveID = BitConverter.GetBytes(slaveID);

            sendData[0] = byte_slaveID[0];
            sendData[1] = FunNum;
            sendData[2] = CmdType;
            sendData[3] = CmdNum;

            byte[] bytes_SendDataBufPt = BitConverter.GetBytes(SendDataBufPt);

            // Same single-byte length rule as the other overload.
            sendData[4] = bytes_SendDataBufPt[0];
            Array.Copy(data, 0, sendData, 5, SendDataBufPt);
            recvData = null;
            // Send and Receive second protocol command packages
            return SendAndReceiveSecondProtocol(sendData, out recvData);
        }

        /// <summary>
        /// Sends the data to the connecting slave.
        /// </summary>
        /// <param name="sendCommandPackage">Send command package to slave</param>
        /// <param name="recvData">Receive command package from slave</param>
        /// <returns></returns>
        private bool SendAndReceiveSecondProtocol(byte[] sendCommandPackage, out byte[] recvData)
        {
            // Stays false unless the reply carries the acknowledging function code.
            bool result = false;
            recvData = null;

            // Send the second protocol command package to communicate with the slave.
            communication.Record("Send", sendCommandPackage);

            // Send the command package and receive the response.
            setup.ModbusComm.SendAndReceive(sendCommandPackage, sendCommandPackage.Length, out recvData);

            //  Send the second protocol receive command package to communicate with the slave.
            communication.Record("Recv", recvData);

            // A null reply means nothing was received and counts as a failure.
            if (recvData != null)
            {
                // The reply needs more than two bytes, and its function byte must be 0x64, the
                // acknowledge code.
                if (recvData.Length > 2 && recvData[1] == 0x64)
                {
                    result = true;
                }

                var recvString = BitConverter.ToString(recvData);
            }

            return result;
        }
        #endregion

    }
}

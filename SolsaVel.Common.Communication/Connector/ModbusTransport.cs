using System.Collections.Generic;

namespace SolsaVel.Common.Communication.Connector
{
    /// <summary>
    /// Carries whole Modbus TCP frames (header and data) for a ModbusMaster.
    /// </summary>
    public abstract class ModbusTransport
    {
        public abstract bool IsConnected();

        public abstract void Open();

        public abstract void Close();

        public abstract void Write(byte[] frame);

        /// <summary>
        /// The next whole frame; IOException when none comes in time.
        /// </summary>
        public abstract byte[] ReadFrame();

        /// <summary>
        /// Every frame that comes in time, with the address of its sender.
        /// </summary>
        public abstract List<(string sourceAddress, byte[] frame)> ReadAllFrames();
    }
}

/*
 * Reads and writes 16-bit drive parameters and queries two identifiers, each in a single request
 * and response exchange. Each of the four queries builds a short frame whose first byte is the
 * station number, runs it through the protocol's Encode, and sends it. It then loops on Receive
 * and Decode until a packet decodes OK, throwing DfuException for any other outcome. The connector
 * and protocol are shared state, because the copy constructor reuses both references. Swapping the
 * connector is left to whoever handles SetConnectorInvoked.
 */
using Obledex.Communication;
using System;
using System.Threading;

namespace Obledex.Solradex.Dfu
{
    /// <summary>
    /// Carries the requested connector type and an optional extra object to SetConnectorInvoked
    /// handlers.
    /// </summary>
    public class DfuConnectorEventArgs
    {
        public DfuConnectorType Type { get; set; }
        public object Object { get; set; }
    }

    public class DfuComm
    {
        /* Public Objects */
        public Interface.IConnector Connector
        {
            get
            {
                return connector;
            }
            set
            {
                connector = value;
            }
        }
        /// <summary>
        /// The station is stored in the protocol, not in this class, and the getter truncates it to
        /// a byte. Every frame takes its first byte from this value, so set it before any query.
        /// </summary>
        public byte Station
        {
            get
            {
                return (byte)hctlProtocol.StationNumber;
            }
            set
            {
                hctlProtocol.StationNumber = value;
            }
        }
        public Interface.IProtocol HctlProtocol
        {
            get
            {
                return hctlProtocol;
            }
        }
        /* Private Objects */
        private Interface.IConnector connector = null;
        /// <summary>
        /// Created once in the first constructor and never replaced by this class.
        /// </summary>
        private Interface.IProtocol hctlProtocol = null;
        /* Events */
        public event SetConnectorInvokedEventHandler SetConnectorInvoked = null;
        public delegate void SetConnectorInvokedEventHandler(object sender, DfuConnectorEventArgs e);
        /* Constructor */
        public DfuComm(Interface.IConnector connector, byte station)
        {
            this.connector = connector;
            this.hctlProtocol = new Communication.Protocol.HctlProtocol(station, null, false, false, 165535);
        }
        /// <summary>
        /// Shallow copy: both instances hold the same connector and protocol. Changing Station
        /// through either one changes both, but setting Connector on one leaves the other's field
        /// as it was.
        /// </summary>
        public DfuComm(DfuComm _Comm)
        {
            this.connector = _Comm.connector;
            this.hctlProtocol = _Comm.hctlProtocol;
        }
        /* Private Methods */
        private UInt16 GetAdr(int Grp, int Idx)
        {
            // The group goes into the high byte and the index is doubled into the low byte. Grp 3,
            // Idx 0 gives 0x0300; Grp 1, Idx 5 gives 0x010A. An index of 128 or more carries into
            // the group byte, and the cast drops any bits above 16.
            return (UInt16)(((Grp << 8) | (Idx << 1)));
        }
        
        /* Public Methods */
        /// <summary>
        /// Open Method:
        ///     Open the connector if there is one.
        /// </summary>
        public void Open()
        {
            if (this.connector != null)
                this.connector.Open();
        }
        /// <summary>
        /// Close Method:
        ///     Close the connector if there is one.
        /// </summary>
        public void Close()
        {
            if (this.connector != null)
                this.connector.Close();
        }
        /// <summary>
        /// ReadPara Method:
        /// </summary>
        public int ReadPara(int grp, int idx)
        {
            byte[] dataBufOut, dataBufIn, dataBufTx;
            int result = 0;
            int start;
            int length;
            UInt16 adr = GetAdr(grp, idx);
            // The frame is the station, a command byte, the address high byte then low byte, and
            // two fixed bytes. The length passed to Send is taken from the array that Encode hands
            // back.
            dataBufTx = new byte[] { (Byte)hctlProtocol.StationNumber, 0x03, (Byte)(adr >> 8), (Byte)(adr & 0xFF),0x00, 0x01 };

            hctlProtocol.Encode(dataBufTx, out dataBufTx);
            connector.Send(dataBufTx, dataBufTx.Length);
            // WaitNextPacket reads again and OK ends the loop. NoPacket or any other result
            // throws. There is no retry limit, so the loop keeps reading for as long as the
            // protocol reports a partial packet.
            while (true)
            {
                dataBufIn = connector.Receive();
                Interface.ResultType decode = hctlProtocol.Decode(dataBufIn, dataBufIn.Length, out dataBufOut, out start, out length);
                if (decode != Interface.ResultType.NoPacket)
                {
                    if (decode == Interface.ResultType.WaitNextPacket)
                        continue;
                    if (decode == Interface.ResultType.OK)
                    {
                        // The value is big-endian in bytes 3 and 4 of the decoded packet; for
                        // example, 0x01 then 0x2C gives 300.
                        result = (dataBufOut[3] << 8) + dataBufOut[4];
                        break;
                    }
                    throw new DfuException("Response Packet Incorrect.");

                }
                throw new DfuException("Response Packet Incorrect.");
            }
            // A 1 ms pause follows each successful read and write exchange, but not the two id
            // queries.
            Thread.Sleep(1);
            return result;
        }
        /// <summary>
        /// WritePara Method:
        /// </summary>
        public void WritePara(int grp, int idx, int val, int intervalDelayTime = 0)
        {
            byte[] dataBufOut, dataBufIn, dataBufTx;
            int start;
            int length;
            UInt16 adr = GetAdr(grp, idx);
            // Only the low 16 bits of val are sent, high byte first; val 0x12345 goes out as 0x23
            // then 0x45.
            dataBufTx = new byte[] { (Byte)hctlProtocol.StationNumber, 0x10, (Byte)(adr >> 8), (Byte)(adr & 0xFF), 0x00, 0x01, 0x02, (Byte)((val >> 8) & 0xFF), (Byte)(val & 0xFF) };
            hctlProtocol.Encode(dataBufTx, out dataBufTx);
            connector.Send(dataBufTx, dataBufTx.Length);
            // This optional wait sits between sending and the first Receive; zero or a negative
            // value skips it.
            if (intervalDelayTime > 0)
                Thread.Sleep(intervalDelayTime);

            while (true)
            {
                dataBufIn = connector.Receive();
                Interface.ResultType decode = hctlProtocol.Decode(dataBufIn, dataBufIn.Length, out dataBufOut, out start, out length);
                if (decode != Interface.ResultType.NoPacket)
                {
                    if (decode == Interface.ResultType.WaitNextPacket)
                        continue;
                    if (decode == Interface.ResultType.OK)
                    {
                        // The reply's content is not inspected, so any packet that decodes OK
                        // counts as success.
                        break;
                    }
                    throw new DfuException("Response Packet Incorrect.");

                }
                throw new DfuException("Response Packet Incorrect.");
            }
            
            Thread.Sleep(1);
            return;
        }

        public int GetDeviceId()
        {
            byte[] dataBufOut, dataBufIn, dataBufTx;
            int result = 0;
            int start;
            int length;
            // These are the same request bytes as GetSeriesId; the two methods differ only in
            // which reply bytes they read.
            dataBufTx = new byte[] { (Byte)hctlProtocol.StationNumber, 0x67, 0x00, 0x12, 0x00, 0x03};
            hctlProtocol.Encode(dataBufTx, out dataBufTx);
            connector.Send(dataBufTx, dataBufTx.Length);

            while (true)
            {
                dataBufIn = connector.Receive();
                Interface.ResultType decode = hctlProtocol.Decode(dataBufIn, dataBufIn.Length, out dataBufOut, out start, out length);
                if (decode != Interface.ResultType.NoPacket)
                {
                    if (decode == Interface.ResultType.WaitNextPacket)
                        continue;
                    if (decode == Interface.ResultType.OK)
                    {
                        // The device id is big-endian in bytes 7 and 8 of the decoded reply.
                        result = (dataBufOut[7] << 8) + dataBufOut[8];
                        break;
                    }
                    throw new DfuException("Response Packet Incorrect.");

                }
                throw new DfuException("Response Packet Incorrect.");
            }
            return result;
        }

        public int GetSeriesId()
        {
            byte[] dataBufOut, dataBufIn, dataBufTx;
            int result = 0;
            int start;
            int length;
            dataBufTx = new byte[] { (Byte)hctlProtocol.StationNumber, 0x67, 0x00, 0x12, 0x00, 0x03 };
            hctlProtocol.Encode(dataBufTx, out dataBufTx);
            connector.Send(dataBufTx, dataBufTx.Length);

            while (true)
            {
                dataBufIn = connector.Receive();
                Interface.ResultType decode = hctlProtocol.Decode(dataBufIn, dataBufIn.Length, out dataBufOut, out start, out length);
                if (decode != Interface.ResultType.NoPacket)
                {
                    if (decode == Interface.ResultType.WaitNextPacket)
                        continue;
                    if (decode == Interface.ResultType.OK)
                    {
                        // The series id is big-endian in bytes 5 and 6 of the same kind of reply
                        // GetDeviceId parses.
                        result = (dataBufOut[5] << 8) + dataBufOut[6];
                        break;
                    }
                    throw new DfuException("Response Packet Incorrect.");

                }
                throw new DfuException("Response Packet Incorrect.");
            }
            return result;
        }
        /// <summary>
        /// Send Method:
        ///     Transmit dataBuf Array via Serial Connection.
        /// </summary>
        public void Send(byte[] dataBuf)
        {
            // These pass-throughs skip Encode and Decode, so bytes go out and come back exactly as
            // the connector handles them.
            connector.Send(dataBuf);
        }
        /// <summary>
        /// Send Method:
        ///     Transmit dataBuf Array via Serial Connection.
        /// </summary>
        public void Send(byte[] dataBuf, int length, int offset)
        {
            connector.Send(dataBuf, length, offset);
        }
        /// <summary>
        /// Receive Method:
        ///     Receive dataBuf Array from Serial Connection.
        /// </summary>
        public byte[] Receive()
        {
            byte[] dataBuf = connector.Receive();
            return dataBuf;
        }
        /// <summary>
        /// DfuConnector Method:
        ///     ChangeConnector between Bootloader & MCUSCI & ASDAUSB Mode.
        /// </summary>
        public void SetConnector(DfuConnectorType type, object o = null)
        {
            // This only raises the event. With no subscriber the connector stays as it is, so a
            // caller that has just nulled Connector relies on a handler to install the new one.
            if (SetConnectorInvoked != null)
            {
                SetConnectorInvoked(this, new DfuConnectorEventArgs() { Type = type, Object = o });
            }
        }
    }
}

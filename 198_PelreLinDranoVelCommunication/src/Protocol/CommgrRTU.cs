/*
 * Wraps outgoing payloads in a CommGr header and reassembles incoming responses. Encode hands off
 * to AppendCommgrHeader. That method writes a function code and a driver ID high byte first, then
 * the remote IPv4 address and port, then a length-prefixed routing path when bypass is on, then
 * the payload. Decode appends each received chunk to a 12000-byte buffer using startIndex and
 * totalLength, which this class does not declare. Once more than two bytes are held, it classifies
 * the response by its first two bytes and returns everything after them. The collected bytes carry
 * over between calls until a response is classified or the buffer would overflow.
 */
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PelreLin.DranoVel.Communication.Protocol
{
    public class CommgrRTU : ModbusProtocolBase
    {
        private const int DATA_LENGTH = 12000;

        /// <summary>
        /// Display name is the enum name with underscores turned into spaces, so COMMGR_RTU becomes
        /// COMMGR RTU.
        /// </summary>
        private string type= ProtocolType.COMMGR_RTU.ToString().Replace(@"_", @" ") ;
        public override string Type
        {
            get
            {
                return type;
            }
        }

        public ushort DriverID { get; set; }

        public string RemoteIP { get; set; }   //格式 : 192.168.1.1
        public ushort RemotePort { get; set; }     

        /// <summary>
        /// When true, AppendCommgrHeader switches to the bypass function code and inserts
        /// RoutingPath. The path is sent only if it is non-empty.
        /// </summary>
        public bool EnableBypass { get; set; }

        public string RoutingPath { get; set; }
        
        //CommGr Protocol
        public CommgrRTU(int stationNumber,ushort driverId, string remoteIP = null, ushort remotePort = 502)
        {
            this.StationNumber = stationNumber;
            this.DriverID = driverId;
            this.RemoteIP = remoteIP;
            this.RemotePort = remotePort;
            // Both constructors allocate the reassembly buffer that Decode writes into.
            this.decodeBuffer = new byte[DATA_LENGTH];
        }

        public CommgrRTU()
        {
            this.decodeBuffer = new byte[DATA_LENGTH];
        }

        public override ResultType Decode(byte[] rxBuffer, int length, out byte[] resultBuffer, out int resultLength, out int exceptionCode)
        {
            exceptionCode = 0;
            resultBuffer = null;
            // This tests the array's size, not length. A non-empty array with length 0 falls
            // through, appends nothing and re-checks the bytes already held.
            if (rxBuffer.Length == 0)        //收封包数量为0，重收封包
            {
                resultLength = 0;
                return ResultType.IncompleteData;
            }

            // Only the new chunk is compared against the space left. On overflow, the bytes
            // already collected are discarded and the new chunk is dropped as well.
            if (length > decodeBuffer.Length - this.startIndex)
            {
                //封包超過緩衝區大小，清除封包收集資訊
                this.totalLength = 0;
                this.startIndex = 0;
                resultLength = 0;
                return ResultType.IncompleteData;
            }

            if (length > 0)
            {
                totalLength = totalLength + length;
            }

            // Reports the total collected so far, not this chunk alone: chunks of 3 then 5 bytes
            // give 8.
            resultLength = totalLength;
            Array.Copy(rxBuffer, 0, decodeBuffer, this.startIndex, length);
            this.startIndex = this.startIndex + length;

            // The first two bytes identify the response. A reply of exactly two bytes therefore
            // stays pending until more data arrives.
            if (resultLength > 2)
            {
                ResultType result;
                // The 0x00, 0x07 and 0x08 cases after 0x01 are handled identically. Each copies
                // out the bytes after the two-byte header, so 7 collected bytes give a 5-byte
                // result.
                if(decodeBuffer[0] == 0x01 && decodeBuffer[1] ==0x00)    //Response Command
                {
                    resultBuffer = new byte[resultLength - 2];
                    Array.Copy(decodeBuffer, 2, resultBuffer, 0, resultBuffer.Length);
                    result = ResultType.CompleteData;
                }
                else if(decodeBuffer[0] == 0x01 && decodeBuffer[1] == 0x07)    //Response Alive driver
                {
                    resultBuffer = new byte[resultLength - 2];
                    Array.Copy(decodeBuffer, 2, resultBuffer, 0, resultBuffer.Length);
                    result = ResultType.CompleteData;
                }
                else if (decodeBuffer[0] == 0x01 && decodeBuffer[1] == 0x08)    //Response  driver stop
                {
                    resultBuffer = new byte[resultLength - 2];
                    Array.Copy(decodeBuffer, 2, resultBuffer, 0, resultBuffer.Length);
                    result = ResultType.CompleteData;
                }
                else if ((decodeBuffer[0] & 0x80) != 0)        //Exception Command
                {
                    // A short exception reply returns without resetting, so the next chunk is
                    // appended to it.
                    if (resultLength - 2 < 2)
                    {
                        resultBuffer = null;
                        return ResultType.IncompleteData;
                    }
                    resultBuffer = new byte[resultLength - 2];
                    Array.Copy(decodeBuffer, 2, resultBuffer, 0, resultBuffer.Length);
                    exceptionCode = resultBuffer[1];

                    result = ResultType.ExceptionData;
                }
                else
                {
                    // Unrecognised leading bytes also return without resetting, so later chunks
                    // keep accumulating behind them.
                    resultBuffer = null;
                    return ResultType.IncompleteData;
                }
                //清除封包收集資訊
                this.totalLength = 0;
                this.startIndex = 0;
                return result;
            }
            resultBuffer = null;
            return ResultType.IncompleteData;
        }

        public override int Encode(byte[] source, int sendLength, out byte[] destination)
        {
            return AppendCommgrHeader(source, sendLength, out destination);
        }
        
        /// <summary>
        /// Append CommGr6000 Header
        /// Function Code	2
        /// DriverID	2
        /// TCP IP Address	4
        /// TCP Port	2
        /// Routing Path	n (bypass only)
        /// Data 	n
        /// </summary>
        /// <param name="source"></param>
        /// <param name="sendLength"></param>
        /// <param name="destination"></param>
        /// <returns></returns>
        public int AppendCommgrHeader(byte[] source, int sendLength, out byte[] destination)
        {
            // A plain send is the default; only bypass changes the function code.
            CommgrFunction function = CommgrFunction.SendDataToDevice;
            byte[] driverIDs = BitConverter.GetBytes(this.DriverID);
            byte[] routingPathBuffer = null;

            int routingPathLength = 0;

            if (this.EnableBypass)
            {
                routingPathLength = GetRoutingPathHeader(out routingPathBuffer);
                function = CommgrFunction.BypassRequest;
            }
            
            // The fixed header is 10 bytes: 2 for function, 2 for driver ID, 4 for IP and 2 for
            // port. An 8-byte routing header with a 6-byte payload gives 24 bytes.
            destination = new byte[10 + routingPathLength + sendLength];

            byte[] bufferFunc = BitConverter.GetBytes((ushort)function);
            // BitConverter output is swapped here. On a little-endian host this writes the high
            // byte first.
            destination[0] = bufferFunc[1];
            destination[1] = bufferFunc[0];

            destination[2] = driverIDs[1];
            destination[3] = driverIDs[0];

            // The IP and port bytes stay 0 when RemoteIP is empty or has fewer than four
            // dot-separated parts. Parts beyond the fourth are ignored, and a part outside 0–255
            // makes byte.Parse throw.
            if (!string.IsNullOrEmpty(this.RemoteIP))
            {
                string[] ipHeaders = this.RemoteIP.Split('.');
                if (ipHeaders.Length > 3)
                {
                    //ip
                    destination[4] = byte.Parse(ipHeaders[0]);
                    destination[5] = byte.Parse(ipHeaders[1]);
                    destination[6] = byte.Parse(ipHeaders[2]);
                    destination[7] = byte.Parse(ipHeaders[3]);

                    //port
                    byte[] port = BitConverter.GetBytes(this.RemotePort);
                    destination[8] = port[1];
                    destination[9] = port[0];
                }
            }

            if (routingPathLength > 0)
            {
                Array.Copy(routingPathBuffer, 0, destination, 10, routingPathLength);
            }

            // The payload goes last, after the header and any routing path. sendLength must not
            // exceed source's size.
            Array.Copy(source, 0, destination, 10 + routingPathLength, sendLength);

            return destination.Length;
        }

        /// <summary>
        /// Builds a two-byte length followed by the path bytes and returns their combined count. A
        /// 6-byte path gives 00 06 plus the path, 8 bytes in all. An empty or null path returns 0
        /// and leaves the buffer null.
        /// </summary>
        public int GetRoutingPathHeader(out byte[] routingPathHeader)
        {
            routingPathHeader = null;

            if (string.IsNullOrEmpty(this.RoutingPath))
            {
                return 0;
            }

            // The path is encoded with the platform default code page, so the byte count can
            // differ from the character count.
            var routing = Encoding.Default.GetBytes(this.RoutingPath);
            var length = BitConverter.GetBytes((UInt16)routing.Length);
            // Reversing the little-endian BitConverter output puts the length's high byte first,
            // matching the rest of the header.
            Array.Reverse(length);

            var headerList = new List<byte>();
            headerList.AddRange(length);
            headerList.AddRange(routing);

            routingPathHeader = headerList.ToArray();

            return routingPathHeader.Length;
        }
    }

    public sealed class CommgrException : Exception
    {
        public const byte SendExceptionCode0 = 0x81;

        public const byte SendExceptionCode1 = 0x00;

        public CommgrException() : base()
        {
        }
    }
}

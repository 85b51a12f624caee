/*
 * Frames outgoing ACMD packets on the ModbusRTU base. The constructor fixes the header, the tail
 * and the checksum settings. Send writes header, data, checksum and tail to the port as raw bytes,
 * with no hex text encoding.
 */
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.CYVORA.Communication
{
    /// <summary>
    /// ACMD與一般Connector不同的地方在於，傳送封包的總量與Checksum的位置與一般不同
    /// ACMD封包的Checksum超出了例外處理機制的 -1 限制。
    /// </summary>
    public class ACMDConnector : ModbusRTU, ICommIO
    {
        public ACMDConnector(ISerialPort port) : base(port)
        {
            //以下定義 ModbusASCII的協議規範。
            //這裡假定了 ACMD-LANROFEN 固定下方屬性值，如果未來 ACMD出現其他可能，需由外部公式干涉修改

            this.SendHeader = new byte[] { 0x3A };
            this.SendTail = new byte[] { 0x0D, 0x0A };
            this.CalcCheckSumStartIndex = 0;
            this.CheckSumOffset = -4;
        }
        /// <summary>
        /// Because the class re-lists ICommIO, calls through that interface reach this method,
        /// while a ModbusRTU-typed reference reaches the base Send.
        /// </summary>
        public new byte[] Send(List<byte> data)
        {
            List<byte> sentData = data.ToList();

            if (this.SendHeader != null)
            {
                sentData.InsertRange(0, this.SendHeader);
            }
            
            // The checksum covers header plus data, since it is taken after the insert and before
            // the tail.
            sentData.AddRange(this.EncodeCheckSum(sentData.ToArray()));

            if (this.SendTail != null)
            {
                sentData.AddRange(this.SendTail);
            }
            var sendByteArray = sentData.ToArray();
            this.port.Send(sendByteArray);
            return sendByteArray;
        }
    }
}

/*
 * Serializes an AH data exchange configuration into a flat byte array. Each connection item is
 * written as a fixed sequence of fields, and then a trailer follows. Multi-byte fields pass
 * through ReverseBytes before being written. The isHoneywellFlowd flag adds a remote IP field to
 * each item and changes what goes into the trailer's last slot.
 */
using SolsaVel.Common.Interface;
namespace SolsaVel.Network.Structure {
    using System;
    using System.IO;
    using System.Linq;
    using SolsaVel.Common.Communication.Protocol;
    using SolsaVel.Common.Communication.Protocol.AH;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Enum;
    using SolsaVel.ProjectFile.V0008;

    public partial class NodeInfo_AH : NodeInfoBase
    {
        #region Method

        #region Private

        /// <summary>
        /// Field order is the wire layout, so reordering, adding or dropping any write shifts every
        /// later field for whoever parses the array.
        /// </summary>
        private Byte[] CreateDataExchangeByteArray(AhDataExchange ahDataExchange)
        {
            Boolean isHoneywellFlowd = ahDataExchange.ProtocolType == ProtocolType.HoneywellFlowd;

            using (MemoryStream memoryStream = new MemoryStream())
            using (BinaryWriter bw = new BinaryWriter(memoryStream))
            {
                // Connections sets the item count, so DataExchangeItemList must hold at least that
                // many items. With zero connections, only the trailer is written.
                for (int i = 0; i < ahDataExchange.Connections; i++)
                {
                    AhDataExchangeItem exChangeItem = ahDataExchange.DataExchangeItemList[i];
                    bw.Write(exChangeItem.Enable.ReverseBytes());
                    bw.Write(exChangeItem.StationId.ReverseBytes());

                    // RemoteIp is written only for this protocol type, so items for other types
                    // are shorter by that field.
                    if (isHoneywellFlowd)
                    {
                        bw.Write(exChangeItem.RemoteIp);
                    }

                    bw.Write(exChangeItem.RemoteDeviceType);
                    bw.Write(exChangeItem.RemoteDeviceFirmwareVersion);
                    bw.Write(exChangeItem.Reserved1.ReverseBytes());
                    bw.Write(exChangeItem.Reserved2);
                    bw.Write(exChangeItem.AddressType);
                    bw.Write(exChangeItem.OutAddress.ReverseBytes());
                    bw.Write(exChangeItem.WriteAddress.ReverseBytes());
                    bw.Write(exChangeItem.InAddress.ReverseBytes());
                    bw.Write(exChangeItem.ReadAddress.ReverseBytes());
                    bw.Write(exChangeItem.WriteQuantity.ReverseBytes());
                    bw.Write(exChangeItem.ReadQuantity.ReverseBytes());
                    bw.Write(exChangeItem.WriteFunctionCode.ReverseBytes());
                    bw.Write(exChangeItem.ReadFunctionCode.ReverseBytes());
                    bw.Write(exChangeItem.RequestPacketInterval.ReverseBytes());
                    bw.Write(exChangeItem.Timeout.ReverseBytes());
                }

                bw.Write(ahDataExchange.OpMode);

                // Reserved and AutoScanEnable share the final slot after OpMode. Which one is
                // written depends on the protocol type.
                if (isHoneywellFlowd)
                {
                    bw.Write(ahDataExchange.Reserved);
                }
                else
                {
                    bw.Write(ahDataExchange.AutoScanEnable);
                }

                return memoryStream.ToArray();
            }
        }

        #endregion

        #endregion
    }
}

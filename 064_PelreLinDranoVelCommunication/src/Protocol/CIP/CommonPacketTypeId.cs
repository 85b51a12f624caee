namespace PelreLin.DranoVel.Communication.Protocol.CIP
{
    /// <summary>
    /// Type id of the encapsulated data item data or service.  最常被使用的是 NullAddress
    /// note: 程式中沒有實作完整, 未來的你, 若是需要完善 CIP 協定時, 可以參考這個
    /// </summary>
    public enum CommonPacketTypeId : ushort
    {
        /// <summary>
        /// Address (connected) item.
        /// </summary>
       SequencedAddressItem = 0x8002,

        /// <summary>
        /// List identity.
        /// </summary>
        ListIdentityResponse = 0x0C,

        /// <summary>
        /// O to T item (connected).
        /// </summary>
        SocketAddrInfo_O2T = 0x8000,

        /// <summary>
        /// T to O item (connected).
        /// </summary>
        SocketAddrInfo_T2O = 0x8001,

        /// <summary>
        /// 在 PLC 中, easy mode 或 expert 模式, 都會自行定義一個 NullAddress, 來提供 SAIDA, SBIDA, STIDA 等用途.
        /// </summary>
        NullAddress = 0x0,

        /// <summary>
        /// Connected data item.
        /// </summary>
        ConnectionBased = 0xA1,

        /// <summary>
        /// Unconnected Message.
        /// </summary>
        UnconnectedMessage = 0xB2,

        /// <summary>
        /// Connection transport packet.
        /// </summary>
        ConnectedTransportPacket = 0xB1
    }
}

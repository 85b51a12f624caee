/*
 * Pairs parameter names with the numeric addresses they are read from. Entries from 0x04 to 0x1f
 * are real addresses, and those from 0xF000 up are set apart.
 */
namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData
{
    /// <summary>
    /// CPU MODEL 裡面有關GUI_FW_SCM_Slot_0 等的address
    /// </summary>
    public enum PlcNwRelatedParasAddress
    {
        AS00SCM_CANOPEN_STATIONID = 0x1e,

        AS00SCM_CANOPEN_BITRATE = 0x1f,

        /// <summary>
        /// Each Slot1 entry is its Slot0 entry plus 0x14. For example, the station ID is 0x04 for
        /// Slot0 and 0x18 for Slot1.
        /// </summary>
        AS00SCM_MODBUS_SLOT0_STATIONID = 0x04,

        AS00SCM_MODBUS_SLOT0_BAUDRATE = 0x05,

        AS00SCM_MODBUS_SLOT0_PROTOCOL_FORMAT = 0x06,

        /// <summary>
        /// This evaluates to 0x05 - 4 = 0x01, which no other member uses.
        /// </summary>
        AS00SCM_MODBUS_SLOT0_PROTOCOL = AS00SCM_MODBUS_SLOT0_BAUDRATE - 4,

        AS00SCM_MODBUS_SLOT1_STATIONID = 0x18,

        AS00SCM_MODBUS_SLOT1_BAUDRATE = 0x19,

        AS00SCM_MODBUS_SLOT1_PROTOCOL_FORMAT = 0x1a,

        /// <summary>
        /// This evaluates to 0x19 - 4 = 0x15.
        /// </summary>
        AS00SCM_MODBUS_SLOT1_PROTOCOL = AS00SCM_MODBUS_SLOT1_BAUDRATE - 4,

        // Parameters the network topology designer (093) reads; no table in the tree gives their addresses:
        // the numbers from 0xF000 on are this tree's own.
        CAN_NO_SAME_STATION_ID = 0xF000,
        CAN_STATION_ID = 0xF001,
        CC2Protocol = 0xF002,
        CCProtocol = 0xF003,
        Commport2Format = 0xF004,
        CommportFormat = 0xF005,
        FunctionCard1Protocol = 0xF006,
        FunctionCard2Protocol = 0xF007,
        IPAddress = 0xF008,
        MODBUS_BAUD_RATE = 0xF009,
        MODBUS_PRITY = 0xF00A,
        MODBUS_RJ45_BAUD_RATE = 0xF00B,
        MODBUS_RJ45_PRITY = 0xF00C,
        MODBUS_RJ45_STATION_ID = 0xF00D,
        MODBUS_RJ45_STOP_BITS = 0xF00E,
        MODBUS_STOP_BITS = 0xF00F,
        MODBUS_S_STATION_ID = 0xF010,
        RTUSalveID = 0xF011,
        SC_SI1_EtherNetIP_Apply = 0xF012,
        SC_SI1_EtherNetIP_Mode = 0xF013,
        SC_SI1_EtherNetIP_Rst = 0xF014,
        SC_SI2_EtherNetIP_Apply = 0xF015,
        SC_SI2_EtherNetIP_Mode = 0xF016,
        SC_SI2_EtherNetIP_Rst = 0xF017,
        SC_SI_DNETMaster_Mode = 0xF018,
        SC_SI_DNETMaster_StrDTAddr = 0xF019,
        TCPSlaveID = 0xF01A,
        eScmPort0BaudRate = 0xF01B,
        /// <summary>
        /// The 0xF000 block runs one apart in declaration order up to 0xF01C. None of it overlaps
        /// the 0x01–0x1f addresses above.
        /// </summary>
        eScmPort1BaudRate = 0xF01C,

    }
}

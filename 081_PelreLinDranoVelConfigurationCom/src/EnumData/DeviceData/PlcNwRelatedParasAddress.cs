namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData
{
    /// <summary>
    /// CPU MODEL 裡面有關GUI_FW_SCM_Slot_0 等的address
    /// </summary>
    public enum PlcNwRelatedParasAddress
    {
        /// <summary>
        /// These are parameter addresses inside the CPU model, so the numbers must match that
        /// parameter layout exactly.
        /// </summary>
        AS00SCM_CANOPEN_STATIONID = 0x1e,

        AS00SCM_CANOPEN_BITRATE = 0x1f,

        AS00SCM_MODBUS_SLOT0_STATIONID = 0x04,

        AS00SCM_MODBUS_SLOT0_BAUDRATE = 0x05,

        AS00SCM_MODBUS_SLOT0_PROTOCOL_FORMAT = 0x06,

        /// <summary>
        /// This is 0x05 - 4 = 0x01, which ties the protocol address to the baud-rate address.
        /// </summary>
        AS00SCM_MODBUS_SLOT0_PROTOCOL = AS00SCM_MODBUS_SLOT0_BAUDRATE - 4,

        AS00SCM_MODBUS_SLOT1_STATIONID = 0x18,

        AS00SCM_MODBUS_SLOT1_BAUDRATE = 0x19,

        AS00SCM_MODBUS_SLOT1_PROTOCOL_FORMAT = 0x1a,

        /// <summary>
        /// This is 0x19 - 4 = 0x15, the same -4 offset used for slot 0.
        /// </summary>
        AS00SCM_MODBUS_SLOT1_PROTOCOL = AS00SCM_MODBUS_SLOT1_BAUDRATE - 4,

    }
}

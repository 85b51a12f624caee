namespace SolsaVel.Common.Communication.Protocol.AS
{
    /// <summary>
    /// The Modbus addresses of the device areas of an AS controller.
    /// </summary>
    public static class DeviceAddress
    {
        /// <summary> Special relays start at 0x4000. </summary>
        public static uint SM(int number) => 0x4000u + (uint)number;
    }

    /// <summary>
    /// The station numbers that a scan addresses: the CPU answers as station 0.
    /// </summary>
    public enum SCAN_TARGET_DEVICE_SLAVE_ID : short
    {
        CPU1 = 0,
    }
}

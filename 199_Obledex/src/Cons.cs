/// <summary>
/// Collects the update tool's shared constants: its title and version, integer codes for file
/// types, user levels, thread and update states, update steps, update targets, CPU modes and USB
/// device kinds, plus USB vendor and product IDs, transfer block sizes and flash addresses. Each
/// code group counts up from 0 except the CPU modes, which start at 1. The codes are plain ints
/// rather than enums, so nothing stops a value from one group being passed where another group is
/// expected.
/// </summary>
internal static class Cons
{
    public const string PRG_TXT = "SOLRADEX Firmware Update Tool";
    public const string VER = "1.33.3";
    public const int FILE_TYP_UNKNOW = 0;
    public const int FILE_TYP_A3 = 1;
    public const int FILE_TYP_HEX = 2;
    public const int FILE_TYP_FPGA = 3;
    public const int FILE_TYP_A2 = 4;
    public const int USER_TYP_CST = 0;
    public const int USER_TYP_FACT = 1;
    public const int USER_TYP_LAB = 2;
    public const int USER_TYP_RD = 3;
    public const int USER_TYP_GOD = 4;
    /// <summary>
    /// USER_TYP has the same value as USER_TYP_CST.
    /// </summary>
    public const int USER_TYP = 0;
    public const ushort A3_VID = 0x5DD;
    public const ushort A3_PID = 0x603;
    public const ushort TI_VID = 0x1CBE;
    public const ushort TI_PID = 0xFF;
    /// <summary>
    /// 0x13256 is 78422 in decimal.
    /// </summary>
    public const int FPGA_LEN = 0x13256;
    public const int TRD_STS_STOP = 0;
    public const int TRD_STS_RUN = 1;
    public const int TRD_STS_ERR = 2;
    /// <summary>
    /// USB blocks are 0x40 (64) bytes, twice the 0x20 (32) bytes of serial blocks.
    /// </summary>
    public const int MAX_USB_TX_SIZE = 0x40;
    public const int MAX_COM_TX_SIZE = 0x20;
    public const int U_STEP_IDLE = 0;
    public const int U_STEP_WT = 1;
    public const int U_STEP_GETCMD = 2;
    public const int U_STEP_INIT = 3;
    public const int U_STEP_WRITE = 4;
    public const int U_STEP_ERASE = 5;
    public const int U_STEP_READ = 6;
    public const int U_STEP_END = 7;
    public const int U_STEP_EXIT = 8;
    public const int U_TYP_NONE = 0;
    public const int U_TYP_DSP = 1;
    public const int U_TYP_FPGA = 2;
    public const int CPU_CPU1 = 1;
    public const int CPU_CPU2 = 2;
    public const int CPU_CPU_DUAL = 3;
    public const int CPU_CPU1_RAM = 4;
    public const int CPU_CPU1_NORMAL = 5;
    public const int CPU_CPU1_DFU = 6;
    public const int CPU_CPU2_NORMAL = 7;
    public const int CPU_CPU2_DFU = 8;
    public const int CPU_CPU1_VERIFY = 9;
    public const int CPU_CPU2_VERIFY = 10;
    public const int CPU_CPU1_RECOVER = 11;
    public const int CPU_CPU1_SECTA = 12;
    public const int CPU_CPU1_PROGALL = 13;
    public const int CPU_CPU1_VERIALL = 14;
    public const int USB_DEV_NULL = 0;
    public const int USB_DEV_TI = 1;
    public const int USB_DEV_DELTA = 2;
    public const int UPD_STS_IDLE = 0;
    public const int UPD_STS_BUSY = 1;
    public const int UPD_STS_DONE = 2;
    public const int UPD_STS_ERR = 3;
    public const ushort ENC_PWD = 0xA55A;
    /// <summary>
    /// These flags are compile-time constants: USB is on and the serial port is off.
    /// </summary>
    public const bool USE_USB = true;
    public const bool USE_COM = false;
    public const string DEF_URL = "https://updates.example/IA/IMS/";
    public const byte ITEL_HEX_STR = 0;
    public const byte ITEL_HEX_BTNUM = 1;
    public const byte ITEL_HEX_CODE = 8;
    public const byte ITEL_HEX_DATA = 9;
    public const byte VERIFY_BLK_NUM = 0x32;
    public const int DATA_NUM = 0x10000;
    /// <summary>
    /// This address and DEV_ID_SECTA_ADDR both lie just below 0x82000, in the first sector of
    /// SectorParser's map. DEV_ID_SECTN_ADDR lies in the last sector, which starts at 0xBE000.
    /// </summary>
    public const int LDR_VER_ADDR = 0x81FF8;
    public const int DEV_ID_SECTA_ADDR = 0x81FFC;
    public const int DEV_ID_SECTN_ADDR = 0xBE9FC;
}

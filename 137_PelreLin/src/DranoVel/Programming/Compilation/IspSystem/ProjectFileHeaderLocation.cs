/*
 * Holds byte offsets into the HeaderLength (0xA4 = 164) byte project file header that
 * ProjectFileHeaderGenerator fills. ExeCode equals HeaderLength because saved executable code
 * starts right after the header. The gaps give 16 bytes each to PlcPassword and PlcId, and 40
 * bytes to SubProgramPassword before AnsiCodePage.
 */
namespace PelreLin.DranoVel.Programming.Compilation.IspSystem
{
    public static class ProjectFileHeaderLocation
    {
        public static int Version = 0x0000000C;
        public static int DeviceSerialNumber = 0x00000010;

        public static int Software = 0x00000015;

        public static int InitialValueCRC = 0x0000001A;

        public static int PlcPasswordRetryCount = 0x0000002C;

        public static int PlcPasswordLength = 0x0000002D;

        public static int PlcPassword = 0x0000002E;

        public static int PlcIdLength = 0x0000003E;

        public static int PlcId = 0x0000003F;

        public static int SubProgramPasswordLength = 0x0000004F;

        public static int SubProgramPassword = 0x00000050;

        public static int ExeNewCheckSum = 0x00000088; // 136

        public static int AnsiCodePage = 0x00000078;

        public static int TaskInfo = 0x0000008C; //140

        /// <summary>
        /// Two bytes are written here; the next field starts 4 bytes later.
        /// </summary>
        public static int ExeOldCheckSum = 0x00000090;

        public static int ProjectSize = 0x00000094;//148

        public static int ProjectStartPos = 0x00000098;//152

        /// <summary>
        /// The last four fields are 4 bytes each and end exactly at HeaderLength.
        /// </summary>
        public static int ExeCodeSize = 0x0000009C;//156

        public static int ExeSimpleCheckSum = 0x000000A0;//160

        public static int ExeCode = 0x000000A4;//164

        public static int HeaderLength = 0x000000A4;//164
    }
}

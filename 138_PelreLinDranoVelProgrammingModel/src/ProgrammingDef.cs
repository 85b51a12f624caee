/*
 * Defines editor-wide constants and instruction checks. These are three command name strings, a
 * tooltip duration, two string tests over InstructionPattern names, the ONLINE_MODE enumeration
 * and two reserved element counts.
 */
namespace PelreLin.DranoVel.Programming.Model
{
    public static class TooltipOptions
    {
        /// <summary>
        /// This is a mutable static, so a change made anywhere applies to every later reader.
        /// </summary>
        public static int BlockShowDuration = 300000;
    }

    /// <summary>
    /// Only static members, constants and a nested enum live here, although the class itself is not
    /// static.
    /// </summary>
    public class ProgrammingDef
    {
        /// <summary>
        /// As const values these strings are copied into calling assemblies at compile time, so
        /// changing them requires those assemblies to be rebuilt.
        /// </summary>
        public const string DATA_FORMATE = "ProgrammingCommand";
        public const string VERTICAL_LINE_FORMATE = "VerticalLineCommand";
        public const string MOVE_BLOCK_FORMATE = "MoveBlockCommand";

        /// <summary>
        /// 是否為訂製化動作指令
        /// </summary>
        /// <param name="Instruction"></param>
        /// <returns></returns>
        public static bool IsOutlinkCommand(string Instruction)
        {
            // String == compares ordinally and case-sensitively, so the input must match a pattern
            // exactly. The accepted set is the coil out, set and reset patterns with their
            // abbreviations, plus JUMP.
            if (Instruction == InstructionPattern.COIL_OUT ||
                Instruction == InstructionPattern.COIL_OUT_ABBR || 
                Instruction == InstructionPattern.COIL_SET ||
                Instruction == InstructionPattern.COIL_SET_ABBR || 
                Instruction == InstructionPattern.COIL_RST ||
                Instruction == InstructionPattern.COIL_RST_ABBR || 
                Instruction == InstructionPattern.JUMP)
            {
                return true;
            }

            return false;
        }
        public static bool IsValidKeyinCommand(string Instruction)
        {
            // Accepts every pattern IsOutlinkCommand accepts plus the contact, trigger and FB
            // trigger patterns, so any outlink command is also a valid key-in command.
            if (Instruction == InstructionPattern.CONTACT_OPEN  ||
                Instruction == InstructionPattern.CONTACT_OPEN_ALIAS1 ||
                Instruction == InstructionPattern.CONTACT_OPEN_ALIAS2 ||
                Instruction == InstructionPattern.CONTACT_CLOSE ||
                Instruction == InstructionPattern.CONTACT_CLOSE_ALIAS1 ||
                Instruction == InstructionPattern.CONTACT_CLOSE_ALIAS2 ||
                Instruction == InstructionPattern.CONTACT_ASCEND ||
                Instruction == InstructionPattern.CONTACT_ASCEND_ALIAS1 ||
                Instruction == InstructionPattern.CONTACT_ASCEND_ALIAS2 ||
                Instruction == InstructionPattern.CONTACT_ASCEND_ALIAS3 ||
                Instruction == InstructionPattern.CONTACT_ASCEND_NOT    ||
                Instruction == InstructionPattern.CONTACT_DESCEND ||
                Instruction == InstructionPattern.CONTACT_DESCEND_ALIAS1 ||
                Instruction == InstructionPattern.CONTACT_DESCEND_ALIAS2 ||
                Instruction == InstructionPattern.CONTACT_DESCEND_ALIAS3 ||
                Instruction == InstructionPattern.CONTACT_DESCEND_NOT ||
                Instruction == InstructionPattern.CONTACT_DESCEND_ALIAS5 ||
                Instruction == InstructionPattern.COIL_OUT ||
                Instruction == InstructionPattern.COIL_OUT_ABBR ||
                Instruction == InstructionPattern.COIL_SET ||
                Instruction == InstructionPattern.COIL_SET_ABBR ||
                Instruction == InstructionPattern.COIL_RST ||
                Instruction == InstructionPattern.COIL_RST_ABBR ||
                Instruction == InstructionPattern.JUMP ||
                Instruction == InstructionPattern.TRIGGER_NOT ||
                Instruction == InstructionPattern.TRIGGER_ASCEND ||
                Instruction == InstructionPattern.TRIGGER_DESCEND ||
                Instruction == InstructionPattern.FB_TRIGGER_DESCEND ||
                Instruction == InstructionPattern.FB_TRIGGER_ASCEND)
            {
                return true;
            }
            // Anything that does not exactly equal one of the listed patterns returns false.
            return false;
        }
        /// <summary>
        /// 圖程模式啟用類別
        /// </summary>
        public enum ONLINE_MODE
        {
            /// <summary>
            /// The members from MODE_OFFLINE to MODE_ONLINE_DEBUG_EDIT_ONLY are single bits, 1
            /// through 64, and the member set to 0 has none of them.
            /// </summary>
            MODE_OFFLINE = 1,   //離線模式        
            MODE_MONITOR_PROGRAM = 2, //線上模式－－程式
            MODE_MONITOR = 4,   //線上模式－－監控
            MODE_DEBUG = 8,   //線上模式－－除錯
            MODE_EDIT = 16,  //線上模式－－可編輯
            MODE_READONLY_NO_MONITOR = 32,  //離線檢子為readonly模式
            MODE_ONLINE_DEBUG_EDIT_ONLY = 64,  //線上可debug編輯
            MODE_READONLY_NO_MONITOR_AND_ONLINE_DEBUG_EDIT = 0,
            /// <summary>
            /// From here on the values are multiples of 128 rather than separate bits. For example,
            /// BREAK at 384 equals ARRAY_MONITOR plus AUTO_CONNECT, so these members can only be
            /// compared whole, not combined or tested with bit masks.
            /// </summary>
            ARRAY_MONITOR = 128,
            AUTO_CONNECT = 256,
            BREAK = 384,
            CONNECTION_EDITED = 512,
            CONNECT_NOT_MODIFY = 640,
            CONNECT_NOT_MODIFY_ONLINE_EDIT = 768,
            DEBUG_BLOCK = 896,
            DEBUG_CONTINUE = 1024,
            DEBUG_NETWORK = 1152,
            EDITOR = 1280,
            EXECUTE = 1408,
            EXECUTING = 1536,
            F2FCOMMUNICATION = 1664,
            FORCE = 1792,
            FORCE_EDITED = 1920,
            IN_OFFLINE_MODE = 2048,
            LadderDiagram = 2176,
            MODE = 2304,
            MODE_DESIGN = 2432,
            MONITORING = 2560,
            MONITOR_MODE = 2688,
            MONITOR_MODIFY = 2816,
            NORMAL = 2944,
            NO_ONLINE_MODE = 3072,
            OBJECT_EDITED = 3200,
            ONLINE = 3328,
            ONLINEEDIT = 3456,
            ONLINEEDIT_CMD = 3584,
            ONLINE_CMD = 3712,
            ONLINE_LADDER = 3968,
            ONLINE_MODE_DEBUG_PROGRAM_DOWNLOAD_FINISH = 4096,
            ONLINE_MODE_DEBUG_RUN = 4224,
            ONLINE_MODE_DEBUG_STOP = 4352,
            ONLINE_MODIFY = 4480,
            ONLINE_MONITOR = 4608,
            ONLINE_NULL = 4736,
            ONLINE_PORT_LOCAL = 4864,
            ONLINE_PORT_OTHER = 4992,
            ONLINE_PORT_SIMULATION = 5120,
            ONLINE_SIM = 5248,
            ONLINE_SIMULATION = 5376,
            ONLINE_SIMULATION_OTHER = 5504,
            ONLINE_SIMULATOR = 5632,
            ONLINE_SYSTEM_PAUSE = 5760,
            ON_BREAK = 5888,
            OPC_UA = 6016,
            OPERATE = 6144,
            OnlineMonitorEditing = 6656,
            OnlineMonitorEditingForcinging = 6784,
            PLC = 6912,
            POUMONITORING = 7040,
            PREVIEW_ONLINE = 7168,
            PROJECT_TRANSFER = 7296,
            READ = 7424,
            ROODONLY = 7552,
            RUN = 7680,
            SIMULATING = 7808,
            SIMULATION = 7936,
            SIMULATION_MODE = 8064,
            SIMULATION_MODE_DIFF = 8192,
            SIMULATION_MONITORING_ONLY = 8320,
            SIMULATION_WRITE = 8448,
            Unknown = 8576,
            YONLINE_EDIT = 8704,
            FORCE_MODE = 8832,
            MODIFY_MODE = 8960,
            SINGLE_MONITOR_MODE = 9088,
        }
        /// <summary>
        /// Reserved size for Logic calculation, indended for 公司即時限制與配置方式
        /// </summary>
        public static readonly int Input_AddElements_Count = 5;
        /// <summary>
        ///  Reserved size for Logic calculation, indended for 公司即時限制與配置方式
        /// </summary>
        public static readonly int Output_AddElements_Count = 5;
    }
}

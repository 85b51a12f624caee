namespace PelreLin.DranoVel.Programming.Model
{
    public static class TooltipOptions
    {
        /// <summary>
        /// Counted in milliseconds as WPF tooltips are, 300000 is five minutes.
        /// </summary>
        public static int BlockShowDuration = 300000;
    }

    public class ProgrammingDef
    {
        /// <summary>
        /// These strings name clipboard data formats, so copy and paste only match when both sides
        /// use the same text.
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
            // Output coils (OUT, SET, RST, including their short forms) and JUMP end a rung, so
            // these are the end-of-rung commands.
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
            // Plain string equality: case and spacing must match the patterns exactly, and null
            // returns false.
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
            return false;
        }
        /// <summary>
        /// 圖程模式啟用類別
        /// </summary>
        public enum ONLINE_MODE
        {
            /// <summary>
            /// The values are single bits so modes can be combined as flags, for example MONITOR |
            /// DEBUG = 12.
            /// </summary>
            MODE_OFFLINE = 1,   //離線模式        
            MODE_MONITOR_PROGRAM = 2, //線上模式－－程式
            MODE_MONITOR = 4,   //線上模式－－監控
            MODE_DEBUG = 8,   //線上模式－－除錯
            MODE_EDIT = 16,  //線上模式－－可編輯
            MODE_READONLY_NO_MONITOR = 32,  //離線檢子為readonly模式
            MODE_ONLINE_DEBUG_EDIT_ONLY = 64,  //線上可debug編輯
            /// <summary>
            /// Zero is the empty flag set, so it is what any test against no bits at all returns.
            /// </summary>
            MODE_READONLY_NO_MONITOR_AND_ONLINE_DEBUG_EDIT = 0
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

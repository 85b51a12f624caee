namespace PelreLin.DranoVel.Localization.Resources {
    using System;
    
    
    /// <summary>
    ///   一個強型別的資源類別，用於查詢當地語系化字串等。
    /// </summary>
    public partial class Language {
        
        public static string MOT_BASICDESIGNER_MOTION_SAVE_TO {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_SAVE_TO", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢 Motion Tools 的當地語系化字串。
        /// </summary>
        public static string MOT_BASICDESIGNER_MOTION_TOOLS {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_TOOLS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Capture and Compare 的當地語系化字串。
        /// </summary>
        public static string MOT_Capture_and_Compare {
            get {
                return ResourceManager.GetString("MOT_Capture_and_Compare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Close all scope before do upgrade.
        ///請在開始韌體升級前關閉所有示波器. 的當地語系化字串。
        /// </summary>
        public static string MOT_CLOSE_SCOPE {
            get {
                return ResourceManager.GetString("MOT_CLOSE_SCOPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Continue 的當地語系化字串。
        /// </summary>
        public static string MOT_Continue {
            get {
                return ResourceManager.GetString("MOT_Continue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Coordinate 的當地語系化字串。
        /// </summary>
        public static string MOT_Coordinate {
            get {
                return ResourceManager.GetString("MOT_Coordinate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 DisableAxis 的當地語系化字串。
        /// </summary>
        public static string MOT_DisableAxis {
            get {
                return ResourceManager.GetString("MOT_DisableAxis", resourceCulture);
            }
        }
        
        public static string MOT_DOWNLOAD_DISABLE_SLAVE_FUNCTION_IS_OPEN {
            get {
                return ResourceManager.GetString("MOT_DOWNLOAD_DISABLE_SLAVE_FUNCTION_IS_OPEN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Electronic Cam Design 的當地語系化字串。
        /// </summary>
        public static string MOT_ECAM {
            get {
                return ResourceManager.GetString("MOT_ECAM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Before lectronic Cam Non-Retain Initialization, please disconnect the Motion EtherCAT Slaves. 的當地語系化字串。
        /// </summary>
        public static string MOT_ECam_Non_Retain_Initialization_Confirm {
            get {
                return ResourceManager.GetString("MOT_ECam_Non_Retain_Initialization_Confirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 EnableAxis 的當地語系化字串。
        /// </summary>
        public static string MOT_EnableAxis {
            get {
                return ResourceManager.GetString("MOT_EnableAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Fw need to upgrade to {0}. 的當地語系化字串。
        /// </summary>
        public static string MOT_FW_Need_To_Upgrade_To {
            get {
                return ResourceManager.GetString("MOT_FW_Need_To_Upgrade_To", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 G-Code auto fit 的當地語系化字串。
        /// </summary>
        public static string MOT_G_CODE_AUTO_FIT {
            get {
                return ResourceManager.GetString("MOT_G_CODE_AUTO_FIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 CCW Circular interpolation 的當地語系化字串。
        /// </summary>
        public static string MOT_G_CODE_CCW_CIRCULAR_INTERPOLATION {
            get {
                return ResourceManager.GetString("MOT_G_CODE_CCW_CIRCULAR_INTERPOLATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 CCW Helical interpolation 的當地語系化字串。
        /// </summary>
        public static string MOT_G_CODE_CCW_HELICAL_INTERPOLATION {
            get {
                return ResourceManager.GetString("MOT_G_CODE_CCW_HELICAL_INTERPOLATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 CW Circular interpolation 的當地語系化字串。
        /// </summary>
        public static string MOT_G_CODE_CW_CIRCULAR_INTERPOLATION {
            get {
                return ResourceManager.GetString("MOT_G_CODE_CW_CIRCULAR_INTERPOLATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 CW Helical interpolation 的當地語系化字串。
        /// </summary>
        public static string MOT_G_CODE_CW_HELICAL_INTERPOLATION {
            get {
                return ResourceManager.GetString("MOT_G_CODE_CW_HELICAL_INTERPOLATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Horizontal down rotate 的當地語系化字串。
        /// </summary>
        public static string MOT_G_CODE_HORIZONTAL_DOWN_ROTATE {
            get {
                return ResourceManager.GetString("MOT_G_CODE_HORIZONTAL_DOWN_ROTATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Horizontal top rotate 的當地語系化字串。
        /// </summary>
        public static string MOT_G_CODE_HORIZONTAL_TOP_ROTATE {
            get {
                return ResourceManager.GetString("MOT_G_CODE_HORIZONTAL_TOP_ROTATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Liner interpolation 的當地語系化字串。
        /// </summary>
        public static string MOT_G_CODE_LINER_INTERPOLATION {
            get {
                return ResourceManager.GetString("MOT_G_CODE_LINER_INTERPOLATION", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢 Show G0 trace 的當地語系化字串。
        /// </summary>
        public static string MOT_G_CODE_SHOW_G0_TRACE {
            get {
                return ResourceManager.GetString("MOT_G_CODE_SHOW_G0_TRACE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Show grid 的當地語系化字串。
        /// </summary>
        public static string MOT_G_CODE_SHOW_GRID {
            get {
                return ResourceManager.GetString("MOT_G_CODE_SHOW_GRID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Vertical CCW rotate 的當地語系化字串。
        /// </summary>
        public static string MOT_G_CODE_VERTICAL_CCW_ROTATE {
            get {
                return ResourceManager.GetString("MOT_G_CODE_VERTICAL_CCW_ROTATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Vertical CW rotate 的當地語系化字串。
        /// </summary>
        public static string MOT_G_CODE_VERTICAL_CW_ROTATE {
            get {
                return ResourceManager.GetString("MOT_G_CODE_VERTICAL_CW_ROTATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 XY Plane 的當地語系化字串。
        /// </summary>
        public static string MOT_G_CODE_XY_PLANE {
            get {
                return ResourceManager.GetString("MOT_G_CODE_XY_PLANE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 XZ Plane 的當地語系化字串。
        /// </summary>
        public static string MOT_G_CODE_XZ_PLANE {
            get {
                return ResourceManager.GetString("MOT_G_CODE_XZ_PLANE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 YZ Plane 的當地語系化字串。
        /// </summary>
        public static string MOT_G_CODE_YZ_PLANE {
            get {
                return ResourceManager.GetString("MOT_G_CODE_YZ_PLANE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 G Code 的當地語系化字串。
        /// </summary>
        public static string MOT_GCode {
            get {
                return ResourceManager.GetString("MOT_GCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 G-Code error列表 的當地語系化字串。
        /// </summary>
        public static string MOT_GCODE_ERROR {
            get {
                return ResourceManager.GetString("MOT_GCODE_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Gcode Unknown error at line %d, column %d. 的當地語系化字串。
        /// </summary>
        public static string MOT_GCODE_UNKNOWN_ERROR {
            get {
                return ResourceManager.GetString("MOT_GCODE_UNKNOWN_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 G Code Execute 的當地語系化字串。
        /// </summary>
        public static string MOT_GCodeFlash {
            get {
                return ResourceManager.GetString("MOT_GCodeFlash", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 G Code export to SDCard 的當地語系化字串。
        /// </summary>
        public static string MOT_GCodeSDCard {
            get {
                return ResourceManager.GetString("MOT_GCodeSDCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Mechanical Calibration 的當地語系化字串。
        /// </summary>
        public static string MOT_Mechanical_Calibration {
            get {
                return ResourceManager.GetString("MOT_Mechanical_Calibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Mechanical Set 的當地語系化字串。
        /// </summary>
        public static string MOT_Mechanical_Set {
            get {
                return ResourceManager.GetString("MOT_Mechanical_Set", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 重啟軸 的當地語系化字串。
        /// </summary>
        public static string MOT_MENU_RESTART {
            get {
                return ResourceManager.GetString("MOT_MENU_RESTART", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Motion 的當地語系化字串。
        /// </summary>
        public static string MOT_Motion {
            get {
                return ResourceManager.GetString("MOT_Motion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Motion Tools 的當地語系化字串。
        /// </summary>
        public static string MOT_MotionTools {
            get {
                return ResourceManager.GetString("MOT_MotionTools", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 NC参数 的當地語系化字串。
        /// </summary>
        public static string MOT_NC_Parameter {
            get {
                return ResourceManager.GetString("MOT_NC_Parameter", resourceCulture);
            }
        }
        
        public static string MOT_Non_Retain_Initialization_Is_Disabled {
            get {
                return ResourceManager.GetString("MOT_Non_Retain_Initialization_Is_Disabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 One Axis Wizard 的當地語系化字串。
        /// </summary>
        public static string MOT_One_Axis_Wizard {
            get {
                return ResourceManager.GetString("MOT_One_Axis_Wizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 OP 模式 的當地語系化字串。
        /// </summary>
        public static string MOT_OP_Mode {
            get {
                return ResourceManager.GetString("MOT_OP_Mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 PR Table 的當地語系化字串。
        /// </summary>
        public static string MOT_Point_Table {
            get {
                return ResourceManager.GetString("MOT_Point_Table", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 PT Table 的當地語系化字串。
        /// </summary>
        public static string MOT_Position_Table {
            get {
                return ResourceManager.GetString("MOT_Position_Table", resourceCulture);
            }
        }
        
        public static string MOT_POSITIONING_PLAN_TABLE_ERROR {
            get {
                return ResourceManager.GetString("MOT_POSITIONING_PLAN_TABLE_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Interrupt signal 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_AbortSignal {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_AbortSignal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 A/B phase pulse 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_ABPhase {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_ABPhase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 AbsolutePosition 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_AbsolutePosition {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_AbsolutePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 AbsolutePositionAddress 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_AbsolutePositionAddress {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_AbsolutePositionAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Absolute position address 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_AbsolutePositionAddress_Speed {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_AbsolutePositionAddress_Speed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 AbsolutePositionAddress 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_AbsolutePositionAddress_Velocity_ACC_DEC_Time {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_AbsolutePositionAddress_Velocity_ACC_DEC_Time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Acc/Dec_time 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_AccDecTime {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_AccDecTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Acceleration time(ms) 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_AccelerationTime {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_AccelerationTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Add 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Add {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Add", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Address control mode 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_AddressMode {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_AddressMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Axis1 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Axis1 {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Axis1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Axis2 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Axis2 {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Axis2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Axis3 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Axis3 {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Axis3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Axis4 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Axis4 {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Axis4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Axis5 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Axis5 {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Axis5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Axis6 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Axis6 {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Axis6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 AxisNumber 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_AxisNumber {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_AxisNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 AxisSetting 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_AxisSetting {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_AxisSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Axis Simulation 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_AxisSimulation {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_AxisSimulation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Bias_speed 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_BiasSpeed {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_BiasSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Cancel 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Cancel {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 CenterShiftValue 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_CenterShiftValue {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_CenterShiftValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Check password 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_CheckPassword {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_CheckPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Clear 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Clear {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Clear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Clockwise 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Clockwise {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Clockwise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 CompletionAction 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_CompletionAction {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_CompletionAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Completion flag 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_CompletionFlag {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_CompletionFlag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Continue 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Continue {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Continue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Coordinate 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Coordinate {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Coordinate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Counterclockwise 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Counterclockwise {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Counterclockwise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Data Limit 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_DataLimit {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_DataLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Deceleration time(ms) 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_DecelerationTime {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_DecelerationTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 小數點位數超過允許範圍，請檢查 的當地語系化字串。
        /// </summary>
        public static string MOT_POSITIONPLANTABLE_DECIMAL_NUMBER {
            get {
                return ResourceManager.GetString("MOT_POSITIONPLANTABLE_DECIMAL_NUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 系統預設值 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_DefaultSettings {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_DefaultSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Delete 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Delete {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Direction 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Direction {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Direction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Double-axis 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_DoubleAxis {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_DoubleAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Double-axis circle 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_DoubleAxisCircle {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_DoubleAxisCircle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Enable 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Enable {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Enable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 End 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_End {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_End", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 在輸出模式設為單軸及雙軸的情況下，資料型態只可設為D型態 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Error_Out_Of_DataType_Only_D {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Error_Out_Of_DataType_Only_D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 5 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Five {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Five", resourceCulture);
            }
        }
        
        public static string MOT_PositionPlanTable_FocusNumber {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_FocusNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 4 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Four {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Four", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 ID 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_ID {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 在輸出模式只能設為雙軸時，表格資料型態只能設為DWORD 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Message_Use_DWORD {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Message_Use_DWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Move Down 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_MoveDown {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_MoveDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Move Up 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_MoveUp {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_MoveUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Next step 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_NextStep {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_NextStep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 NumberSetting 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_NumberSetting {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_NumberSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Ok 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Ok {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 1 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_One {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_One", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Output pulse 的當地語系化字串。
        /// </summary>
        public static string MOT_POSITIONPLANTABLE_OUTPUT_PULSE {
            get {
                return ResourceManager.GetString("MOT_POSITIONPLANTABLE_OUTPUT_PULSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 OutputMode 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_OutputMode {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_OutputMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 在此輸出模式下，只能加一組雙軸 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_PairAxisAddError {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_PairAxisAddError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Pair-Axis Simulating Mode 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_PairAxisSimulatingMode {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_PairAxisSimulatingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Please enter password. 的當地語系化字串。
        /// </summary>
        public static string MOT_POSITIONPLANTABLE_PASSWORD_EMPTY {
            get {
                return ResourceManager.GetString("MOT_POSITIONPLANTABLE_PASSWORD_EMPTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 password length is not in range(4,16). 的當地語系化字串。
        /// </summary>
        public static string MOT_POSITIONPLANTABLE_PASSWORD_LENGTH_NOT_IN_RANGE {
            get {
                return ResourceManager.GetString("MOT_POSITIONPLANTABLE_PASSWORD_LENGTH_NOT_IN_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Password inconsistent. 的當地語系化字串。
        /// </summary>
        public static string MOT_POSITIONPLANTABLE_PASSWORD_NOT_MATCH {
            get {
                return ResourceManager.GetString("MOT_POSITIONPLANTABLE_PASSWORD_NOT_MATCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 checkPWD 的當地語系化字串。
        /// </summary>
        public static string MOT_POSITIONPLANTABLE_POSITIONPLANTABLE_PASSWORD_CHECK {
            get {
                return ResourceManager.GetString("MOT_POSITIONPLANTABLE_POSITIONPLANTABLE_PASSWORD_CHECK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Position Table 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_PositionTable {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_PositionTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Pulse 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Pulse {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Pulse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Pulse and Direction 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_PulseDir {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_PulseDir", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 密碼不一致。 的當地語系化字串。
        /// </summary>
        public static string MOT_POSITIONPLANTABLE_PWD_INCONSISTENT {
            get {
                return ResourceManager.GetString("MOT_POSITIONPLANTABLE_PWD_INCONSISTENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 RelativePosition 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_RelativePosition {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_RelativePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 RelativePositionAddress 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_RelativePositionAddress {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_RelativePositionAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Relative position address 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_RelativePositionAddress_Speed {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_RelativePositionAddress_Speed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 RelativePositionAddress 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_RelativePositionAddress_Velocity_ACC_DEC_Time {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_RelativePositionAddress_Velocity_ACC_DEC_Time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Remark 的當地語系化字串。
        /// </summary>
        public static string MOT_POSITIONPLANTABLE_REMARK {
            get {
                return ResourceManager.GetString("MOT_POSITIONPLANTABLE_REMARK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 The value of the PT table is not written into the controller immediately. 的當地語系化字串。
        /// </summary>
        public static string MOT_POSITIONPLANTABLE_REMARK_LINE1 {
            get {
                return ResourceManager.GetString("MOT_POSITIONPLANTABLE_REMARK_LINE1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 If the &apos;Download when everything else is done&apos; option is checked and the table has positions written 的當地語系化字串。
        /// </summary>
        public static string MOT_POSITIONPLANTABLE_REMARK_LINE2 {
            get {
                return ResourceManager.GetString("MOT_POSITIONPLANTABLE_REMARK_LINE2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 to the controller past the defined &apos;MOT PT no.&apos; value then the positions may be written to the 的當地語系化字串。
        /// </summary>
        public static string MOT_POSITIONPLANTABLE_REMARK_LINE3 {
            get {
                return ResourceManager.GetString("MOT_POSITIONPLANTABLE_REMARK_LINE3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 MPlayer Properties &gt; PT table node &gt; &apos;Download to controller&apos; option, regardless of the PT region used. 的當地語系化字串。
        /// </summary>
        public static string MOT_POSITIONPLANTABLE_REMARK_LINE4 {
            get {
                return ResourceManager.GetString("MOT_POSITIONPLANTABLE_REMARK_LINE4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 In this case the &apos;MOT PT no.&apos; should be modified to reflect a region which does not contain the PT table being edited. 的當地語系化字串。
        /// </summary>
        public static string MOT_POSITIONPLANTABLE_REMARK_LINE5 {
            get {
                return ResourceManager.GetString("MOT_POSITIONPLANTABLE_REMARK_LINE5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 PositioningPlanTable 的當地語系化字串。
        /// </summary>
        public static string MOT_POSITIONPLANTABLE_SETTING {
            get {
                return ResourceManager.GetString("MOT_POSITIONPLANTABLE_SETTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Show all axis 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_ShowAllAxis {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_ShowAllAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Show focus lines direction 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_ShowFocusLinesDirection {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_ShowFocusLinesDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Show word 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_ShowWord {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_ShowWord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Simulate 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Simulate {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Simulate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 SimulatingMode 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_SimulatingMode {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_SimulatingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Single-axis 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_SingleAxis {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_SingleAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Single-axis Mutipule-process 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_SingleAxisMutiProcess {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_SingleAxisMutiProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Single-axis Simulating Mode 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_SingleAxisSimulatingMode {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_SingleAxisSimulatingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 6 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Six {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Six", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 SymbolDevice 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_SymbolDevice {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_SymbolDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 SymbolRegister 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_SymbolRegister {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_SymbolRegister", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 TangentialSpeed 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_TangentialSpeed {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_TangentialSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Target position(pulse) 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_TargetPosition {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_TargetPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Target speed(pps) 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_TargetSpeed {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_TargetSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 3 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Three {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Three", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 2 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Two {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Two", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 UnitName 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_UnitName {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_UnitName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 用户单位 的當地語系化字串。
        /// </summary>
        public static string MOT_POSITIONPLANTABLE_USER_UNIT {
            get {
                return ResourceManager.GetString("MOT_POSITIONPLANTABLE_USER_UNIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 0 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionPlanTable_Zero {
            get {
                return ResourceManager.GetString("MOT_PositionPlanTable_Zero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Positioning plan table 2-axis simulator canceled. 的當地語系化字串。
        /// </summary>
        public static string MOT_POSITIONTABLE_2_AXIS_SIMULATOR {
            get {
                return ResourceManager.GetString("MOT_POSITIONTABLE_2_AXIS_SIMULATOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 自行设定 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionTable_ByUserDefine {
            get {
                return ResourceManager.GetString("MOT_PositionTable_ByUserDefine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 使用中 的當地語系化字串。
        /// </summary>
        public static string MOT_PositionTable_isUsed {
            get {
                return ResourceManager.GetString("MOT_PositionTable_isUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Positioning plan table window is over. 的當地語系化字串。
        /// </summary>
        public static string MOT_POSITIONTABLE_OVER {
            get {
                return ResourceManager.GetString("MOT_POSITIONTABLE_OVER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 Positioning plan table Single-axis simulator canceled. 的當地語系化字串。
        /// </summary>
        public static string MOT_POSITIONTABLE_SINGLE_AXIS_SIMULATOR {
            get {
                return ResourceManager.GetString("MOT_POSITIONTABLE_SINGLE_AXIS_SIMULATOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 PR Table 的當地語系化字串。
        /// </summary>
        public static string MOT_PR_Table {
            get {
                return ResourceManager.GetString("MOT_PR_Table", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 此輸出模式下，表格輸出設定中的第一軸不匹配 的當地語系化字串。
        /// </summary>
        public static string MOT_PT_ERROR_AXIS_OUTPUT_MODE_SETTING_X_INCORRECT {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_AXIS_OUTPUT_MODE_SETTING_X_INCORRECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 此輸出模式下，表格輸出設定中的第二軸不匹配 的當地語系化字串。
        /// </summary>
        public static string MOT_PT_ERROR_AXIS_OUTPUT_MODE_SETTING_Y_INCORRECT {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_AXIS_OUTPUT_MODE_SETTING_Y_INCORRECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 結束條件超出範圍 的當地語系化字串。
        /// </summary>
        public static string MOT_PT_ERROR_EXECONDI_IS_ILLEGAL {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_EXECONDI_IS_ILLEGAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 執行到下一個點的模式錯誤 的當地語系化字串。
        /// </summary>
        public static string MOT_PT_ERROR_EXEFLAG_IS_ILLEGAL {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_EXEFLAG_IS_ILLEGAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 中斷信號超出範圍 的當地語系化字串。
        /// </summary>
        public static string MOT_PT_ERROR_INTERRUPTSIGNAL_IS_ILLEGAL {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_INTERRUPTSIGNAL_IS_ILLEGAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 下一個點超出範圍 的當地語系化字串。
        /// </summary>
        public static string MOT_PT_ERROR_NEXTNO_IS_ILLEGAL {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_NEXTNO_IS_ILLEGAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 符號或設備不可為空,目標位置不可為空,狀態不可為空,輸出模式不可為空 的當地語系化字串。
        /// </summary>
        public static string MOT_PT_ERROR_NO_SYMBOL_OR_DEV {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_NO_SYMBOL_OR_DEV", resourceCulture);
            }
        }
        
        public static string MOT_PT_ERROR_OBJPOS_IS_EMPTY {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_OBJPOS_IS_EMPTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 目標位置(脈波)的轉換錯誤 的當地語系化字串。
        /// </summary>
        public static string MOT_PT_ERROR_OBJPOS_TRANSFER_INPT_ERROR_OBJPOS_TRANSFER_INCORRECT {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_OBJPOS_TRANSFER_INPT_ERROR_OBJPOS_TRANSFER_INCORRECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 加(減)速時間超出允許範圍 的當地語系化字串。
        /// </summary>
        public static string MOT_PT_ERROR_OUT_OF_ACCDECTIME_RANGE {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_OUT_OF_ACCDECTIME_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 加速時間超出允許範圍 的當地語系化字串。
        /// </summary>
        public static string MOT_PT_ERROR_OUT_OF_ACCTIME_RANGE {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_OUT_OF_ACCTIME_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 軸指令脈波超出範圍 的當地語系化字串。
        /// </summary>
        public static string MOT_PT_ERROR_OUT_OF_AXISPULSE_RANGE {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_OUT_OF_AXISPULSE_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 CenterShiftValue位移量超出允許範圍 的當地語系化字串。
        /// </summary>
        public static string MOT_PT_ERROR_OUT_OF_CENTEROFFSET_RANGE {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_OUT_OF_CENTEROFFSET_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 在輸出模式設為單軸及雙軸時，資料型態只可設為D型態 的當地語系化字串。
        /// </summary>
        public static string MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 在輸出模式設為單軸[式1]及雙軸時，資料型態只可設為D型態 的當地語系化字串。
        /// </summary>
        public static string MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D_1 {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_OUT_OF_DATATYPE_ONLY_D_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 減速時間超出允許範圍 的當地語系化字串。
        /// </summary>
        public static string MOT_PT_ERROR_OUT_OF_DECTIME_RANGE {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_OUT_OF_DECTIME_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 目標位置超出允許範圍 的當地語系化字串。
        /// </summary>
        public static string MOT_PT_ERROR_OUT_OF_OBJPOS_RANGE {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_OUT_OF_OBJPOS_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢 目標速度超出允許範圍 的當地語系化字串。
        /// </summary>
        public static string MOT_PT_ERROR_OUT_OF_OBJVEL_RANGE {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_OUT_OF_OBJVEL_RANGE", resourceCulture);
            }
        }
    }
}

namespace PelreLin.DranoVel.Localization.Resources {
    public partial class Language {
        
        public static string PRG_SET_PROGRAMMING_UI_VAR_NAME {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_VAR_NAME", resourceCulture);
            }
        }
        
        public static string PRG_SET_PROGRAMMING_UI_VAR_TYPE {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_VAR_TYPE", resourceCulture);
            }
        }
        
        public static string PRG_SET_PROGRAMMING_UNUSED_VAR {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UNUSED_VAR", resourceCulture);
            }
        }
        
        public static string PRG_SET_PROJECT_UI {
            get {
                return ResourceManager.GetString("PRG_SET_PROJECT_UI", resourceCulture);
            }
        }
        
        public static string PRG_SET_SPECIAL_TEXT_STYLE {
            get {
                return ResourceManager.GetString("PRG_SET_SPECIAL_TEXT_STYLE", resourceCulture);
            }
        }
        
        public static string PRG_SET_TABKEY {
            get {
                return ResourceManager.GetString("PRG_SET_TABKEY", resourceCulture);
            }
        }
        
        public static string PRG_SET_VARIABLE_TABLE {
            get {
                return ResourceManager.GetString("PRG_SET_VARIABLE_TABLE", resourceCulture);
            }
        }
        
        public static string PRG_SET_VARIABLE_TABLE_ADD_AUTO_CLOSE {
            get {
                return ResourceManager.GetString("PRG_SET_VARIABLE_TABLE_ADD_AUTO_CLOSE", resourceCulture);
            }
        }
        
        public static string PRG_SET_VARIABLE_TABLE_AUTO_DECLARE {
            get {
                return ResourceManager.GetString("PRG_SET_VARIABLE_TABLE_AUTO_DECLARE", resourceCulture);
            }
        }
        
        public static string PRG_SET_VARIABLE_TABLE_AUTOCOMPLETE {
            get {
                return ResourceManager.GetString("PRG_SET_VARIABLE_TABLE_AUTOCOMPLETE", resourceCulture);
            }
        }
        
        public static string PRG_SET_VARIABLE_TABLE_CELL {
            get {
                return ResourceManager.GetString("PRG_SET_VARIABLE_TABLE_CELL", resourceCulture);
            }
        }
        
        public static string PRG_SET_VARIABLE_TABLE_FILTER_SYMBOL {
            get {
                return ResourceManager.GetString("PRG_SET_VARIABLE_TABLE_FILTER_SYMBOL", resourceCulture);
            }
        }
        
        public static string PRG_SET_VARIABLE_TABLE_HEADER {
            get {
                return ResourceManager.GetString("PRG_SET_VARIABLE_TABLE_HEADER", resourceCulture);
            }
        }
        
        public static string PRG_SET_VARIABLE_TABLE_PASTE {
            get {
                return ResourceManager.GetString("PRG_SET_VARIABLE_TABLE_PASTE", resourceCulture);
            }
        }
        
        public static string PRG_SET_VARIABLE_TABLE_SET_ITEM {
            get {
                return ResourceManager.GetString("PRG_SET_VARIABLE_TABLE_SET_ITEM", resourceCulture);
            }
        }
        
        public static string PRG_SET_VARIABLE_TABLE_SETTING {
            get {
                return ResourceManager.GetString("PRG_SET_VARIABLE_TABLE_SETTING", resourceCulture);
            }
        }
        
        public static string PRG_SET_VARIABLE_TABLE_VAR_ADDRESS_SWITCH {
            get {
                return ResourceManager.GetString("PRG_SET_VARIABLE_TABLE_VAR_ADDRESS_SWITCH", resourceCulture);
            }
        }
        
        public static string PRG_SetRegisterValue {
            get {
                return ResourceManager.GetString("PRG_SetRegisterValue", resourceCulture);
            }
        }
        
        public static string PRG_SetReset {
            get {
                return ResourceManager.GetString("PRG_SetReset", resourceCulture);
            }
        }
        
        public static string PRG_SetUnsetBreakPoint {
            get {
                return ResourceManager.GetString("PRG_SetUnsetBreakPoint", resourceCulture);
            }
        }
        
        public static string PRG_SFC {
            get {
                return ResourceManager.GetString("PRG_SFC", resourceCulture);
            }
        }
        
        public static string PRG_SFC_ACTIONS_MAX_NUMBER {
            get {
                return ResourceManager.GetString("PRG_SFC_ACTIONS_MAX_NUMBER", resourceCulture);
            }
        }
        
        public static string PRG_SFC_EDIT_ITEM {
            get {
                return ResourceManager.GetString("PRG_SFC_EDIT_ITEM", resourceCulture);
            }
        }
        
        public static string PRG_SFC_PAN_TOOL {
            get {
                return ResourceManager.GetString("PRG_SFC_PAN_TOOL", resourceCulture);
            }
        }
        
        public static string PRG_SFC_ShowHideDeviceComment {
            get {
                return ResourceManager.GetString("PRG_SFC_ShowHideDeviceComment", resourceCulture);
            }
        }
        
        public static string PRG_SFC_ST_MACRO {
            get {
                return ResourceManager.GetString("PRG_SFC_ST_MACRO", resourceCulture);
            }
        }
        
        public static string PRG_SG_Binary {
            get {
                return ResourceManager.GetString("PRG_SG_Binary", resourceCulture);
            }
        }
        
        public static string PRG_SG_BinaryPane {
            get {
                return ResourceManager.GetString("PRG_SG_BinaryPane", resourceCulture);
            }
        }
        
        public static string PRG_SG_ClearHistory {
            get {
                return ResourceManager.GetString("PRG_SG_ClearHistory", resourceCulture);
            }
        }
        
        public static string PRG_SG_DataSize {
            get {
                return ResourceManager.GetString("PRG_SG_DataSize", resourceCulture);
            }
        }
        
        public static string PRG_SG_Decimal {
            get {
                return ResourceManager.GetString("PRG_SG_Decimal", resourceCulture);
            }
        }
        
        public static string PRG_SG_Hexadeimal {
            get {
                return ResourceManager.GetString("PRG_SG_Hexadeimal", resourceCulture);
            }
        }
        
        public static string PRG_SG_HistoryPane {
            get {
                return ResourceManager.GetString("PRG_SG_HistoryPane", resourceCulture);
            }
        }
        
        public static string PRG_SG_PresentValue {
            get {
                return ResourceManager.GetString("PRG_SG_PresentValue", resourceCulture);
            }
        }
        
        public static string PRG_SG_RegisterName {
            get {
                return ResourceManager.GetString("PRG_SG_RegisterName", resourceCulture);
            }
        }
        
        public static string PRG_SG_Reset {
            get {
                return ResourceManager.GetString("PRG_SG_Reset", resourceCulture);
            }
        }
        
        public static string PRG_SG_Set {
            get {
                return ResourceManager.GetString("PRG_SG_Set", resourceCulture);
            }
        }
        
        public static string PRG_SG_SetRegister {
            get {
                return ResourceManager.GetString("PRG_SG_SetRegister", resourceCulture);
            }
        }
        
        public static string PRG_SG_SymbolName {
            get {
                return ResourceManager.GetString("PRG_SG_SymbolName", resourceCulture);
            }
        }
        
        public static string PRG_SG_ValidRange {
            get {
                return ResourceManager.GetString("PRG_SG_ValidRange", resourceCulture);
            }
        }
        
        public static string PRG_SG_WritingFormat {
            get {
                return ResourceManager.GetString("PRG_SG_WritingFormat", resourceCulture);
            }
        }
        
        public static string PRG_Shift {
            get {
                return ResourceManager.GetString("PRG_Shift", resourceCulture);
            }
        }
        
        public static string PRG_SHOW_EXPAND_MEMBER {
            get {
                return ResourceManager.GetString("PRG_SHOW_EXPAND_MEMBER", resourceCulture);
            }
        }
        
        public static string PRG_Showgrid {
            get {
                return ResourceManager.GetString("PRG_Showgrid", resourceCulture);
            }
        }
        
        public static string PRG_ShowHideallDeviceComment {
            get {
                return ResourceManager.GetString("PRG_ShowHideallDeviceComment", resourceCulture);
            }
        }
        
        public static string PRG_ShowHideNetworks {
            get {
                return ResourceManager.GetString("PRG_ShowHideNetworks", resourceCulture);
            }
        }
        
        public static string PRG_ShowHideVariablesComment {
            get {
                return ResourceManager.GetString("PRG_ShowHideVariablesComment", resourceCulture);
            }
        }
        
        public static string PRG_Showpage {
            get {
                return ResourceManager.GetString("PRG_Showpage", resourceCulture);
            }
        }
        
        public static string PRG_Showruler {
            get {
                return ResourceManager.GetString("PRG_Showruler", resourceCulture);
            }
        }
        
        public static string PRG_Simulation {
            get {
                return ResourceManager.GetString("PRG_Simulation", resourceCulture);
            }
        }
        
        public static string PRG_SimulatortbySelect {
            get {
                return ResourceManager.GetString("PRG_SimulatortbySelect", resourceCulture);
            }
        }
        
        public static string PRG_SINGLE_CLICK_TO_EXTEND_COLLAPSE {
            get {
                return ResourceManager.GetString("PRG_SINGLE_CLICK_TO_EXTEND_COLLAPSE", resourceCulture);
            }
        }
        
        public static string PRG_SingleAxis {
            get {
                return ResourceManager.GetString("PRG_SingleAxis", resourceCulture);
            }
        }
        
        public static string PRG_SourceNotExisted {
            get {
                return ResourceManager.GetString("PRG_SourceNotExisted", resourceCulture);
            }
        }
        
        public static string PRG_Special_Function {
            get {
                return ResourceManager.GetString("PRG_Special_Function", resourceCulture);
            }
        }
        
        public static string PRG_ST {
            get {
                return ResourceManager.GetString("PRG_ST", resourceCulture);
            }
        }
        
        public static string PRG_ST_COMMENT {
            get {
                return ResourceManager.GetString("PRG_ST_COMMENT", resourceCulture);
            }
        }
        
        public static string PRG_ST_NotSupportApi {
            get {
                return ResourceManager.GetString("PRG_ST_NotSupportApi", resourceCulture);
            }
        }
        
        public static string PRG_ST_NotSupportLib {
            get {
                return ResourceManager.GetString("PRG_ST_NotSupportLib", resourceCulture);
            }
        }
        
        public static string PRG_StartDebug {
            get {
                return ResourceManager.GetString("PRG_StartDebug", resourceCulture);
            }
        }
        
        public static string PRG_StartOnlineEdit {
            get {
                return ResourceManager.GetString("PRG_StartOnlineEdit", resourceCulture);
            }
        }
        
        public static string PRG_Step {
            get {
                return ResourceManager.GetString("PRG_Step", resourceCulture);
            }
        }
        
        public static string PRG_Step_Position {
            get {
                return ResourceManager.GetString("PRG_Step_Position", resourceCulture);
            }
        }
        
        public static string PRG_Step_Position_Number {
            get {
                return ResourceManager.GetString("PRG_Step_Position_Number", resourceCulture);
            }
        }
        
        public static string PRG_STEP_SYMBOL {
            get {
                return ResourceManager.GetString("PRG_STEP_SYMBOL", resourceCulture);
            }
        }
        
        public static string PRG_StepLeft {
            get {
                return ResourceManager.GetString("PRG_StepLeft", resourceCulture);
            }
        }
        
        public static string PRG_StepOut {
            get {
                return ResourceManager.GetString("PRG_StepOut", resourceCulture);
            }
        }
        
        public static string PRG_StepOver {
            get {
                return ResourceManager.GetString("PRG_StepOver", resourceCulture);
            }
        }
        
        public static string PRG_StepPosition {
            get {
                return ResourceManager.GetString("PRG_StepPosition", resourceCulture);
            }
        }
        
        public static string PRG_StepPosition_CanNotUseWhenOnline {
            get {
                return ResourceManager.GetString("PRG_StepPosition_CanNotUseWhenOnline", resourceCulture);
            }
        }
        
        public static string PRG_StepPosition_NotValidStepNumber {
            get {
                return ResourceManager.GetString("PRG_StepPosition_NotValidStepNumber", resourceCulture);
            }
        }
        
        public static string PRG_StepPosition_WrongStepNumber {
            get {
                return ResourceManager.GetString("PRG_StepPosition_WrongStepNumber", resourceCulture);
            }
        }
        
        public static string PRG_StepRight {
            get {
                return ResourceManager.GetString("PRG_StepRight", resourceCulture);
            }
        }
        
        public static string PRG_StepTransitionLeft {
            get {
                return ResourceManager.GetString("PRG_StepTransitionLeft", resourceCulture);
            }
        }
        
        public static string PRG_StepTransitionRight {
            get {
                return ResourceManager.GetString("PRG_StepTransitionRight", resourceCulture);
            }
        }
        
        public static string PRG_Stop {
            get {
                return ResourceManager.GetString("PRG_Stop", resourceCulture);
            }
        }
        
        public static string PRG_StopCheck {
            get {
                return ResourceManager.GetString("PRG_StopCheck", resourceCulture);
            }
        }
        
        public static string PRG_StopDebug {
            get {
                return ResourceManager.GetString("PRG_StopDebug", resourceCulture);
            }
        }
        
        public static string PRG_StopOnlineEdit {
            get {
                return ResourceManager.GetString("PRG_StopOnlineEdit", resourceCulture);
            }
        }
        
        public static string PRG_String {
            get {
                return ResourceManager.GetString("PRG_String", resourceCulture);
            }
        }
        
        public static string PRG_STRING_EQUAL {
            get {
                return ResourceManager.GetString("PRG_STRING_EQUAL", resourceCulture);
            }
        }
        
        public static string PRG_STRING_LESS_THAN {
            get {
                return ResourceManager.GetString("PRG_STRING_LESS_THAN", resourceCulture);
            }
        }
        
        public static string PRG_STRING_LESS_THAN_OR_EQUAL {
            get {
                return ResourceManager.GetString("PRG_STRING_LESS_THAN_OR_EQUAL", resourceCulture);
            }
        }
        
        public static string PRG_STRING_MORE_THAN {
            get {
                return ResourceManager.GetString("PRG_STRING_MORE_THAN", resourceCulture);
            }
        }
        
        public static string PRG_STRING_MORE_THAN_OR_EQUAL {
            get {
                return ResourceManager.GetString("PRG_STRING_MORE_THAN_OR_EQUAL", resourceCulture);
            }
        }
        
        public static string PRG_STRING_NOT_EQUAL {
            get {
                return ResourceManager.GetString("PRG_STRING_NOT_EQUAL", resourceCulture);
            }
        }
        
        public static string PRG_StringLengthOutOfRange {
            get {
                return ResourceManager.GetString("PRG_StringLengthOutOfRange", resourceCulture);
            }
        }
        
        public static string PRG_Structure_Creation {
            get {
                return ResourceManager.GetString("PRG_Structure_Creation", resourceCulture);
            }
        }

        public static string PRG_SwitchRowCellSel {
            get {
                return ResourceManager.GetString("PRG_SwitchRowCellSel", resourceCulture);
            }
        }

        public static string PRG_Symbol {
            get {
                return ResourceManager.GetString("PRG_Symbol", resourceCulture);
            }
        }

        public static string PRG_SYMBOL_ALREADY_DECLARED_CANNOT_REPLACE {
            get {
                return ResourceManager.GetString("PRG_SYMBOL_ALREADY_DECLARED_CANNOT_REPLACE", resourceCulture);
            }
        }
        
        public static string PRG_SymbolAndAddressMode {
            get {
                return ResourceManager.GetString("PRG_SymbolAndAddressMode", resourceCulture);
            }
        }
        
        public static string PRG_SymbolMode {
            get {
                return ResourceManager.GetString("PRG_SymbolMode", resourceCulture);
            }
        }
        
        public static string PRG_TargetMonitorTable {
            get {
                return ResourceManager.GetString("PRG_TargetMonitorTable", resourceCulture);
            }
        }
        
        public static string PRG_Task {
            get {
                return ResourceManager.GetString("PRG_Task", resourceCulture);
            }
        }
        
        public static string PRG_TASK_ADD_TASK {
            get {
                return ResourceManager.GetString("PRG_TASK_ADD_TASK", resourceCulture);
            }
        }
        
        public static string PRG_TASK_ASSIGN_POU {
            get {
                return ResourceManager.GetString("PRG_TASK_ASSIGN_POU", resourceCulture);
            }
        }
        
        public static string PRG_TASK_COMMENT {
            get {
                return ResourceManager.GetString("PRG_TASK_COMMENT", resourceCulture);
            }
        }
        
        public static string PRG_Task_Control {
            get {
                return ResourceManager.GetString("PRG_Task_Control", resourceCulture);
            }
        }
        
        public static string PRG_TASK_DELETE {
            get {
                return ResourceManager.GetString("PRG_TASK_DELETE", resourceCulture);
            }
        }
        
        public static string PRG_TASK_DISABLE_ALL {
            get {
                return ResourceManager.GetString("PRG_TASK_DISABLE_ALL", resourceCulture);
            }
        }
        
        public static string PRG_TASK_ENABLE_ALL {
            get {
                return ResourceManager.GetString("PRG_TASK_ENABLE_ALL", resourceCulture);
            }
        }
        
        public static string PRG_TASK_ENABLE_DISABLE {
            get {
                return ResourceManager.GetString("PRG_TASK_ENABLE_DISABLE", resourceCulture);
            }
        }
        
        public static string PRG_TASK_EVENT {
            get {
                return ResourceManager.GetString("PRG_TASK_EVENT", resourceCulture);
            }
        }
        
        public static string PRG_TASK_INTERVAL {
            get {
                return ResourceManager.GetString("PRG_TASK_INTERVAL", resourceCulture);
            }
        }
        
        public static string PRG_TASK_MOVE_DOWN {
            get {
                return ResourceManager.GetString("PRG_TASK_MOVE_DOWN", resourceCulture);
            }
        }
        
        public static string PRG_TASK_MOVE_UP {
            get {
                return ResourceManager.GetString("PRG_TASK_MOVE_UP", resourceCulture);
            }
        }
        
        public static string PRG_TASK_NAME {
            get {
                return ResourceManager.GetString("PRG_TASK_NAME", resourceCulture);
            }
        }
        
        public static string PRG_TASK_PRIORITY {
            get {
                return ResourceManager.GetString("PRG_TASK_PRIORITY", resourceCulture);
            }
        }
        
        public static string PRG_TASK_PROGRAM_TYPE {
            get {
                return ResourceManager.GetString("PRG_TASK_PROGRAM_TYPE", resourceCulture);
            }
        }
        
        public static string PRG_TASK_TYPE {
            get {
                return ResourceManager.GetString("PRG_TASK_TYPE", resourceCulture);
            }
        }
        
        public static string PRG_TASK_WATCHDOG {
            get {
                return ResourceManager.GetString("PRG_TASK_WATCHDOG", resourceCulture);
            }
        }
        
        public static string PRG_TaskCyclic {
            get {
                return ResourceManager.GetString("PRG_TaskCyclic", resourceCulture);
            }
        }
        
        public static string PRG_TaskDynamicTrigger {
            get {
                return ResourceManager.GetString("PRG_TaskDynamicTrigger", resourceCulture);
            }
        }
        
        public static string PRG_TaskEvent {
            get {
                return ResourceManager.GetString("PRG_TaskEvent", resourceCulture);
            }
        }
        
        public static string PRG_TaskFreewheeling {
            get {
                return ResourceManager.GetString("PRG_TaskFreewheeling", resourceCulture);
            }
        }
        
        public static string PRG_TaskInitial {
            get {
                return ResourceManager.GetString("PRG_TaskInitial", resourceCulture);
            }
        }
        
        public static string PRG_TaskInterrupt {
            get {
                return ResourceManager.GetString("PRG_TaskInterrupt", resourceCulture);
            }
        }
        
        public static string PRG_TaskManager {
            get {
                return ResourceManager.GetString("PRG_TaskManager", resourceCulture);
            }
        }
        
        public static string PRG_TaskNoUnassignedProgram {
            get {
                return ResourceManager.GetString("PRG_TaskNoUnassignedProgram", resourceCulture);
            }
        }
        
        public static string PRG_TEST_LD_ADVANCED_PERFORMANCE {
            get {
                return ResourceManager.GetString("PRG_TEST_LD_ADVANCED_PERFORMANCE", resourceCulture);
            }
        }
        
        public static string PRG_TEST_LD_BASIC_PERFORMANCE {
            get {
                return ResourceManager.GetString("PRG_TEST_LD_BASIC_PERFORMANCE", resourceCulture);
            }
        }
        
        public static string PRG_TEXTEDITOR {
            get {
                return ResourceManager.GetString("PRG_TEXTEDITOR", resourceCulture);
            }
        }
        
        public static string PRG_TIME {
            get {
                return ResourceManager.GetString("PRG_TIME", resourceCulture);
            }
        }
        
        public static string PRG_Title {
            get {
                return ResourceManager.GetString("PRG_Title", resourceCulture);
            }
        }
        
        public static string PRG_TITLE_LIBRARY {
            get {
                return ResourceManager.GetString("PRG_TITLE_LIBRARY", resourceCulture);
            }
        }
        
        public static string PRG_TITLE_SETREGISTER {
            get {
                return ResourceManager.GetString("PRG_TITLE_SETREGISTER", resourceCulture);
            }
        }
        
        public static string PRG_ToggleVariableAddress {
            get {
                return ResourceManager.GetString("PRG_ToggleVariableAddress", resourceCulture);
            }
        }
        
        public static string PRG_TOOLBAR_BLOCK {
            get {
                return ResourceManager.GetString("PRG_TOOLBAR_BLOCK", resourceCulture);
            }
        }
        
        public static string PRG_TOOLBAR_EMPTY_BLOCK {
            get {
                return ResourceManager.GetString("PRG_TOOLBAR_EMPTY_BLOCK", resourceCulture);
            }
        }
        
        public static string PRG_TOOLBAR_EMPTY_BLOCK_ENENO {
            get {
                return ResourceManager.GetString("PRG_TOOLBAR_EMPTY_BLOCK_ENENO", resourceCulture);
            }
        }
        
        public static string PRG_TOOLBAR_EMPTY_BLOCK_PARALLEL_ABOVE {
            get {
                return ResourceManager.GetString("PRG_TOOLBAR_EMPTY_BLOCK_PARALLEL_ABOVE", resourceCulture);
            }
        }
        
        public static string PRG_TOOLBAR_EMPTY_BLOCK_PARALLEL_UNDER {
            get {
                return ResourceManager.GetString("PRG_TOOLBAR_EMPTY_BLOCK_PARALLEL_UNDER", resourceCulture);
            }
        }
        
        public static string PRG_TOOLBAR_LABEL {
            get {
                return ResourceManager.GetString("PRG_TOOLBAR_LABEL", resourceCulture);
            }
        }
        
        public static string PRG_TOOLBAR_MODE {
            get {
                return ResourceManager.GetString("PRG_TOOLBAR_MODE", resourceCulture);
            }
        }
        
        public static string PRG_TOOLBAR_NEXT_ERROR {
            get {
                return ResourceManager.GetString("PRG_TOOLBAR_NEXT_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_TOOLBAR_PREVIOUS_ERROR {
            get {
                return ResourceManager.GetString("PRG_TOOLBAR_PREVIOUS_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_TOOLBAR_WIZARD {
            get {
                return ResourceManager.GetString("PRG_TOOLBAR_WIZARD", resourceCulture);
            }
        }
        
        public static string PRG_TraceInto {
            get {
                return ResourceManager.GetString("PRG_TraceInto", resourceCulture);
            }
        }
        
        public static string PRG_TransitionLeft {
            get {
                return ResourceManager.GetString("PRG_TransitionLeft", resourceCulture);
            }
        }
        
        public static string PRG_TransitionRight {
            get {
                return ResourceManager.GetString("PRG_TransitionRight", resourceCulture);
            }
        }
        
        public static string PRG_Transitions {
            get {
                return ResourceManager.GetString("PRG_Transitions", resourceCulture);
            }
        }
        
        public static string PRG_TransitionStepLeft {
            get {
                return ResourceManager.GetString("PRG_TransitionStepLeft", resourceCulture);
            }
        }
        
        public static string PRG_TransitionStepRight {
            get {
                return ResourceManager.GetString("PRG_TransitionStepRight", resourceCulture);
            }
        }
        
        public static string PRG_Transmission_Comparison {
            get {
                return ResourceManager.GetString("PRG_Transmission_Comparison", resourceCulture);
            }
        }
        
        public static string PRG_TriggerNormallyTransitionNegative {
            get {
                return ResourceManager.GetString("PRG_TriggerNormallyTransitionNegative", resourceCulture);
            }
        }
        
        public static string PRG_TriggerNormallyTransitionPositive {
            get {
                return ResourceManager.GetString("PRG_TriggerNormallyTransitionPositive", resourceCulture);
            }
        }
        
        public static string PRG_TriggerNotTransition {
            get {
                return ResourceManager.GetString("PRG_TriggerNotTransition", resourceCulture);
            }
        }
        
        public static string PRG_TYPE_COMMENT_TIP {
            get {
                return ResourceManager.GetString("PRG_TYPE_COMMENT_TIP", resourceCulture);
            }
        }
        
        public static string PRG_TYPE_LABEL_TIP {
            get {
                return ResourceManager.GetString("PRG_TYPE_LABEL_TIP", resourceCulture);
            }
        }
        
        public static string PRG_TYPE_TITLE_TIP {
            get {
                return ResourceManager.GetString("PRG_TYPE_TITLE_TIP", resourceCulture);
            }
        }

        public static string PRG_UnassignedTask {
            get {
                return ResourceManager.GetString("PRG_UnassignedTask", resourceCulture);
            }
        }
        
        public static string PRG_UnsetBreakPoint {
            get {
                return ResourceManager.GetString("PRG_UnsetBreakPoint", resourceCulture);
            }
        }
        
        public static string PRG_Up {
            get {
                return ResourceManager.GetString("PRG_Up", resourceCulture);
            }
        }
        
        public static string PRG_Use_Status {
            get {
                return ResourceManager.GetString("PRG_Use_Status", resourceCulture);
            }
        }
        
        public static string PRG_USER_DEFINED_LIBRARY {
            get {
                return ResourceManager.GetString("PRG_USER_DEFINED_LIBRARY", resourceCulture);
            }
        }
        
        public static string PRG_VAR_ADDRESS {
            get {
                return ResourceManager.GetString("PRG_VAR_ADDRESS", resourceCulture);
            }
        }
        
        public static string PRG_VAR_AT_LINE {
            get {
                return ResourceManager.GetString("PRG_VAR_AT_LINE", resourceCulture);
            }
        }
        
        public static string PRG_VAR_BELONG_POU {
            get {
                return ResourceManager.GetString("PRG_VAR_BELONG_POU", resourceCulture);
            }
        }
        
        public static string PRG_VAR_BIT_NUMBER {
            get {
                return ResourceManager.GetString("PRG_VAR_BIT_NUMBER", resourceCulture);
            }
        }
        
        public static string PRG_VAR_BLANK_OR_SPACE_VIOLATION {
            get {
                return ResourceManager.GetString("PRG_VAR_BLANK_OR_SPACE_VIOLATION", resourceCulture);
            }
        }
        
        public static string PRG_VAR_CAN_NOT_BE_PASTED {
            get {
                return ResourceManager.GetString("PRG_VAR_CAN_NOT_BE_PASTED", resourceCulture);
            }
        }
        
        public static string PRG_VAR_CAN_NOT_DROP_HERE {
            get {
                return ResourceManager.GetString("PRG_VAR_CAN_NOT_DROP_HERE", resourceCulture);
            }
        }

        public static string PRG_VAR_CAN_NOT_IMPORT {
            get {
                return ResourceManager.GetString("PRG_VAR_CAN_NOT_IMPORT", resourceCulture);
            }
        }
        
        public static string PRG_VAR_CLASS {
            get {
                return ResourceManager.GetString("PRG_VAR_CLASS", resourceCulture);
            }
        }

        public static string PRG_VAR_COMMENT {
            get {
                return ResourceManager.GetString("PRG_VAR_COMMENT", resourceCulture);
            }
        }
        
        public static string PRG_VAR_CONTINUOUS_UNDERLINE_VIOLATION {
            get {
                return ResourceManager.GetString("PRG_VAR_CONTINUOUS_UNDERLINE_VIOLATION", resourceCulture);
            }
        }
        
        public static string PRG_VAR_DATA_TYPE_AND_ADDRESS_MISMATCH {
            get {
                return ResourceManager.GetString("PRG_VAR_DATA_TYPE_AND_ADDRESS_MISMATCH", resourceCulture);
            }
        }
        
        public static string PRG_VAR_DEVICE_NAME {
            get {
                return ResourceManager.GetString("PRG_VAR_DEVICE_NAME", resourceCulture);
            }
        }
        
        public static string PRG_VAR_DEVICE_NUMBER {
            get {
                return ResourceManager.GetString("PRG_VAR_DEVICE_NUMBER", resourceCulture);
            }
        }
        
        public static string PRG_VAR_DUPLICATED_GLOBAL {
            get {
                return ResourceManager.GetString("PRG_VAR_DUPLICATED_GLOBAL", resourceCulture);
            }
        }
        
        public static string PRG_VAR_DUPLICATED_GLOBAL_RENAMED {
            get {
                return ResourceManager.GetString("PRG_VAR_DUPLICATED_GLOBAL_RENAMED", resourceCulture);
            }
        }
        
        public static string PRG_VAR_DUPLICATED_LOCAL {
            get {
                return ResourceManager.GetString("PRG_VAR_DUPLICATED_LOCAL", resourceCulture);
            }
        }
        
        public static string PRG_VAR_DUPLICATED_LOCAL_RENAMED {
            get {
                return ResourceManager.GetString("PRG_VAR_DUPLICATED_LOCAL_RENAMED", resourceCulture);
            }
        }
        
        public static string PRG_VAR_ERROR_ADDRESS_FORMAT {
            get {
                return ResourceManager.GetString("PRG_VAR_ERROR_ADDRESS_FORMAT", resourceCulture);
            }
        }
        
        public static string PRG_VAR_ERROR_TYPE_IS_INVALID {
            get {
                return ResourceManager.GetString("PRG_VAR_ERROR_TYPE_IS_INVALID", resourceCulture);
            }
        }
        
        public static string PRG_VAR_GLOBAL {
            get {
                return ResourceManager.GetString("PRG_VAR_GLOBAL", resourceCulture);
            }
        }

        public static string PRG_VAR_INITIAL {
            get {
                return ResourceManager.GetString("PRG_VAR_INITIAL", resourceCulture);
            }
        }
        
        public static string PRG_VAR_LOCAL {
            get {
                return ResourceManager.GetString("PRG_VAR_LOCAL", resourceCulture);
            }
        }
        
        public static string PRG_VAR_MAXIMUM_CHARACTERS_VIOLATION {
            get {
                return ResourceManager.GetString("PRG_VAR_MAXIMUM_CHARACTERS_VIOLATION", resourceCulture);
            }
        }
        
        public static string PRG_VAR_MEMO_CONFIRM_EDIT_MESSAGE {
            get {
                return ResourceManager.GetString("PRG_VAR_MEMO_CONFIRM_EDIT_MESSAGE", resourceCulture);
            }
        }

        public static string PRG_VAR_MOVE_DOWN {
            get {
                return ResourceManager.GetString("PRG_VAR_MOVE_DOWN", resourceCulture);
            }
        }
        
        public static string PRG_VAR_MOVE_UP {
            get {
                return ResourceManager.GetString("PRG_VAR_MOVE_UP", resourceCulture);
            }
        }
        
        public static string PRG_VAR_NAME {
            get {
                return ResourceManager.GetString("PRG_VAR_NAME", resourceCulture);
            }
        }
        
        public static string PRG_VAR_NAME_EMPTY {
            get {
                return ResourceManager.GetString("PRG_VAR_NAME_EMPTY", resourceCulture);
            }
        }
        
        public static string PRG_VAR_NAME_INVALID {
            get {
                return ResourceManager.GetString("PRG_VAR_NAME_INVALID", resourceCulture);
            }
        }
        
        public static string PRG_VAR_NEW_NAME {
            get {
                return ResourceManager.GetString("PRG_VAR_NEW_NAME", resourceCulture);
            }
        }
    }
}

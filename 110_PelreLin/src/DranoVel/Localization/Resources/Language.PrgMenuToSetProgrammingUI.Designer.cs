namespace PelreLin.DranoVel.Localization.Resources {
    using System;
    
    
    /// <summary>
    ///   一個強類型的資源類別，用於查詢當地語系化的字串等等。
    /// </summary>
    // 這個類別是自動產生的，利用 StronglyTypedResourceBuilder
    // 類別透過像是 ResGen 或 Visual Studio 的工具。
    // 若要加入或移除成員，請編輯 .ResX 檔，然後重新執行 ResGen
    // 利用 /str 選項，或重建 VS 專案。
    public partial class Language {
        
        /// <summary>
        ///   查詢類似 Device Compile 的當地語系化字串。
        /// </summary>
        public static string PRG_MENU_DEVICECOMPILE {
            get {
                return ResourceManager.GetString("PRG_MENU_DEVICECOMPILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Project Compile 的當地語系化字串。
        /// </summary>
        public static string PRG_MENU_PROJECTCOMPILE {
            get {
                return ResourceManager.GetString("PRG_MENU_PROJECTCOMPILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Stop Compile/Check 的當地語系化字串。
        /// </summary>
        public static string PRG_MENU_STOP_COMPILECHECK {
            get {
                return ResourceManager.GetString("PRG_MENU_STOP_COMPILECHECK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Methods 的當地語系化字串。
        /// </summary>
        public static string PRG_Methods {
            get {
                return ResourceManager.GetString("PRG_Methods", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Force TRUE 的當地語系化字串。
        /// </summary>
        public static string PRG_MonitorTable_ForceOff {
            get {
                return ResourceManager.GetString("PRG_MonitorTable_ForceOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Force Setting 的當地語系化字串。
        /// </summary>
        public static string PRG_MonitorTable_ForceOn {
            get {
                return ResourceManager.GetString("PRG_MonitorTable_ForceOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 The breakpoint set cannot exceed 32 points. 的當地語系化字串。
        /// </summary>
        public static string PRG_MORE_THAN_BREAKPOINT_LIMITATION {
            get {
                return ResourceManager.GetString("PRG_MORE_THAN_BREAKPOINT_LIMITATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Move 的當地語系化字串。
        /// </summary>
        public static string PRG_Move {
            get {
                return ResourceManager.GetString("PRG_Move", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Move to Global Variable Table 的當地語系化字串。
        /// </summary>
        public static string PRG_MOVE_TO_GLOBAL_VARIABLE_TABLE {
            get {
                return ResourceManager.GetString("PRG_MOVE_TO_GLOBAL_VARIABLE_TABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Move Down 的當地語系化字串。
        /// </summary>
        public static string PRG_MoveDown {
            get {
                return ResourceManager.GetString("PRG_MoveDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Move Up 的當地語系化字串。
        /// </summary>
        public static string PRG_MoveUp {
            get {
                return ResourceManager.GetString("PRG_MoveUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 The action time is not provided. Please set a value greater than 0 for the action time. 的當地語系化字串。
        /// </summary>
        public static string PRG_MSG_ACTION_TIME_NO_SET {
            get {
                return ResourceManager.GetString("PRG_MSG_ACTION_TIME_NO_SET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 MSM 的當地語系化字串。
        /// </summary>
        public static string PRG_MSM {
            get {
                return ResourceManager.GetString("PRG_MSM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Name 的當地語系化字串。
        /// </summary>
        public static string PRG_Name {
            get {
                return ResourceManager.GetString("PRG_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 NED 的當地語系化字串。
        /// </summary>
        public static string PRG_NED {
            get {
                return ResourceManager.GetString("PRG_NED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Negate 的當地語系化字串。
        /// </summary>
        public static string PRG_Negate {
            get {
                return ResourceManager.GetString("PRG_Negate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Network 的當地語系化字串。
        /// </summary>
        public static string PRG_Network {
            get {
                return ResourceManager.GetString("PRG_Network", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Network comment 的當地語系化字串。
        /// </summary>
        public static string PRG_NetworkComment {
            get {
                return ResourceManager.GetString("PRG_NetworkComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Batch Offset 的當地語系化字串。
        /// </summary>
        public static string PRG_NetworkContinuousPaste_BatchOffset {
            get {
                return ResourceManager.GetString("PRG_NetworkContinuousPaste_BatchOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 The continuous paste has failed. Since access to continous address That is unsupported. 的當地語系化字串。
        /// </summary>
        public static string PRG_NetworkContinuousPaste_Error {
            get {
                return ResourceManager.GetString("PRG_NetworkContinuousPaste_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 The program failed because continuous paste does not support connecting a continuous address，Unable to restore, do you want to Continue？ 的當地語系化字串。
        /// </summary>
        public static string PRG_NetworkContinuousPaste_Error_Undo {
            get {
                return ResourceManager.GetString("PRG_NetworkContinuousPaste_Error_Undo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Continues paste will automatically connect the memory address of the compile type. The operation will add an increment, which the increment is defined by user. 的當地語系化字串。
        /// </summary>
        public static string PRG_NetworkContinuousPaste_Explanation {
            get {
                return ResourceManager.GetString("PRG_NetworkContinuousPaste_Explanation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Offset：&lt;br /&gt;&lt;div style=&quot;margin: 10px;color: #022398;font-weight: lighter;font-size: 6px; word-wrap:break-word;word-break:break-all;white-space: normal; &quot;&gt;&lt;br /&gt;A- Take the offset address of the copy target object as the base address, and calculate the attribute address according to the address offset of each attribute of the copy target object.&lt;br /&gt;If there is no associated memory address in the original copied target module/NetWork, the result obtained is the same as the association of "Copy under the continuous paste" (you can also manually edit the association address of the attribute in the program block interface , After the correspond [rest of string was truncated]&quot;; 的當地語系化字串。
        /// </summary>
        public static string PRG_NetworkContinuousPaste_Offset {
            get {
                return ResourceManager.GetString("PRG_NetworkContinuousPaste_Offset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Offset 的當地語系化字串。
        /// </summary>
        public static string PRG_NetworkContinuousPaste_Offset_Title {
            get {
                return ResourceManager.GetString("PRG_NetworkContinuousPaste_Offset_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 ResultOffset 的當地語系化字串。
        /// </summary>
        public static string PRG_NetworkContinuousPaste_OffsetResult {
            get {
                return ResourceManager.GetString("PRG_NetworkContinuousPaste_OffsetResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Source Offset 的當地語系化字串。
        /// </summary>
        public static string PRG_NetworkContinuousPaste_OffsetSource {
            get {
                return ResourceManager.GetString("PRG_NetworkContinuousPaste_OffsetSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Continuous paste has reached its maximum number of attempts. Please try again. 的當地語系化字串。
        /// </summary>
        public static string PRG_NetworkContinuousPaste_OverPastingLimit {
            get {
                return ResourceManager.GetString("PRG_NetworkContinuousPaste_OverPastingLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Number of pastes 的當地語系化字串。
        /// </summary>
        public static string PRG_NetworkContinuousPaste_PastingTimes {
            get {
                return ResourceManager.GetString("PRG_NetworkContinuousPaste_PastingTimes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 &lt;div style=&quot;color: #022398;font-weight: lighter;font-size: 6px; word-wrap:break-word;word-break:break-all;white-space: normal; margin: 10px;&quot;&gt;&lt;br /&gt;1) Offset for boot address is 1 byte.&lt;br /&gt;Example 1 : Bit%I0.0 -&gt; %I1.0&lt;br /&gt;Example 2 : WordByte%I0 -&gt; %I1&lt;br /&gt;Example 3 : DintByte%ID0 -&gt; %ID4&lt;br /&gt;Example 4 : LrealByte%QD1000 -&gt; %QD1004&lt;/div&gt;&lt;br /&gt;; 的當地語系化字串。
        /// </summary>
        public static string PRG_NetworkContinuousPaste_Rule1 {
            get {
                return ResourceManager.GetString("PRG_NetworkContinuousPaste_Rule1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 &lt;div style=&quot;color: #022398;font-weight: lighter;font-size: 6px; word-wrap:break-word;word-break:break-all;white-space: normal; margin: 10px;&quot;&gt;&lt;br /&gt;2) Offset for immediate address is 1 byte.&lt;br /&gt;Example 1 : WordI_W0 -&gt; I_W1&lt;br /&gt;Example 2 : LintI_LW0 -&gt; I_LW4&lt;/div&gt;&lt;br /&gt;. 的當地語系化字串。
        /// </summary>
        public static string PRG_NetworkContinuousPaste_Rule2 {
            get {
                return ResourceManager.GetString("PRG_NetworkContinuousPaste_Rule2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Continuous Paste 的當地語系化字串。
        /// </summary>
        public static string PRG_NetworkContinuousPaste_Title {
            get {
                return ResourceManager.GetString("PRG_NetworkContinuousPaste_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 NetworkLabel 的當地語系化字串。
        /// </summary>
        public static string PRG_NetworkLabel {
            get {
                return ResourceManager.GetString("PRG_NetworkLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Network Title 的當地語系化字串。
        /// </summary>
        public static string PRG_NetworkTitle {
            get {
                return ResourceManager.GetString("PRG_NetworkTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 New Program 的當地語系化字串。
        /// </summary>
        public static string PRG_NewProgram {
            get {
                return ResourceManager.GetString("PRG_NewProgram", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Next Breakpoint 的當地語系化字串。
        /// </summary>
        public static string PRG_NextBreakPoint {
            get {
                return ResourceManager.GetString("PRG_NextBreakPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Next Compiling Error 的當地語系化字串。
        /// </summary>
        public static string PRG_NextCompilingError {
            get {
                return ResourceManager.GetString("PRG_NextCompilingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 None 的當地語系化字串。
        /// </summary>
        public static string PRG_None {
            get {
                return ResourceManager.GetString("PRG_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 The current device does not support launching the programming UI. 的當地語系化字串。
        /// </summary>
        public static string PRG_NoSupportLanguage_Prefix {
            get {
                return ResourceManager.GetString("PRG_NoSupportLanguage_Prefix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Programming interface startup does not support the current device. 的當地語系化字串。
        /// </summary>
        public static string PRG_NoSupportLanguage_Suffix {
            get {
                return ResourceManager.GetString("PRG_NoSupportLanguage_Suffix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 There are not enough allocated memory resources to initialize. 的當地語系化字串。
        /// </summary>
        public static string PRG_NOT_ENOUGH_ALLOCATION_RESOURCE {
            get {
                return ResourceManager.GetString("PRG_NOT_ENOUGH_ALLOCATION_RESOURCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 There are not enough allocated memory resources to allow the execution of the Memory Area/Retain Memory Area initialization option checked by the program. 的當地語系化字串。
        /// </summary>
        public static string PRG_NOT_ENOUGH_RETAIN_ALLOCATION_RESOURCE {
            get {
                return ResourceManager.GetString("PRG_NOT_ENOUGH_RETAIN_ALLOCATION_RESOURCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Not allow drop at current field 的當地語系化字串。
        /// </summary>
        public static string PRG_NotAllowDrop {
            get {
                return ResourceManager.GetString("PRG_NotAllowDrop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 NWVar 的當地語系化字串。
        /// </summary>
        public static string PRG_NWVar {
            get {
                return ResourceManager.GetString("PRG_NWVar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 All project passwords cannot be removed before Executing Online Changes. 的當地語系化字串。
        /// </summary>
        public static string PRG_OnlineChanges_RemovePassword {
            get {
                return ResourceManager.GetString("PRG_OnlineChanges_RemovePassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Online change failed. 的當地語系化字串。
        /// </summary>
        public static string PRG_OnlineEdit_ChangeFail {
            get {
                return ResourceManager.GetString("PRG_OnlineEdit_ChangeFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Online change succeeded. 的當地語系化字串。
        /// </summary>
        public static string PRG_OnlineEdit_ChangeSuccess {
            get {
                return ResourceManager.GetString("PRG_OnlineEdit_ChangeSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Online change failed. 
        ///Reason: Code verification error. Can&apos;t download device programmes directly. 的當地語系化字串。
        /// </summary>
        public static string PRG_OnlineEdit_CodeVerificationError {
            get {
                return ResourceManager.GetString("PRG_OnlineEdit_CodeVerificationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Online edits are not allowed downloading a program to a device while the device is stopped. A device is not allowed to use Online Change function before the device has a new program downloaded and run. 的當地語系化字串。
        /// </summary>
        public static string PRG_OnlineEdit_DeviceMustRun {
            get {
                return ResourceManager.GetString("PRG_OnlineEdit_DeviceMustRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Program module/Network have been modified but not updated. 的當地語系化字串。
        /// </summary>
        public static string PRG_OnlineEdit_ModifiedAndNotUpdate {
            get {
                return ResourceManager.GetString("PRG_OnlineEdit_ModifiedAndNotUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Recover Previous Modifications 的當地語系化字串。
        /// </summary>
        public static string PRG_OnlineEdit_Recover {
            get {
                return ResourceManager.GetString("PRG_OnlineEdit_Recover", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 The program will make modifications to 
        ///[Target Device] next. 
        ///The function of the device may be varied. Do you want to execute? 的當地語系化字串。
        /// </summary>
        public static string PRG_OnlineEdit_UpdateCodeOnline {
            get {
                return ResourceManager.GetString("PRG_OnlineEdit_UpdateCodeOnline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Instance List 的當地語系化字串。
        /// </summary>
        public static string PRG_OnlineFBInstanceList {
            get {
                return ResourceManager.GetString("PRG_OnlineFBInstanceList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 The Library only supports adding APIs in functional blocks. Please use functional blocks to create APIs! 的當地語系化字串。
        /// </summary>
        public static string PRG_ONLY_ALLOW_ADD_API_IN_FB {
            get {
                return ResourceManager.GetString("PRG_ONLY_ALLOW_ADD_API_IN_FB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Operand Field 的當地語系化字串。
        /// </summary>
        public static string PRG_OPERAND_FIELD {
            get {
                return ResourceManager.GetString("PRG_OPERAND_FIELD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 OR 的當地語系化字串。
        /// </summary>
        public static string PRG_OR {
            get {
                return ResourceManager.GetString("PRG_OR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Data Display Type 的當地語系化字串。
        /// </summary>
        public static string PRG_OSCILLOSCOPE_ITEMDISPLAYDATATYPE {
            get {
                return ResourceManager.GetString("PRG_OSCILLOSCOPE_ITEMDISPLAYDATATYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 OUT 的當地語系化字串。
        /// </summary>
        public static string PRG_OUT {
            get {
                return ResourceManager.GetString("PRG_OUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Out Of Range 的當地語系化字串。
        /// </summary>
        public static string PRG_OutOfRange {
            get {
                return ResourceManager.GetString("PRG_OutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Output 的當地語系化字串。
        /// </summary>
        public static string PRG_Output {
            get {
                return ResourceManager.GetString("PRG_Output", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Allow memory overlapping but do not perform related action. 的當地語系化字串。
        /// </summary>
        public static string PRG_OVERWRITE_MODE_NO_ACTION {
            get {
                return ResourceManager.GetString("PRG_OVERWRITE_MODE_NO_ACTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Pair Axis 的當地語系化字串。
        /// </summary>
        public static string PRG_PairAxis {
            get {
                return ResourceManager.GetString("PRG_PairAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Password 的當地語系化字串。
        /// </summary>
        public static string PRG_Password {
            get {
                return ResourceManager.GetString("PRG_Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 PED 的當地語系化字串。
        /// </summary>
        public static string PRG_PED {
            get {
                return ResourceManager.GetString("PRG_PED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Online change failed. 
        ///Reason: Compile error. 的當地語系化字串。
        /// </summary>
        public static string PRG_PEG_OnlineEdit_CompilerError {
            get {
                return ResourceManager.GetString("PRG_PEG_OnlineEdit_CompilerError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Nothing has been changed in the program code. 的當地語系化字串。
        /// </summary>
        public static string PRG_PEG_OnlineEdit_NothingToChange {
            get {
                return ResourceManager.GetString("PRG_PEG_OnlineEdit_NothingToChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Peripheral Device 的當地語系化字串。
        /// </summary>
        public static string PRG_Peripheral_Device {
            get {
                return ResourceManager.GetString("PRG_Peripheral_Device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 PID 的當地語系化字串。
        /// </summary>
        public static string PRG_PID {
            get {
                return ResourceManager.GetString("PRG_PID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 PID 的當地語系化字串。
        /// </summary>
        public static string PRG_PID_Wizard {
            get {
                return ResourceManager.GetString("PRG_PID_Wizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Cannot repeat the name of the built-in Program block and the instruction API name. 的當地語系化字串。
        /// </summary>
        public static string PRG_PlcLibraryApiExisted {
            get {
                return ResourceManager.GetString("PRG_PlcLibraryApiExisted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Confirm that the PLC has been activated and wait for the PLC to reboot. 的當地語系化字串。
        /// </summary>
        public static string PRG_PLEASE_CONFIRM_PLC_ENABLED {
            get {
                return ResourceManager.GetString("PRG_PLEASE_CONFIRM_PLC_ENABLED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Please typein instruction case sensitive. 的當地語系化字串。
        /// </summary>
        public static string PRG_PLEASE_TYPE_INSTRUCTION {
            get {
                return ResourceManager.GetString("PRG_PLEASE_TYPE_INSTRUCTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似  Pointer 的當地語系化字串。
        /// </summary>
        public static string PRG_Pointer {
            get {
                return ResourceManager.GetString("PRG_Pointer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Position 的當地語系化字串。
        /// </summary>
        public static string PRG_Position {
            get {
                return ResourceManager.GetString("PRG_Position", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 POU 的當地語系化字串。
        /// </summary>
        public static string PRG_POU {
            get {
                return ResourceManager.GetString("PRG_POU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 POU Language 的當地語系化字串。
        /// </summary>
        public static string PRG_POU_LANGUAGE {
            get {
                return ResourceManager.GetString("PRG_POU_LANGUAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Build Account 的當地語系化字串。
        /// </summary>
        public static string PRG_POU_PROPERTY_BUILD {
            get {
                return ResourceManager.GetString("PRG_POU_PROPERTY_BUILD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Comment 的當地語系化字串。
        /// </summary>
        public static string PRG_POU_PROPERTY_COMMENT {
            get {
                return ResourceManager.GetString("PRG_POU_PROPERTY_COMMENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Name 的當地語系化字串。
        /// </summary>
        public static string PRG_POU_PROPERTY_POU_NAME {
            get {
                return ResourceManager.GetString("PRG_POU_PROPERTY_POU_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Precompile Compile 的當地語系化字串。
        /// </summary>
        public static string PRG_PRECOMPILE_COMPILE {
            get {
                return ResourceManager.GetString("PRG_PRECOMPILE_COMPILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Precompile 的當地語系化字串。
        /// </summary>
        public static string PRG_PRECOMPILER {
            get {
                return ResourceManager.GetString("PRG_PRECOMPILER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Previous Compiling Error 的當地語系化字串。
        /// </summary>
        public static string PRG_PreviousCompilingError {
            get {
                return ResourceManager.GetString("PRG_PreviousCompilingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Clear 的當地語系化字串。
        /// </summary>
        public static string PRG_PRG_AddressEditClear {
            get {
                return ResourceManager.GetString("PRG_PRG_AddressEditClear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Program 的當地語系化字串。
        /// </summary>
        public static string PRG_Program {
            get {
                return ResourceManager.GetString("PRG_Program", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Add POU 的當地語系化字串。
        /// </summary>
        public static string PRG_PROGRAM_ADD_POU {
            get {
                return ResourceManager.GetString("PRG_PROGRAM_ADD_POU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Create POU 的當地語系化字串。
        /// </summary>
        public static string PRG_PROGRAM_CREATE_POU {
            get {
                return ResourceManager.GetString("PRG_PROGRAM_CREATE_POU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Add reference for other POU 的當地語系化字串。
        /// </summary>
        public static string PRG_PROGRAM_POU_ADD_REFERENCE_OTHER_POUS {
            get {
                return ResourceManager.GetString("PRG_PROGRAM_POU_ADD_REFERENCE_OTHER_POUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 POU Name 的當地語系化字串。
        /// </summary>
        public static string PRG_PROGRAM_POU_NAME {
            get {
                return ResourceManager.GetString("PRG_PROGRAM_POU_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 POU Type 的當地語系化字串。
        /// </summary>
        public static string PRG_PROGRAM_POU_TYPE {
            get {
                return ResourceManager.GetString("PRG_PROGRAM_POU_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Select Language 的當地語系化字串。
        /// </summary>
        public static string PRG_PROGRAM_SEL_LANGUAGE {
            get {
                return ResourceManager.GetString("PRG_PROGRAM_SEL_LANGUAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Select Task 的當地語系化字串。
        /// </summary>
        public static string PRG_PROGRAM_SEL_TASK {
            get {
                return ResourceManager.GetString("PRG_PROGRAM_SEL_TASK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Programming 的當地語系化字串。
        /// </summary>
        public static string PRG_Programming {
            get {
                return ResourceManager.GetString("PRG_Programming", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Programming Compiler Settings 的當地語系化字串。
        /// </summary>
        public static string PRG_PROGRAMMING_COMPILER_SETTINGS {
            get {
                return ResourceManager.GetString("PRG_PROGRAMMING_COMPILER_SETTINGS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 The Target device itself has different program codes. 
        ///Please download the program codes firstly. 的當地語系化字串。
        /// </summary>
        public static string PRG_ProgramNotTheSameDownloadFirst {
            get {
                return ResourceManager.GetString("PRG_ProgramNotTheSameDownloadFirst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Project Compile 的當地語系化字串。
        /// </summary>
        public static string PRG_ProjectCompile {
            get {
                return ResourceManager.GetString("PRG_ProjectCompile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Real time calendar data&gt;=&apos;20040101235645&apos; can be self-defined according to such date format &apos;yyyymmddhhmmss&apos;. Range: &apos;19000101000000&apos; ~ &apos;20900101000000&apos;. 的當地語系化字串。
        /// </summary>
        public static string PRG_Real_Time_Calendar {
            get {
                return ResourceManager.GetString("PRG_Real_Time_Calendar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Reference Assignment 的當地語系化字串。
        /// </summary>
        public static string PRG_ReferenceAssignment {
            get {
                return ResourceManager.GetString("PRG_ReferenceAssignment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Register Comment 的當地語系化字串。
        /// </summary>
        public static string PRG_RegComment {
            get {
                return ResourceManager.GetString("PRG_RegComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Register input value error!The design value range is 0-65534, you can&apos;t using title&apos;FFE0&apos;～&apos;FFFF&apos;! 的當地語系化字串。
        /// </summary>
        public static string PRG_RegInputError {
            get {
                return ResourceManager.GetString("PRG_RegInputError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Register 的當地語系化字串。
        /// </summary>
        public static string PRG_Register {
            get {
                return ResourceManager.GetString("PRG_Register", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Register Address 的當地語系化字串。
        /// </summary>
        public static string PRG_Register_Address {
            get {
                return ResourceManager.GetString("PRG_Register_Address", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Register Comment 的當地語系化字串。
        /// </summary>
        public static string PRG_Register_Comment {
            get {
                return ResourceManager.GetString("PRG_Register_Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Register Comment 的當地語系化字串。
        /// </summary>
        public static string PRG_RegisterComment {
            get {
                return ResourceManager.GetString("PRG_RegisterComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Register online edit can not download. 的當地語系化字串。
        /// </summary>
        public static string PRG_RegisterEditOnlineCantTransfer {
            get {
                return ResourceManager.GetString("PRG_RegisterEditOnlineCantTransfer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Register Usage 的當地語系化字串。
        /// </summary>
        public static string PRG_RegisterUsage {
            get {
                return ResourceManager.GetString("PRG_RegisterUsage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Release All Force Settings 的當地語系化字串。
        /// </summary>
        public static string PRG_ReleaseAllForceSetting {
            get {
                return ResourceManager.GetString("PRG_ReleaseAllForceSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Release Force Setting 的當地語系化字串。
        /// </summary>
        public static string PRG_ReleaseForceSetting {
            get {
                return ResourceManager.GetString("PRG_ReleaseForceSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Remove Unused Pins 的當地語系化字串。
        /// </summary>
        public static string PRG_RemoveUnusedPins {
            get {
                return ResourceManager.GetString("PRG_RemoveUnusedPins", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Remove 的當地語系化字串。
        /// </summary>
        public static string PRG_RemoveVariable {
            get {
                return ResourceManager.GetString("PRG_RemoveVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Reset 的當地語系化字串。
        /// </summary>
        public static string PRG_RESET {
            get {
                return ResourceManager.GetString("PRG_RESET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 RESET 的當地語系化字串。
        /// </summary>
        public static string PRG_RESET_BREAK_POINT {
            get {
                return ResourceManager.GetString("PRG_RESET_BREAK_POINT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Reset Function 的當地語系化字串。
        /// </summary>
        public static string PRG_ResetFunction {
            get {
                return ResourceManager.GetString("PRG_ResetFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Reset Pins 的當地語系化字串。
        /// </summary>
        public static string PRG_ResetPins {
            get {
                return ResourceManager.GetString("PRG_ResetPins", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Counter 的當地語系化字串。
        /// </summary>
        public static string PRG_RESOURCE_COUNTER {
            get {
                return ResourceManager.GetString("PRG_RESOURCE_COUNTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 STEP 的當地語系化字串。
        /// </summary>
        public static string PRG_RESOURCE_STEP {
            get {
                return ResourceManager.GetString("PRG_RESOURCE_STEP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Timer 的當地語系化字串。
        /// </summary>
        public static string PRG_RESOURCE_TIMER {
            get {
                return ResourceManager.GetString("PRG_RESOURCE_TIMER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Timer Counter 的當地語系化字串。
        /// </summary>
        public static string PRG_RESOURCE_TIMER_COUNTER {
            get {
                return ResourceManager.GetString("PRG_RESOURCE_TIMER_COUNTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Word Range 的當地語系化字串。
        /// </summary>
        public static string PRG_RESOURCE_WORD_RANGE {
            get {
                return ResourceManager.GetString("PRG_RESOURCE_WORD_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Resources 的當地語系化字串。
        /// </summary>
        public static string PRG_Resources {
            get {
                return ResourceManager.GetString("PRG_Resources", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 RET 的當地語系化字串。
        /// </summary>
        public static string PRG_Return {
            get {
                return ResourceManager.GetString("PRG_Return", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Rising Falling 的當地語系化字串。
        /// </summary>
        public static string PRG_RisingFalling {
            get {
                return ResourceManager.GetString("PRG_RisingFalling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Rising Trigger Register 的當地語系化字串。
        /// </summary>
        public static string PRG_RisingTriggerRegister {
            get {
                return ResourceManager.GetString("PRG_RisingTriggerRegister", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Rotation_and_Displacement 的當地語系化字串。
        /// </summary>
        public static string PRG_Rotation_and_Displacement {
            get {
                return ResourceManager.GetString("PRG_Rotation_and_Displacement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Run 的當地語系化字串。
        /// </summary>
        public static string PRG_Run {
            get {
                return ResourceManager.GetString("PRG_Run", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Scope 的當地語系化字串。
        /// </summary>
        public static string PRG_SCOPE {
            get {
                return ResourceManager.GetString("PRG_SCOPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Selection(SLCT-S) 的當地語系化字串。
        /// </summary>
        public static string PRG_Selection {
            get {
                return ResourceManager.GetString("PRG_Selection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Selector(SEL) 的當地語系化字串。
        /// </summary>
        public static string PRG_Selector {
            get {
                return ResourceManager.GetString("PRG_Selector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Select Pins 的當地語系化字串。
        /// </summary>
        public static string PRG_SelectPins {
            get {
                return ResourceManager.GetString("PRG_SelectPins", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Send Back 的當地語系化字串。
        /// </summary>
        public static string PRG_SendBack {
            get {
                return ResourceManager.GetString("PRG_SendBack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Send Front 的當地語系化字串。
        /// </summary>
        public static string PRG_SendFront {
            get {
                return ResourceManager.GetString("PRG_SendFront", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Sequence 的當地語系化字串。
        /// </summary>
        public static string PRG_Sequence {
            get {
                return ResourceManager.GetString("PRG_Sequence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Serial IO 的當地語系化字串。
        /// </summary>
        public static string PRG_Serial_IO {
            get {
                return ResourceManager.GetString("PRG_Serial_IO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Set Compiler 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_COMPILER {
            get {
                return ResourceManager.GetString("PRG_SET_COMPILER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Set Edit Area Background 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_EDIT_AREA_BACKGROUND {
            get {
                return ResourceManager.GetString("PRG_SET_EDIT_AREA_BACKGROUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Set Edit FUNCTION 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_EDIT_FUNCTION {
            get {
                return ResourceManager.GetString("PRG_SET_EDIT_FUNCTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Set Edit Area Font Color 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_EDITAREA_FONT_COLOR {
            get {
                return ResourceManager.GetString("PRG_SET_EDITAREA_FONT_COLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Set Font 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_FONT {
            get {
                return ResourceManager.GetString("PRG_SET_FONT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Set General Text Color 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_GENERAL_TEXT_COLOR {
            get {
                return ResourceManager.GetString("PRG_SET_GENERAL_TEXT_COLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Set Init Step 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_INIT_STEP {
            get {
                return ResourceManager.GetString("PRG_SET_INIT_STEP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Please SetLine Number(Number between 1 and 10, available in short editon):\n(ex.2,5 ... ) 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_LINENUMBER {
            get {
                return ResourceManager.GetString("PRG_SET_LINENUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Multiuser Compiler Mode Set 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_MULTIUSER_COMPILER_MODE_SET {
            get {
                return ResourceManager.GetString("PRG_SET_MULTIUSER_COMPILER_MODE_SET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Multiuser Compiler Setting 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_MULTIUSER_COMPILER_SETTTING {
            get {
                return ResourceManager.GetString("PRG_SET_MULTIUSER_COMPILER_SETTTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 On 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_OFF {
            get {
                return ResourceManager.GetString("PRG_SET_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Off 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_ON {
            get {
                return ResourceManager.GetString("PRG_SET_ON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Automatically save and compile current program 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAM_AUTO_SAVE_COMPILE {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAM_AUTO_SAVE_COMPILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Background Compile 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAM_BACKGROUND_COMPILE {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAM_BACKGROUND_COMPILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Background Compile Period 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAM_BACKGROUND_PERIOD {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAM_BACKGROUND_PERIOD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Programming 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Programming Background Compile 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_BACKGROUD_COMPILE {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_BACKGROUD_COMPILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Programming Compiler 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_COMPILER_SETTING {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_COMPILER_SETTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Report the information of warning 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_COMPILER_WARNINGS {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_COMPILER_WARNINGS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Programming Number Var 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_NUMBER_VAR {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_NUMBER_VAR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Programming Using Old Var Array 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_OLD_VAR_ARRAY {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_OLD_VAR_ARRAY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Allow programming overlap 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_OVERLAP_MEMORY {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_OVERLAP_MEMORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Allow memory overlapping, off: all types of overlapping error. 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_OVERLAP_MEMORY_ALLOW {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_OVERLAP_MEMORY_ALLOW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Programming UI 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Color 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_COLOR {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_COLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Comment 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_COMMENT {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_COMMENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Compile Message 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_COMPILE_MESSAGE {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_COMPILE_MESSAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Component Width 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_COMPONENT_WIDTH {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_COMPONENT_WIDTH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Device Name 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_DEVICE_NAME {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_DEVICE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Finish Color 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_FINISH_COLOR {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_FINISH_COLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Global Var 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_GLOBAL_VAR {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_GLOBAL_VAR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Untested Color 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_INITIAL_COLOR {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_INITIAL_COLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 閃符 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_LAYOUT_Compact {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_LAYOUT_Compact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Layout Compactness 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_LAYOUT_COMPACTNESS {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_LAYOUT_COMPACTNESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Wide 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_LAYOUT_Wide {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_LAYOUT_Wide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Leading Zero 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_LEADING_ZERO {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_LEADING_ZERO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Line Number 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_LINE_NUMBER {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_LINE_NUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Local Var 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_LOCAL_VAR {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_LOCAL_VAR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Network 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_NETWORK {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_NETWORK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Other Var 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_OTHER_VAR {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_OTHER_VAR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Set Color 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_SET_COLOR {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_SET_COLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Set Font 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_SET_FONT {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_SET_FONT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Set Line Number 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_SET_LINE_NUMBER {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_SET_LINE_NUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 UI Style 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_STYLE {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_STYLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Symbol Width 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_SYMBOL_WIDTH {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_SYMBOL_WIDTH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Text Editor 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_TEXT_EDITOR {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_TEXT_EDITOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Toggle Text Editor to be written in Local Font. 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_TEXT_EDITOR_EXPLAIN {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_TEXT_EDITOR_EXPLAIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Tooltips 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_TOOLTIP {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似   Variable Class 的當地語系化字串。
        /// </summary>
        public static string PRG_SET_PROGRAMMING_UI_VAR_CLASS {
            get {
                return ResourceManager.GetString("PRG_SET_PROGRAMMING_UI_VAR_CLASS", resourceCulture);
            }
        }
    }
}

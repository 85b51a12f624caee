namespace PelreLin.DranoVel.Localization.Resources {
    using System;
    
    
    /// <summary>
    ///   一個強類型的資源類別，用於查詢當地語系化的字串等等。
    /// </summary>
    public partial class Language {

        /// <summary>
        ///   尋找類似 Please input the words by prefix 的當地語系化字串。
        /// </summary>
        public static string BOP_FindMultipleWord {
            get {
                return ResourceManager.GetString("BOP_FindMultipleWord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 FIND NEXT 的當地語系化字串。
        /// </summary>
        public static string BOP_FINDNEXT {
            get {
                return ResourceManager.GetString("BOP_FINDNEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 FIND OPTION 的當地語系化字串。
        /// </summary>
        public static string BOP_FINDOPTION {
            get {
                return ResourceManager.GetString("BOP_FINDOPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 FIND PREVIOUS 的當地語系化字串。
        /// </summary>
        public static string BOP_FINDPREVIOUS {
            get {
                return ResourceManager.GetString("BOP_FINDPREVIOUS", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Find Register 的當地語系化字串。
        /// </summary>
        public static string BOP_FindRegister {
            get {
                return ResourceManager.GetString("BOP_FindRegister", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 FIND / REPLACE 的當地語系化字串。
        /// </summary>
        public static string BOP_FINDREPLACE {
            get {
                return ResourceManager.GetString("BOP_FINDREPLACE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 FIND WHAT 的當地語系化字串。
        /// </summary>
        public static string BOP_FINDWHAT {
            get {
                return ResourceManager.GetString("BOP_FINDWHAT", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 &lt;device&gt;
        ///    &lt;message messageKey=&quot;!ProjectMigration!&quot;&gt;
        ///      &lt;![CDATA[Current device information or firmware version is the same as the device to be migrated. When using this command, please check whether the device model is the same.]]&gt;
        ///    &lt;/message&gt;
        ///    &lt;message messageKey=&quot;!PlsMigrateManually!&quot;&gt;
        ///      &lt;![CDATA[Please migrate devices manually:]]&gt;
        ///    &lt;/message&gt;
        ///&lt;/device&gt;
        /// 的當地語系化字串。
        /// </summary>
        public static string BOP_FIRMWARE_VERSION_OLDER_THEN_DDF_VERSION {
            get {
                return ResourceManager.GetString("BOP_FIRMWARE_VERSION_OLDER_THEN_DDF_VERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Folder 的當地語系化字串。
        /// </summary>
        public static string BOP_Folder {
            get {
                return ResourceManager.GetString("BOP_Folder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Folderclose 的當地語系化字串。
        /// </summary>
        public static string BOP_FolderClose {
            get {
                return ResourceManager.GetString("BOP_FolderClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 FolderOpen 的當地語系化字串。
        /// </summary>
        public static string BOP_FolderOpen {
            get {
                return ResourceManager.GetString("BOP_FolderOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 French 的當地語系化字串。
        /// </summary>
        public static string BOP_French {
            get {
                return ResourceManager.GetString("BOP_French", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Function Name 的當地語系化字串。
        /// </summary>
        public static string BOP_FUNCTION_NAME {
            get {
                return ResourceManager.GetString("BOP_FUNCTION_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Starting ASFEByCAT importing... 的當地語系化字串。
        /// </summary>
        public static string BOP_FUNCTIONCARD_ASFECAT_CHANGE {
            get {
                return ResourceManager.GetString("BOP_FUNCTIONCARD_ASFECAT_CHANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Initial {0}/[{1}] module parameter settings finished (Failed count : {2} )的當地語系化字串。
        /// </summary>
        public static string BOP_FUNCTIONCARD_INITIAL_FAILED {
            get {
                return ResourceManager.GetString("BOP_FUNCTIONCARD_INITIAL_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Remove {0}/[{1}] module parameter settings finished (Failed count : {2} 的當地語系化字串。
        /// </summary>
        public static string BOP_FUNCTIONCARD_REMOVE_FAILED {
            get {
                return ResourceManager.GetString("BOP_FUNCTIONCARD_REMOVE_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Synchronize {0}/[{1}] module parameter settings finished (Failed count : {2} )的當地語系化字串。
        /// </summary>
        public static string BOP_FUNCTIONCARD_SYSCHRONIZE_FAILED {
            get {
                return ResourceManager.GetString("BOP_FUNCTIONCARD_SYSCHRONIZE_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Function List 的當地語系化字串。
        /// </summary>
        public static string BOP_FunctionList {
            get {
                return ResourceManager.GetString("BOP_FunctionList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 General Settings 的當地語系化字串。
        /// </summary>
        public static string BOP_GeneralSetting {
            get {
                return ResourceManager.GetString("BOP_GeneralSetting", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Generate By Default 的當地語系化字串。
        /// </summary>
        public static string BOP_GENERATE_BY_DEFAULT {
            get {
                return ResourceManager.GetString("BOP_GENERATE_BY_DEFAULT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 German 的當地語系化字串。
        /// </summary>
        public static string BOP_German {
            get {
                return ResourceManager.GetString("BOP_German", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Global Var. 的當地語系化字串。
        /// </summary>
        public static string BOP_GlobalVar {
            get {
                return ResourceManager.GetString("BOP_GlobalVar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Group 的當地語系化字串。
        /// </summary>
        public static string BOP_Group {
            get {
                return ResourceManager.GetString("BOP_Group", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Help 的當地語系化字串。
        /// </summary>
        public static string BOP_Help {
            get {
                return ResourceManager.GetString("BOP_Help", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Highlighting action line numbers 的當地語系化字串。
        /// </summary>
        public static string BOP_HIGHLIGHT_ACTION_LINE_NUMBER {
            get {
                return ResourceManager.GetString("BOP_HIGHLIGHT_ACTION_LINE_NUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Hint 的當地語系化字串。
        /// </summary>
        public static string BOP_HINT {
            get {
                return ResourceManager.GetString("BOP_HINT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Horizontal 的當地語系化字串。
        /// </summary>
        public static string BOP_Horizontal {
            get {
                return ResourceManager.GetString("BOP_Horizontal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Hotkey Setting 的當地語系化字串。
        /// </summary>
        public static string BOP_HotkeySetting {
            get {
                return ResourceManager.GetString("BOP_HotkeySetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 H/W configuration 的當地語系化字串。
        /// </summary>
        public static string BOP_HWconfig {
            get {
                return ResourceManager.GetString("BOP_HWconfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Identifier comments 的當地語系化字串。
        /// </summary>
        public static string BOP_IDENTIFIER_COMMENT {
            get {
                return ResourceManager.GetString("BOP_IDENTIFIER_COMMENT", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 IL 的當地語系化字串。
        /// </summary>
        public static string BOP_IL {
            get {
                return ResourceManager.GetString("BOP_IL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Import 的當地語系化字串。
        /// </summary>
        public static string BOP_Import {
            get {
                return ResourceManager.GetString("BOP_Import", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Note: This action will replace all conflict objects.  Please select resolution method： 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_APPLY_TO_FOLLOWING_TARGETS {
            get {
                return ResourceManager.GetString("BOP_IMPORT_APPLY_TO_FOLLOWING_TARGETS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Conflicts detected. Continue? 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_CONFLICTS_DETECTED {
            get {
                return ResourceManager.GetString("BOP_IMPORT_CONFLICTS_DETECTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 No.{0}  Device parameter file from different device series： 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_DEVICE_DIFFERENCE_SERIES_MESSAGE {
            get {
                return ResourceManager.GetString("BOP_IMPORT_DEVICE_DIFFERENCE_SERIES_MESSAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 **Find Resource file with same name, which will be imported automatically.**

	///Developer can remove POU, DUT and global variable (file name extension: .bop)  inside the given resource folder which are not needed in the project.  For example, if the project is PelreLinPLC, the POU file name must be Main.bop.

	///Please press the Find button to help you to find out conflicts and select the way to replace.  您要繼續執行匯入? 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_DUT_CONFLICTS_DETECTED {
            get {
                return ResourceManager.GetString("BOP_IMPORT_DUT_CONFLICTS_DETECTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Rename DUT name 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_DUT_RENAME {
            get {
                return ResourceManager.GetString("BOP_IMPORT_DUT_RENAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Replace DUT 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_DUT_REPLACE {
            get {
                return ResourceManager.GetString("BOP_IMPORT_DUT_REPLACE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Skip 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_DUT_SKIP {
            get {
                return ResourceManager.GetString("BOP_IMPORT_DUT_SKIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Import the DUT with the same variable name.  Choose appropriate resolution： 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_DUT_SOME_OF_OBJECTS {
            get {
                return ResourceManager.GetString("BOP_IMPORT_DUT_SOME_OF_OBJECTS", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Import FBU 的當地語系化字串。
        /// </summary>
        public static string BOP_Import_FBU {
            get {
                return ResourceManager.GetString("BOP_Import_FBU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 How do you want to continue with the import? 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_HOW_DO_YOU_WANT_TO_CONTINUE {
            get {
                return ResourceManager.GetString("BOP_IMPORT_HOW_DO_YOU_WANT_TO_CONTINUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Name conflicts 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_NAME_CONFLICTS {
            get {
                return ResourceManager.GetString("BOP_IMPORT_NAME_CONFLICTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Import the POU with the same name.  Do you want to replace these POU resources?

	///Note: If all POU are selected, the variables (all types: global, local, )in POU will be replaced too.  / It will cause variable conflicts that need choose the appropriate variable replace way. 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_POU_CONFLICTS_DETECTED {
            get {
                return ResourceManager.GetString("BOP_IMPORT_POU_CONFLICTS_DETECTED", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Rename POU name 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_POU_RENAME {
            get {
                return ResourceManager.GetString("BOP_IMPORT_POU_RENAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Replace POU 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_POU_REPLACE {
            get {
                return ResourceManager.GetString("BOP_IMPORT_POU_REPLACE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Import the POU with the same variable name.  Choose appropriate resolution： 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_POU_SOME_OF_OBJECTS {
            get {
                return ResourceManager.GetString("BOP_IMPORT_POU_SOME_OF_OBJECTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Rename 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_RENAME {
            get {
                return ResourceManager.GetString("BOP_IMPORT_RENAME", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Rename Format Text 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_RENAME_FORMAT_TEXT {
            get {
                return ResourceManager.GetString("BOP_IMPORT_RENAME_FORMAT_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Replace 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_REPLACE {
            get {
                return ResourceManager.GetString("BOP_IMPORT_REPLACE", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Replace Format Text 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_REPLACE_FORMAT_TEXT {
            get {
                return ResourceManager.GetString("BOP_IMPORT_REPLACE_FORMAT_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Please select the resource to be imported： 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_RESOURCE {
            get {
                return ResourceManager.GetString("BOP_IMPORT_RESOURCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Please select file to import. 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_SELECT {
            get {
                return ResourceManager.GetString("BOP_IMPORT_SELECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Select the Devices 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_SELECT_DEVICE {
            get {
                return ResourceManager.GetString("BOP_IMPORT_SELECT_DEVICE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Skip Format Text 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_SKIP_FORMAT_TEXT {
            get {
                return ResourceManager.GetString("BOP_IMPORT_SKIP_FORMAT_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Import Some of Objects 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_SOME_OF_OBJECTS {
            get {
                return ResourceManager.GetString("BOP_IMPORT_SOME_OF_OBJECTS", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Import Target 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_TARGET {
            get {
                return ResourceManager.GetString("BOP_IMPORT_TARGET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 **Find global variables by searching Global.bop (file name extension: .bop) in the given folder, which will be imported automatically**

	///Developer can remove POU, DUT and global variable (file name extension: .bop)  inside the given resource folder which are not needed in the project.  For example, if the project is PelreLinPLC, the POU file name must be Main.bop.

	///Please press the Find button to help you to find out conflicts and select the way to replace.  您要繼續執行匯入? 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_VARIABLE_CONFLICTS_DETECTED {
            get {
                return ResourceManager.GetString("BOP_IMPORT_VARIABLE_CONFLICTS_DETECTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Rename Variable Name 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_VARIABLE_RENAME {
            get {
                return ResourceManager.GetString("BOP_IMPORT_VARIABLE_RENAME", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Replace Variable 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_VARIABLE_REPLACE {
            get {
                return ResourceManager.GetString("BOP_IMPORT_VARIABLE_REPLACE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Skip Variable 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_VARIABLE_SKIP {
            get {
                return ResourceManager.GetString("BOP_IMPORT_VARIABLE_SKIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Import Variables of Some of Objects 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_VARIABLE_SOME_OF_OBJECTS {
            get {
                return ResourceManager.GetString("BOP_IMPORT_VARIABLE_SOME_OF_OBJECTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Import variabel table with the same name.  Choose appropriate resolution： 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_VARIABLE_TABLE_CONFLICTS_DETECTED {
            get {
                return ResourceManager.GetString("BOP_IMPORT_VARIABLE_TABLE_CONFLICTS_DETECTED", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Rename Table Name 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_VARIABLE_TABLE_RENAME {
            get {
                return ResourceManager.GetString("BOP_IMPORT_VARIABLE_TABLE_RENAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Replace Table 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_VARIABLE_TABLE_REPLACE {
            get {
                return ResourceManager.GetString("BOP_IMPORT_VARIABLE_TABLE_REPLACE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Skip Table 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_VARIABLE_TABLE_SKIP {
            get {
                return ResourceManager.GetString("BOP_IMPORT_VARIABLE_TABLE_SKIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Import variables of Some of Objects 的當地語系化字串。
        /// </summary>
        public static string BOP_IMPORT_VARIABLE_TABLE_SOME_OF_OBJECTS {
            get {
                return ResourceManager.GetString("BOP_IMPORT_VARIABLE_TABLE_SOME_OF_OBJECTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Import EPLAN 的當地語系化字串。
        /// </summary>
        public static string BOP_ImportEPLAN {
            get {
                return ResourceManager.GetString("BOP_ImportEPLAN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Import/Export 的當地語系化字串。
        /// </summary>
        public static string BOP_ImportExport {
            get {
                return ResourceManager.GetString("BOP_ImportExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Inconsistent, should compare with Active Project? 的當地語系化字串。
        /// </summary>
        public static string BOP_INCONSISTENT_COMPARE {
            get {
                return ResourceManager.GetString("BOP_INCONSISTENT_COMPARE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Motion program project information mismatches, should query by Update from Common to Motion Project?

	///If you want to update to general program, please use  'Update From Motion to General'. 的當地語系化字串。
        /// </summary>
        public static string BOP_INCONSISTENT_PROGRAM_DATA {
            get {
                return ResourceManager.GetString("BOP_INCONSISTENT_PROGRAM_DATA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 INFORMATION 的當地語系化字串。
        /// </summary>
        public static string BOP_INFORMATION {
            get {
                return ResourceManager.GetString("BOP_INFORMATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Initial value 的當地語系化字串。
        /// </summary>
        public static string BOP_INITIAL_VALUE {
            get {
                return ResourceManager.GetString("BOP_INITIAL_VALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Please input the words by prefix 的當地語系化字串。
        /// </summary>
        public static string BOP_INPUT_WORDS_BY_PREFIX {
            get {
                return ResourceManager.GetString("BOP_INPUT_WORDS_BY_PREFIX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 INSERT 的當地語系化字串。
        /// </summary>
        public static string BOP_INSERT {
            get {
                return ResourceManager.GetString("BOP_INSERT", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Install softwafesr 的當地語系化字串。
        /// </summary>
        public static string BOP_InstallSW {
            get {
                return ResourceManager.GetString("BOP_InstallSW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Instruction Manual 的當地語系化字串。
        /// </summary>
        public static string BOP_InstructionMamual {
            get {
                return ResourceManager.GetString("BOP_InstructionMamual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Instructions 的當地語系化字串。
        /// </summary>
        public static string BOP_INSTRUCTIONS {
            get {
                return ResourceManager.GetString("BOP_INSTRUCTIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 The instruction manual and CODESYS webpage can be accessed only when the PC is connected to the Internet. 的當地語系化字串。
        /// </summary>
        public static string BOP_INTERNET_OFFLINE {
            get {
                return ResourceManager.GetString("BOP_INTERNET_OFFLINE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Inverter Device 的當地語系化字串。
        /// </summary>
        public static string BOP_InverterDevice {
            get {
                return ResourceManager.GetString("BOP_InverterDevice", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Program is compiling. Please wait. 的當地語系化字串。
        /// </summary>
        public static string BOP_IS_COMPILING_PLS_WAIT {
            get {
                return ResourceManager.GetString("BOP_IS_COMPILING_PLS_WAIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Program is not compiled. 的當地語系化字串。
        /// </summary>
        public static string BOP_IS_NOT_COMPILED {
            get {
                return ResourceManager.GetString("BOP_IS_NOT_COMPILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Italian 的當地語系化字串。
        /// </summary>
        public static string BOP_Italian {
            get {
                return ResourceManager.GetString("BOP_Italian", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Italic Style 的當地語系化字串。
        /// </summary>
        public static string BOP_ITALIC_STYLE {
            get {
                return ResourceManager.GetString("BOP_ITALIC_STYLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Item 的當地語系化字串。
        /// </summary>
        public static string BOP_Item {
            get {
                return ResourceManager.GetString("BOP_Item", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Language 的當地語系化字串。
        /// </summary>
        public static string BOP_LANGUAGE {
            get {
                return ResourceManager.GetString("BOP_LANGUAGE", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Last Change 的當地語系化字串。
        /// </summary>
        public static string BOP_LAST_CHANGE {
            get {
                return ResourceManager.GetString("BOP_LAST_CHANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 LCSOFT Language Converter 的當地語系化字串。
        /// </summary>
        public static string BOP_LCSOFT_Miss {
            get {
                return ResourceManager.GetString("BOP_LCSOFT_Miss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 PelreLinPLC tool library 的當地語系化字串。
        /// </summary>
        public static string BOP_LIBRARY_PROJECT {
            get {
                return ResourceManager.GetString("BOP_LIBRARY_PROJECT", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Line 的當地語系化字串。
        /// </summary>
        public static string BOP_Line {
            get {
                return ResourceManager.GetString("BOP_Line", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Link 的當地語系化字串。
        /// </summary>
        public static string BOP_Link {
            get {
                return ResourceManager.GetString("BOP_Link", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 DranoVel Official Site 的當地語系化字串。
        /// </summary>
        public static string BOP_LINK_DOWNLOAD_CENTER {
            get {
                return ResourceManager.GetString("BOP_LINK_DOWNLOAD_CENTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 LOAD 的當地語系化字串。
        /// </summary>
        public static string BOP_LOAD {
            get {
                return ResourceManager.GetString("BOP_LOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Loading... 的當地語系化字串。
        /// </summary>
        public static string BOP_Loading {
            get {
                return ResourceManager.GetString("BOP_Loading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Locked 的當地語系化字串。
        /// </summary>
        public static string BOP_Locked {
            get {
                return ResourceManager.GetString("BOP_Locked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Logger type: 的當地語系化字串。
        /// </summary>
        public static string BOP_LOGGER_TYPE {
            get {
                return ResourceManager.GetString("BOP_LOGGER_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Look In 的當地語系化字串。
        /// </summary>
        public static string BOP_LOOKIN {
            get {
                return ResourceManager.GetString("BOP_LOOKIN", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 LRC&amp;CRC Generator 的當地語系化字串。
        /// </summary>
        public static string BOP_LRC_CRC_Generator {
            get {
                return ResourceManager.GetString("BOP_LRC_CRC_Generator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Result_Value 當地語系化字串。
        /// </summary>
        public static string BOP_LRC_CRC_Generator_Miss {
            get {
                return ResourceManager.GetString("BOP_LRC_CRC_Generator_Miss", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Manage Windows Layout 的當地語系化字串。
        /// </summary>
        public static string BOP_MANAGEWINDOWSLAYOUT {
            get {
                return ResourceManager.GetString("BOP_MANAGEWINDOWSLAYOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Manual 的當地語系化字串。
        /// </summary>
        public static string BOP_Manual {
            get {
                return ResourceManager.GetString("BOP_Manual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Mapping 的當地語系化字串。
        /// </summary>
        public static string BOP_Mapping {
            get {
                return ResourceManager.GetString("BOP_Mapping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Match Case 的當地語系化字串。
        /// </summary>
        public static string BOP_MATCHCASE {
            get {
                return ResourceManager.GetString("BOP_MATCHCASE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Match whole word 的當地語系化字串。
        /// </summary>
        public static string BOP_MATCHWHOLEWORD {
            get {
                return ResourceManager.GetString("BOP_MATCHWHOLEWORD", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Maximize 的當地語系化字串。
        /// </summary>
        public static string BOP_MAXIMIZE {
            get {
                return ResourceManager.GetString("BOP_MAXIMIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 &amp;About 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_ABOUT {
            get {
                return ResourceManager.GetString("BOP_MENU_ABOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Auxiliary Tools 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_AUXILIARYTOOLS {
            get {
                return ResourceManager.GetString("BOP_MENU_AUXILIARYTOOLS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Black [B] 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_BLACK {
            get {
                return ResourceManager.GetString("BOP_MENU_BLACK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Ch&amp;eck 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_CHECK {
            get {
                return ResourceManager.GetString("BOP_MENU_CHECK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Comparison 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_COMPARISON {
            get {
                return ResourceManager.GetString("BOP_MENU_COMPARISON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 &amp;Download 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_DOWNLOAD {
            get {
                return ResourceManager.GetString("BOP_MENU_DOWNLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 &amp;Edit 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_EDIT {
            get {
                return ResourceManager.GetString("BOP_MENU_EDIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 &amp;File 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_FILE {
            get {
                return ResourceManager.GetString("BOP_MENU_FILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 &amp;Help 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_HELP {
            get {
                return ResourceManager.GetString("BOP_MENU_HELP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Change Log 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_HELP_CHANGE_LOG {
            get {
                return ResourceManager.GetString("BOP_MENU_HELP_CHANGE_LOG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Instruction Manual 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_HELP_INSTRUCTION_MANUAL {
            get {
                return ResourceManager.GetString("BOP_MENU_HELP_INSTRUCTION_MANUAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Official Site 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_HELP_OFFICIAL_SITE {
            get {
                return ResourceManager.GetString("BOP_MENU_HELP_OFFICIAL_SITE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 SW Manual 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_HELP_SW_MANUAL {
            get {
                return ResourceManager.GetString("BOP_MENU_HELP_SW_MANUAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Horizontal Display 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_HORIZONTALDISPLAY {
            get {
                return ResourceManager.GetString("BOP_MENU_HORIZONTALDISPLAY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Language 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_LANGUAGE {
            get {
                return ResourceManager.GetString("BOP_MENU_LANGUAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 &amp;Load 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_LOAD {
            get {
                return ResourceManager.GetString("BOP_MENU_LOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Offline Comparison 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_OFFLINE_COMPARISON {
            get {
                return ResourceManager.GetString("BOP_MENU_OFFLINE_COMPARISON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Operating 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_OPERATION {
            get {
                return ResourceManager.GetString("BOP_MENU_OPERATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Options 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_OPTION {
            get {
                return ResourceManager.GetString("BOP_MENU_OPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Purchasing List 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_PURCHASINGLIST {
            get {
                return ResourceManager.GetString("BOP_MENU_PURCHASINGLIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 &amp;Resource 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_RESOURCE {
            get {
                return ResourceManager.GetString("BOP_MENU_RESOURCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Run 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_RUN {
            get {
                return ResourceManager.GetString("BOP_MENU_RUN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Start Page 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_STARTPAGE {
            get {
                return ResourceManager.GetString("BOP_MENU_STARTPAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Stop 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_STOP {
            get {
                return ResourceManager.GetString("BOP_MENU_STOP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Tab Display 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_TABDISPLAY {
            get {
                return ResourceManager.GetString("BOP_MENU_TABDISPLAY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Test 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_TEST {
            get {
                return ResourceManager.GetString("BOP_MENU_TEST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Theme 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_THEME {
            get {
                return ResourceManager.GetString("BOP_MENU_THEME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 &amp;Tool 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_TOOL {
            get {
                return ResourceManager.GetString("BOP_MENU_TOOL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Update 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_UPDATE {
            get {
                return ResourceManager.GetString("BOP_MENU_UPDATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 &amp;Upload 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_UPLOAD {
            get {
                return ResourceManager.GetString("BOP_MENU_UPLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Vertical Display 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_VERTICALDISPLAY {
            get {
                return ResourceManager.GetString("BOP_MENU_VERTICALDISPLAY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 &amp;View 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_VIEW {
            get {
                return ResourceManager.GetString("BOP_MENU_VIEW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 White [W] 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_WHITE {
            get {
                return ResourceManager.GetString("BOP_MENU_WHITE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 &amp;Window 的當地語系化字串。
        /// </summary>
        public static string BOP_MENU_WINDOW {
            get {
                return ResourceManager.GetString("BOP_MENU_WINDOW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Comfirm to update? 的當地語系化字串。
        /// </summary>
        public static string BOP_MESSAGE_COMFIRM_UPDATE {
            get {
                return ResourceManager.GetString("BOP_MESSAGE_COMFIRM_UPDATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Do you want to delete the object? 的當地語系化字串。
        /// </summary>
        public static string BOP_MESSAGEBOX_COMFIRM_DELETED {
            get {
                return ResourceManager.GetString("BOP_MESSAGEBOX_COMFIRM_DELETED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 An object named '{0}' already exists.  Rename the target? 的當地語系化字串。
        /// </summary>
        public static string BOP_MESSAGEBOX_FILECOLLISION {
            get {
                return ResourceManager.GetString("BOP_MESSAGEBOX_FILECOLLISION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Tip 的當地語系化字串。
        /// </summary>
        public static string BOP_MESSAGEBOX_TIP {
            get {
                return ResourceManager.GetString("BOP_MESSAGEBOX_TIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Migrate 的當地語系化字串。
        /// </summary>
        public static string BOP_Migrate {
            get {
                return ResourceManager.GetString("BOP_Migrate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Please define Device Migrate Setting. 的當地語系化字串。
        /// </summary>
        public static string BOP_MIGRATE_SETTINGS {
            get {
                return ResourceManager.GetString("BOP_MIGRATE_SETTINGS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Source   : 的當地語系化字串。
        /// </summary>
        public static string BOP_MIGRATE_SOURCE_PROJ {
            get {
                return ResourceManager.GetString("BOP_MIGRATE_SOURCE_PROJ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Target : 的當地語系化字串。
        /// </summary>
        public static string BOP_MIGRATE_TARGET_PROJ {
            get {
                return ResourceManager.GetString("BOP_MIGRATE_TARGET_PROJ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Migrate Project 的當地語系化字串。
        /// </summary>
        public static string BOP_MigrateProject {
            get {
                return ResourceManager.GetString("BOP_MigrateProject", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Program migration will not support below module, Continue program migration? 的當地語系化字串。
        /// </summary>
        public static string BOP_MigrateSupportDeviceMessage {
            get {
                return ResourceManager.GetString("BOP_MigrateSupportDeviceMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Migrating to {0}... 的當地語系化字串。
        /// </summary>
        public static string BOP_Migrating {
            get {
                return ResourceManager.GetString("BOP_Migrating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Minimize 的當地語系化字串。
        /// </summary>
        public static string BOP_MINIMIZE {
            get {
                return ResourceManager.GetString("BOP_MINIMIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 H/W Connection 的當地語系化字串。
        /// </summary>
        public static string BOP_Module {
            get {
                return ResourceManager.GetString("BOP_Module", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Address 的當地語系化字串。
        /// </summary>
        public static string BOP_MODULE_ADDRESS {
            get {
                return ResourceManager.GetString("BOP_MODULE_ADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Initial {0}/[{1}] module parameter settings finished (Failed count : {2} )的當地語系化字串。
        /// </summary>
        public static string BOP_MODULE_INITIAL_FAILED {
            get {
                return ResourceManager.GetString("BOP_MODULE_INITIAL_FAILED", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Motion program project information mismatches, should query by Update from Common to Motion Project?

	///If you want to update to general program, please use  &apos;Update From Motion to General&apos;. 的當地語系化字串。
        /// </summary>
        public static string BOP_MODULE_PARAMETER_DOWNLOAD_ACTUAL_CONFIGURATION_NOTIFICATION {
            get {
                return ResourceManager.GetString("BOP_MODULE_PARAMETER_DOWNLOAD_ACTUAL_CONFIGURATION_NOTIFICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Motion program project information mismatches, should query by Download From Program to Actual Configuration?

	///If you want to update to general program, please use  &apos;Update From Motion to General&apos; 的當地語系化字串。
        /// </summary>
        public static string BOP_MODULE_PARAMETER_DOWNLOAD_FIRMWARE_LOW {
            get {
                return ResourceManager.GetString("BOP_MODULE_PARAMETER_DOWNLOAD_FIRMWARE_LOW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Motion program project information mismatches, should query by Download From Program to Actual Configuration?

	///If you want to update to general program, please use  &apos;Update From Motion to General&apos; 的當地語系化字串。
        /// </summary>
        public static string BOP_MODULE_PARAMETER_DOWNLOAD_MANUAL_CONFIGURATION_NOTIFICATION {
            get {
                return ResourceManager.GetString("BOP_MODULE_PARAMETER_DOWNLOAD_MANUAL_CONFIGURATION_NOTIFICATION", resourceCulture);
            }
        }

        /// <summary>
        ///   尋找類似 Motion program project information mismatches, should query by Upload From Actual Configuration to Program?

	///If you want to update to general program, please use  &apos;Update From Motion to General&apos; 的當地語系化字串。
        /// </summary>
        public static string BOP_MODULE_PARAMETER_UPLOAD_FIRMWARE_LOW {
            get {
                return ResourceManager.GetString("BOP_MODULE_PARAMETER_UPLOAD_FIRMWARE_LOW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Remove {0}/[{1}] module parameter settings finished (Failed count : {2} 的當地語系化字串。
        /// </summary>
        public static string BOP_MODULE_REMOVE_FAILED {
            get {
                return ResourceManager.GetString("BOP_MODULE_REMOVE_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Synchronize {0}/[{1}] module parameter settings finished (Failed count : {2} )的當地語系化字串。
        /// </summary>
        public static string BOP_MODULE_SYSCHRONIZE_FAILED {
            get {
                return ResourceManager.GetString("BOP_MODULE_SYSCHRONIZE_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Monitor 的當地語系化字串。
        /// </summary>
        public static string BOP_Monitor {
            get {
                return ResourceManager.GetString("BOP_Monitor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 MonitorTable 的當地語系化字串。
        /// </summary>
        public static string BOP_MonitorTable {
            get {
                return ResourceManager.GetString("BOP_MonitorTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Motion 的當地語系化字串。
        /// </summary>
        public static string BOP_Motion {
            get {
                return ResourceManager.GetString("BOP_Motion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Move 的當地語系化字串。
        /// </summary>
        public static string BOP_Move_Button {
            get {
                return ResourceManager.GetString("BOP_Move_Button", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Please add project. 的當地語系化字串。
        /// </summary>
        public static string BOP_MSG_ADD_PROJECT {
            get {
                return ResourceManager.GetString("BOP_MSG_ADD_PROJECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 '{0}' is already in project:, Please select correct project. 的當地語系化字串。
        /// </summary>
        public static string BOP_MSG_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("BOP_MSG_ALREADY_EXISTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Save Project 的當地語系化字串。
        /// </summary>
        public static string BOP_Msg_Caption_Save_Project {
            get {
                return ResourceManager.GetString("BOP_Msg_Caption_Save_Project", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 &quot;Find and Replace&quot; ended. 的當地語系化字串。
        /// </summary>
        public static string BOP_Msg_Find_Finish {
            get {
                return ResourceManager.GetString("BOP_Msg_Find_Finish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Loss .ddf file. 的當地語系化字串。
        /// </summary>
        public static string BOP_MSG_LOSSDDF {
            get {
                return ResourceManager.GetString("BOP_MSG_LOSSDDF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 {0}/[{1}] module parameter and actual configuration setup conflicts detected, should synchronize {0}/[{1}] with program? 的當地語系化字串。
        /// </summary>
        public static string BOP_MSG_NOT_INSTALLED_MODULE_ADDDEVICE {
            get {
                return ResourceManager.GetString("BOP_MSG_NOT_INSTALLED_MODULE_ADDDEVICE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Not installed this module: 
        ///{0}

	///Close migrate project? 的當地語系化字串。
        /// </summary>
        public static string BOP_MSG_NOT_INSTALLED_MODULE_MIGRATEPROJECT {
            get {
                return ResourceManager.GetString("BOP_MSG_NOT_INSTALLED_MODULE_MIGRATEPROJECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Not installed this module: 
        ///{0}

	///Close open project? 的當地語系化字串。
        /// </summary>
        public static string BOP_MSG_NOT_INSTALLED_MODULE_OPENPROJECT {
            get {
                return ResourceManager.GetString("BOP_MSG_NOT_INSTALLED_MODULE_OPENPROJECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Projeect not found. 的當地語系化字串。
        /// </summary>
        public static string BOP_MSG_OPEN_PROJECT_NOT_FIND {
            get {
                return ResourceManager.GetString("BOP_MSG_OPEN_PROJECT_NOT_FIND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Project: {0} has created successfully. 的當地語系化字串。
        /// </summary>
        public static string BOP_MSG_PROJECT_CREATED {
            get {
                return ResourceManager.GetString("BOP_MSG_PROJECT_CREATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Project file format is wrong. 的當地語系化字串。
        /// </summary>
        public static string BOP_MSG_PROJECT_FILE_FORMAT_IS_WRONG {
            get {
                return ResourceManager.GetString("BOP_MSG_PROJECT_FILE_FORMAT_IS_WRONG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 SW version is older than the project file. 的當地語系化字串。
        /// </summary>
        public static string BOP_MSG_PROJECT_FILE_VERSION_TOO_NEW {
            get {
                return ResourceManager.GetString("BOP_MSG_PROJECT_FILE_VERSION_TOO_NEW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Project: {0} has opened successfully. 的當地語系化字串。
        /// </summary>
        public static string BOP_MSG_PROJECT_OPENED {
            get {
                return ResourceManager.GetString("BOP_MSG_PROJECT_OPENED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Not install PriteRix 6.00 or newer version! 的當地語系化字串。
        /// </summary>
        public static string BOP_MSG_PROJECTMIGRATE_PRITERIXVERSION {
            get {
                return ResourceManager.GetString("BOP_MSG_PROJECTMIGRATE_PRITERIXVERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Reference: {0} is not found in project Library Manager. 的當地語系化字串。
        /// </summary>
        public static string BOP_MSG_REFERENCE_LINK {
            get {
                return ResourceManager.GetString("BOP_MSG_REFERENCE_LINK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Input RegEx Argument is wrong. 的當地語系化字串。
        /// </summary>
        public static string BOP_Msg_RegexError {
            get {
                return ResourceManager.GetString("BOP_Msg_RegexError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 Project: {0} has removed from current solution. 的當地語系化字串。
        /// </summary>
        public static string BOP_MSG_REMOVE_PROJECT_NAME {
            get {
                return ResourceManager.GetString("BOP_MSG_REMOVE_PROJECT_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   尋找類似 replace {0} occurrence(s). 的當地語系化字串。
        /// </summary>
        public static string BOP_MSG_REPLACE {
            get {
                return ResourceManager.GetString("BOP_MSG_REPLACE", resourceCulture);
            }
        }
    }
}

namespace PelreLin.DranoVel.Localization.Resources {
    /// <summary>
    ///   一個強類型的資源類別，用以尋找當地語系化的字串等等。
    /// </summary>
    // 這個類別是自動產生的，方法是使用 StronglyTypedResourceBuilder
    // 類別透過類似 ResGen 或 Visual Studio 的工具。
    // 若要加入或移除成員，請編輯您的 .ResX 檔，然後重新執行 ResGen
    // 利用 /str 選項，或重建您的 VS 專案。
    public partial class Language {

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VAR_DELETE { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_DELETE", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VAR_DELETE_ROW { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_DELETE_ROW", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VAR_DOWN { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_DOWN", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VAR_INITIAL { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_INITIAL", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VAR_MOVE_DOWN { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_MOVE_DOWN", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VAR_NAME { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_NAME", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VAR_OBJECT { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_OBJECT", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VAR_PASTE { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_PASTE", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VAR_PASTE_ROW { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_PASTE_ROW", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VAR_SUBCMT { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_SUBCMT", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VAR_TYPE { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VAR_TYPE", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VARIABLE_ARRAY_TYPE { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VARIABLE_ARRAY_TYPE", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VARIABLE_BASE_TYPE { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VARIABLE_BASE_TYPE", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VARIABLE_BASETYPE { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VARIABLE_BASETYPE", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VARIABLE_CANCEL { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VARIABLE_CANCEL", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VARIABLE_DATA_TYPE { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VARIABLE_DATA_TYPE", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VARIABLE_DATA_UNIT_TYPE { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VARIABLE_DATA_UNIT_TYPE", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VARIABLE_DIMENSION_ONE { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VARIABLE_DIMENSION_ONE", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VARIABLE_DIMENSION_THREE { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VARIABLE_DIMENSION_THREE", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VARIABLE_DIMENSION_TWO { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VARIABLE_DIMENSION_TWO", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VARIABLE_FB_TYPE { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VARIABLE_FB_TYPE", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VARIABLE_FUNCTION_BLOCK { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VARIABLE_FUNCTION_BLOCK", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VARIABLE_LENGTH { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VARIABLE_LENGTH", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VARIABLE_OK { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VARIABLE_OK", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VARIABLE_RANKS_AND_BASE_TYPE_SPECIFICATION { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VARIABLE_RANKS_AND_BASE_TYPE_SPECIFICATION", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VARIABLE_RESULT { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VARIABLE_RESULT", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BASICDESIGNER_VARIABLE_STRING_TYPE { get {
            return ResourceManager.GetString("PRG_BASICDESIGNER_VARIABLE_STRING_TYPE", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Bitshift { get {
            return ResourceManager.GetString("PRG_Bitshift", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Bitstring { get {
            return ResourceManager.GetString("PRG_Bitstring", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Block { get {
            return ResourceManager.GetString("PRG_Block", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Block_En_Enabled { get {
            return ResourceManager.GetString("PRG_Block_En_Enabled", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Block_EnEno_Disabled { get {
            return ResourceManager.GetString("PRG_Block_EnEno_Disabled", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Block_EnEno_Enabled { get {
            return ResourceManager.GetString("PRG_Block_EnEno_Enabled", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BLOCK_NAME { get {
            return ResourceManager.GetString("PRG_BLOCK_NAME", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BlockComment { get {
            return ResourceManager.GetString("PRG_BlockComment", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Box { get {
            return ResourceManager.GetString("PRG_Box", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BP_SureClearAllBreakPoint { get {
            return ResourceManager.GetString("PRG_BP_SureClearAllBreakPoint", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BP_SureStopDebug { get {
            return ResourceManager.GetString("PRG_BP_SureStopDebug", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Branch { get {
            return ResourceManager.GetString("PRG_Branch", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BreakCondition { get {
            return ResourceManager.GetString("PRG_BreakCondition", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_BreakPoint { get {
            return ResourceManager.GetString("PRG_BreakPoint", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Buffer_Memory_Access { get {
            return ResourceManager.GetString("PRG_Buffer_Memory_Access", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_C { get {
            return ResourceManager.GetString("PRG_C", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_C_BIN_USAGE { get {
            return ResourceManager.GetString("PRG_C_BIN_USAGE", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_C_DATA_EXCHANGE_USAGE { get {
            return ResourceManager.GetString("PRG_C_DATA_EXCHANGE_USAGE", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_C_VARIABLE_USAGE { get {
            return ResourceManager.GetString("PRG_C_VARIABLE_USAGE", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CallStack { get {
            return ResourceManager.GetString("PRG_CallStack", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CallTree { get {
            return ResourceManager.GetString("PRG_CallTree", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CASE { get {
            return ResourceManager.GetString("PRG_CASE", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CDataExchange_DenyRange { get {
            return ResourceManager.GetString("PRG_CDataExchange_DenyRange", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CDataExchange_Hint { get {
            return ResourceManager.GetString("PRG_CDataExchange_Hint", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CDataExchange_InputRange { get {
            return ResourceManager.GetString("PRG_CDataExchange_InputRange", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CDataExchange_NewRange { get {
            return ResourceManager.GetString("PRG_CDataExchange_NewRange", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CDataExchange_ResetStartAddress { get {
            return ResourceManager.GetString("PRG_CDataExchange_ResetStartAddress", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CDataExchange_Title { get {
            return ResourceManager.GetString("PRG_CDataExchange_Title", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CDataExchange_TotalLength { get {
            return ResourceManager.GetString("PRG_CDataExchange_TotalLength", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CFC { get {
            return ResourceManager.GetString("PRG_CFC", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CFC_Block { get {
            return ResourceManager.GetString("PRG_CFC_Block", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CFC_COMMENT_FREE { get {
            return ResourceManager.GetString("PRG_CFC_COMMENT_FREE", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CFC_InVariable { get {
            return ResourceManager.GetString("PRG_CFC_InVariable", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CFC_OutVariable { get {
            return ResourceManager.GetString("PRG_CFC_OutVariable", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Character_String_Processing { get {
            return ResourceManager.GetString("PRG_Character_String_Processing", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CharAmountNoMatchItem { get {
            return ResourceManager.GetString("PRG_CharAmountNoMatchItem", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Check { get {
            return ResourceManager.GetString("PRG_Check", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_ClearAllBreakPoint { get {
            return ResourceManager.GetString("PRG_ClearAllBreakPoint", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Clock { get {
            return ResourceManager.GetString("PRG_Clock", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Area_Selection { get {
            return ResourceManager.GetString("PRG_CLR_LD_Area_Selection", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Editor_Address { get {
            return ResourceManager.GetString("PRG_CLR_LD_Editor_Address", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Editor_background { get {
            return ResourceManager.GetString("PRG_CLR_LD_Editor_background", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Editor_Comment { get {
            return ResourceManager.GetString("PRG_CLR_LD_Editor_Comment", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Editor_Comment_Background { get {
            return ResourceManager.GetString("PRG_CLR_LD_Editor_Comment_Background", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Editor_Hover_background { get {
            return ResourceManager.GetString("PRG_CLR_LD_Editor_Hover_background", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Editor_Operator { get {
            return ResourceManager.GetString("PRG_CLR_LD_Editor_Operator", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Editor_Symbol_Global { get {
            return ResourceManager.GetString("PRG_CLR_LD_Editor_Symbol_Global", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Editor_Symbol_Local { get {
            return ResourceManager.GetString("PRG_CLR_LD_Editor_Symbol_Local", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Instruction_Name { get {
            return ResourceManager.GetString("PRG_CLR_LD_Instruction_Name", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Instruction_Name_background { get {
            return ResourceManager.GetString("PRG_CLR_LD_Instruction_Name_background", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Network_Body_Active { get {
            return ResourceManager.GetString("PRG_CLR_LD_Network_Body_Active", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Network_Body_DisabledActive { get {
            return ResourceManager.GetString("PRG_CLR_LD_Network_Body_DisabledActive", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Network_Body_DisabledInactive { get {
            return ResourceManager.GetString("PRG_CLR_LD_Network_Body_DisabledInactive", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Network_Body_Inactive { get {
            return ResourceManager.GetString("PRG_CLR_LD_Network_Body_Inactive", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Network_Comment { get {
            return ResourceManager.GetString("PRG_CLR_LD_Network_Comment", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Network_Folding_Arrow { get {
            return ResourceManager.GetString("PRG_CLR_LD_Network_Folding_Arrow", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Network_Head_Active { get {
            return ResourceManager.GetString("PRG_CLR_LD_Network_Head_Active", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Network_Head_DisabledActive { get {
            return ResourceManager.GetString("PRG_CLR_LD_Network_Head_DisabledActive", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Network_Head_DisabledInactive { get {
            return ResourceManager.GetString("PRG_CLR_LD_Network_Head_DisabledInactive", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Network_Head_Inctive { get {
            return ResourceManager.GetString("PRG_CLR_LD_Network_Head_Inctive", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Network_ID { get {
            return ResourceManager.GetString("PRG_CLR_LD_Network_ID", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Network_Label { get {
            return ResourceManager.GetString("PRG_CLR_LD_Network_Label", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Network_Text_Disabled { get {
            return ResourceManager.GetString("PRG_CLR_LD_Network_Text_Disabled", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Network_Title { get {
            return ResourceManager.GetString("PRG_CLR_LD_Network_Title", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Object_Caret { get {
            return ResourceManager.GetString("PRG_CLR_LD_Object_Caret", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Object_Drop_Zone_Active { get {
            return ResourceManager.GetString("PRG_CLR_LD_Object_Drop_Zone_Active", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Object_Drop_Zone_Inactive { get {
            return ResourceManager.GetString("PRG_CLR_LD_Object_Drop_Zone_Inactive", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Online_Boolean_Off { get {
            return ResourceManager.GetString("PRG_CLR_LD_Online_Boolean_Off", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Online_Boolean_On { get {
            return ResourceManager.GetString("PRG_CLR_LD_Online_Boolean_On", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Online_Pin { get {
            return ResourceManager.GetString("PRG_CLR_LD_Online_Pin", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Online_Pin_Off { get {
            return ResourceManager.GetString("PRG_CLR_LD_Online_Pin_Off", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Online_Pin_On { get {
            return ResourceManager.GetString("PRG_CLR_LD_Online_Pin_On", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Online_Value { get {
            return ResourceManager.GetString("PRG_CLR_LD_Online_Value", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Online_Value_Background { get {
            return ResourceManager.GetString("PRG_CLR_LD_Online_Value_Background", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Vertical_Line_Active { get {
            return ResourceManager.GetString("PRG_CLR_LD_Vertical_Line_Active", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_LD_Vertical_Line_Inactive { get {
            return ResourceManager.GetString("PRG_CLR_LD_Vertical_Line_Inactive", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_TEXTEDITOR_Action_Line_Background { get {
            return ResourceManager.GetString("PRG_CLR_TEXTEDITOR_Action_Line_Background", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_TEXTEDITOR_API_Instruction { get {
            return ResourceManager.GetString("PRG_CLR_TEXTEDITOR_API_Instruction", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_TEXTEDITOR_Basic_Instruction { get {
            return ResourceManager.GetString("PRG_CLR_TEXTEDITOR_Basic_Instruction", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_TEXTEDITOR_Comment { get {
            return ResourceManager.GetString("PRG_CLR_TEXTEDITOR_Comment", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_TEXTEDITOR_Edit_Area_Background { get {
            return ResourceManager.GetString("PRG_CLR_TEXTEDITOR_Edit_Area_Background", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_TEXTEDITOR_General_Text { get {
            return ResourceManager.GetString("PRG_CLR_TEXTEDITOR_General_Text", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_TEXTEDITOR_Operator_Symbol { get {
            return ResourceManager.GetString("PRG_CLR_TEXTEDITOR_Operator_Symbol", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_TEXTEDITOR_Selected_Text_Background { get {
            return ResourceManager.GetString("PRG_CLR_TEXTEDITOR_Selected_Text_Background", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CLR_TEXTEDITOR_Smart_Reminder_Background { get {
            return ResourceManager.GetString("PRG_CLR_TEXTEDITOR_Smart_Reminder_Background", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Coil { get {
            return ResourceManager.GetString("PRG_Coil", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CoilNot { get {
            return ResourceManager.GetString("PRG_CoilNot", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CoilOutput { get {
            return ResourceManager.GetString("PRG_CoilOutput", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CoilReset { get {
            return ResourceManager.GetString("PRG_CoilReset", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CoilSet { get {
            return ResourceManager.GetString("PRG_CoilSet", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CollapseAction { get {
            return ResourceManager.GetString("PRG_CollapseAction", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CollapseAllCodeFoldings { get {
            return ResourceManager.GetString("PRG_CollapseAllCodeFoldings", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CollapseAllDisableNetworks { get {
            return ResourceManager.GetString("PRG_CollapseAllDisableNetworks", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CollapseAllNetworks { get {
            return ResourceManager.GetString("PRG_CollapseAllNetworks", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Column { get {
            return ResourceManager.GetString("PRG_Column", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_ColumnSortingOff { get {
            return ResourceManager.GetString("PRG_ColumnSortingOff", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Comment { get {
            return ResourceManager.GetString("PRG_Comment", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Common { get {
            return ResourceManager.GetString("PRG_Common", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Communication { get {
            return ResourceManager.GetString("PRG_Communication", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Communication_Instructions { get {
            return ResourceManager.GetString("PRG_Communication_Instructions", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CommunicationFail { get {
            return ResourceManager.GetString("PRG_CommunicationFail", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Comparison { get {
            return ResourceManager.GetString("PRG_Comparison", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile { get {
            return ResourceManager.GetString("PRG_Compile", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_AskStartCompile { get {
            return ResourceManager.GetString("PRG_Compile_AskStartCompile", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_At { get {
            return ResourceManager.GetString("PRG_Compile_At", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_CheckComplete { get {
            return ResourceManager.GetString("PRG_Compile_CheckComplete", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_CheckStart { get {
            return ResourceManager.GetString("PRG_Compile_CheckStart", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_CodeMemory { get {
            return ResourceManager.GetString("PRG_Compile_CodeMemory", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_CompileComplete { get {
            return ResourceManager.GetString("PRG_Compile_CompileComplete", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_CompileStart { get {
            return ResourceManager.GetString("PRG_Compile_CompileStart", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_Compiling { get {
            return ResourceManager.GetString("PRG_Compile_Compiling", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_COMPILE_DEVICE_BEFORE_OUTPUT_IL { get {
            return ResourceManager.GetString("PRG_COMPILE_DEVICE_BEFORE_OUTPUT_IL", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_Eof { get {
            return ResourceManager.GetString("PRG_Compile_Eof", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_Errors { get {
            return ResourceManager.GetString("PRG_Compile_Errors", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_ExceedCodeSize { get {
            return ResourceManager.GetString("PRG_Compile_ExceedCodeSize", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_Expecting { get {
            return ResourceManager.GetString("PRG_Compile_Expecting", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_FbSfcMemory { get {
            return ResourceManager.GetString("PRG_Compile_FbSfcMemory", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_FunctionBlockMemory { get {
            return ResourceManager.GetString("PRG_Compile_FunctionBlockMemory", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_MisMatchedInput { get {
            return ResourceManager.GetString("PRG_Compile_MisMatchedInput", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_Missing { get {
            return ResourceManager.GetString("PRG_Compile_Missing", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_NotCompiled { get {
            return ResourceManager.GetString("PRG_Compile_NotCompiled", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_NoViableAlternative { get {
            return ResourceManager.GetString("PRG_Compile_NoViableAlternative", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_ProgramMemory { get {
            return ResourceManager.GetString("PRG_Compile_ProgramMemory", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_ProgramRetentiveMemory { get {
            return ResourceManager.GetString("PRG_Compile_ProgramRetentiveMemory", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_SfcMemory { get {
            return ResourceManager.GetString("PRG_Compile_SfcMemory", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_SkipUnassignedPOU { get {
            return ResourceManager.GetString("PRG_Compile_SkipUnassignedPOU", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_SourceMemory { get {
            return ResourceManager.GetString("PRG_Compile_SourceMemory", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_UnknownInput { get {
            return ResourceManager.GetString("PRG_Compile_UnknownInput", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compile_Warnings { get {
            return ResourceManager.GetString("PRG_Compile_Warnings", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Compilelibrary { get {
            return ResourceManager.GetString("PRG_Compilelibrary", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_COMPILER_OPTIMIZATION_LEVEL_0 { get {
            return ResourceManager.GetString("PRG_COMPILER_OPTIMIZATION_LEVEL_0", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_COMPILER_OPTIMIZATION_LEVEL_1 { get {
            return ResourceManager.GetString("PRG_COMPILER_OPTIMIZATION_LEVEL_1", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_COMPILER_OPTIMIZATION_LEVEL_2 { get {
            return ResourceManager.GetString("PRG_COMPILER_OPTIMIZATION_LEVEL_2", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_COMPILER_OPTIMIZATION_LEVEL_3 { get {
            return ResourceManager.GetString("PRG_COMPILER_OPTIMIZATION_LEVEL_3", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_COMPILER_OPTIMIZATION_OPTIONS { get {
            return ResourceManager.GetString("PRG_COMPILER_OPTIMIZATION_OPTIONS", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_COMPILER_SETTINGS { get {
            return ResourceManager.GetString("PRG_COMPILER_SETTINGS", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Composer { get {
            return ResourceManager.GetString("PRG_Composer", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_ConnectionSink { get {
            return ResourceManager.GetString("PRG_ConnectionSink", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_ConnectionSource { get {
            return ResourceManager.GetString("PRG_ConnectionSource", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_ConnectPins { get {
            return ResourceManager.GetString("PRG_ConnectPins", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Contact { get {
            return ResourceManager.GetString("PRG_Contact", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Contact_Type_Logic_Operation { get {
            return ResourceManager.GetString("PRG_Contact_Type_Logic_Operation", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_ContactInverseNegativeTransition { get {
            return ResourceManager.GetString("PRG_ContactInverseNegativeTransition", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_ContactInversePositiveTransition { get {
            return ResourceManager.GetString("PRG_ContactInversePositiveTransition", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_ContactNC { get {
            return ResourceManager.GetString("PRG_ContactNC", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_ContactNegativeTransition { get {
            return ResourceManager.GetString("PRG_ContactNegativeTransition", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_ContactNO { get {
            return ResourceManager.GetString("PRG_ContactNO", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_ContactPositiveTransition { get {
            return ResourceManager.GetString("PRG_ContactPositiveTransition", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_ContinueRun { get {
            return ResourceManager.GetString("PRG_ContinueRun", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_ContinueRun_Stop { get {
            return ResourceManager.GetString("PRG_ContinueRun_Stop", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_Conversion { get {
            return ResourceManager.GetString("PRG_Conversion", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CResource { get {
            return ResourceManager.GetString("PRG_CResource", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CResource_ExportHasDuplicatedFiles { get {
            return ResourceManager.GetString("PRG_CResource_ExportHasDuplicatedFiles", resourceCulture);
        } }

        /// <summary>
        ///   簡易型別查閱資源。
        /// </summary>
        public static string PRG_CrossRef { get {
            return ResourceManager.GetString("PRG_CrossRef", resourceCulture);
        } }
    }
}

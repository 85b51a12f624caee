namespace PelreLin.DranoVel.Localization.Resources {
    using System;
    
    
    /// <summary>
    ///   用來查詢當地語系化的字串、Enum 等等的強Type資源類別。
    /// </summary>
    // 這個類別是自動利用 StronglyTypedResourceBuilder
    // 類別透過類似 ResGen 或 Visual Studio 的工具自動產生。
    // 若要加入或移除成員，請編輯您的 .ResX 檔，然後
    // 重新執行 ResGen (利用 /str 選項) 或重建 VS 專案。
    public partial class Language {
        
        /// <summary>
        ///   查詢類似 轉型失敗，您可以考慮使用新的資料類型 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_NOT_ABLE_TO_PASTE_DATA_TYPE {
            get {
                return ResourceManager.GetString("PRG_VAR_NOT_ABLE_TO_PASTE_DATA_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 開頭為數字，不符合標準命名 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_NUMERIC_AT_FIRST_CHARACTER_VIOLATION {
            get {
                return ResourceManager.GetString("PRG_VAR_NUMERIC_AT_FIRST_CHARACTER_VIOLATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 建議重新命名(至少兩個半形英文字母及數字) 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_REFACTORING_RENAME {
            get {
                return ResourceManager.GetString("PRG_VAR_REFACTORING_RENAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 為使變數緊密結合OPM，請使用大量重新命名 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_REFACTORING_RENAME_TITLE {
            get {
                return ResourceManager.GetString("PRG_VAR_REFACTORING_RENAME_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 設定註解 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_REFERENCE_COMMENT_SETTING {
            get {
                return ResourceManager.GetString("PRG_VAR_REFERENCE_COMMENT_SETTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 設備型號與參數 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_REFERENCE_DEVICE {
            get {
                return ResourceManager.GetString("PRG_VAR_REFERENCE_DEVICE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 設定初始值 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_REFERENCE_INITIAL_VALUE_SETTING {
            get {
                return ResourceManager.GetString("PRG_VAR_REFERENCE_INITIAL_VALUE_SETTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 移除位址 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_REMOVE_ADDRESS {
            get {
                return ResourceManager.GetString("PRG_VAR_REMOVE_ADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 移除所有位址 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_REMOVE_ALL_ADDRESS {
            get {
                return ResourceManager.GetString("PRG_VAR_REMOVE_ALL_ADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 移除選擇項位址 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_REMOVE_SELECTED_ADDRESS {
            get {
                return ResourceManager.GetString("PRG_VAR_REMOVE_SELECTED_ADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 移除選擇項初始值 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_REMOVE_SELECTED_INIT_VALUE {
            get {
                return ResourceManager.GetString("PRG_VAR_REMOVE_SELECTED_INIT_VALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 移除選擇項註解 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_REMOVE_SELECTED_SUBCMT {
            get {
                return ResourceManager.GetString("PRG_VAR_REMOVE_SELECTED_SUBCMT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 重新命名 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_RENAMING {
            get {
                return ResourceManager.GetString("PRG_VAR_RENAMING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 請重新命名(保留字) 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_RESERVED_NEED_RENAME {
            get {
                return ResourceManager.GetString("PRG_VAR_RESERVED_NEED_RENAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 還原預設值 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_RESET_DEFAULT_VALUE {
            get {
                return ResourceManager.GetString("PRG_VAR_RESET_DEFAULT_VALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 範圍 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_SCOPE {
            get {
                return ResourceManager.GetString("PRG_VAR_SCOPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 除了底線外帶入特殊字元，不符合標準命名 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_SPECIAL_CHARACTERS_VIOLATION {
            get {
                return ResourceManager.GetString("PRG_VAR_SPECIAL_CHARACTERS_VIOLATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 使用系統專用關鍵字，不符合標準命名 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_SYSTEM_RESERVED_WORD_VIOLATION {
            get {
                return ResourceManager.GetString("PRG_VAR_SYSTEM_RESERVED_WORD_VIOLATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 類型 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_TYPE {
            get {
                return ResourceManager.GetString("PRG_VAR_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 結尾帶有底線，不符合標準命名 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_UNDERLINE_AT_END_CHARACTER_VIOLATION {
            get {
                return ResourceManager.GetString("PRG_VAR_UNDERLINE_AT_END_CHARACTER_VIOLATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 上移 之當地語系化字串。
        /// </summary>
        public static string PRG_VAR_UP {
            get {
                return ResourceManager.GetString("PRG_VAR_UP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似變數 之當地語系化字串。
        /// </summary>
        public static string PRG_Variable {
            get {
                return ResourceManager.GetString("PRG_Variable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似卷繞周長 之當地語系化字串。
        /// </summary>
        public static string PRG_Variable_Tag_AutoConfiguration_Range {
            get {
                return ResourceManager.GetString("PRG_Variable_Tag_AutoConfiguration_Range", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似變數使用情況列表 之當地語系化字串。
        /// </summary>
        public static string PRG_VARIABLE_USAGE_TABLE {
            get {
                return ResourceManager.GetString("PRG_VARIABLE_USAGE_TABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似行號 之當地語系化字串。
        /// </summary>
        public static string PRG_VarLine {
            get {
                return ResourceManager.GetString("PRG_VarLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似VFD控制 之當地語系化字串。
        /// </summary>
        public static string PRG_VFD_Control {
            get {
                return ResourceManager.GetString("PRG_VFD_Control", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似以下ACT已經宣告，但並未使用
        ///
        ///ACT  : &#x9;{0} 之當地語系化字串。
        /// </summary>
        public static string PRG_W_ACT_DECLARE_NOT_USE {
            get {
                return ResourceManager.GetString("PRG_W_ACT_DECLARE_NOT_USE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似以下(Common Input / Output)輸入異動大小和輸出大小不一致，將會依<Input>大小輸出，
        ///
        ///POUName : &#x9;{0}
        ///輸入 : &#x9;{1}
        ///輸出 : &#x9;{2} 之當地語系化字串。
        /// </summary>
        public static string PRG_W_COMMON_INPUT_OUTPUT_LENGTH_INCONSISTENT {
            get {
                return ResourceManager.GetString("PRG_W_COMMON_INPUT_OUTPUT_LENGTH_INCONSISTENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似以下(Common Input / Output) 輸入和輸出的資料型態不一致，將會強制轉換，可能發生資料錯誤，
        ///
        ///POUName : &#x9;{0}
        ///輸入 : &#x9;{1}
        ///輸出 : &#x9;{2} 之當地語系化字串。
        /// </summary>
        public static string PRG_W_COMMON_INPUT_OUTPUT_TYPE_INCONSISTENT {
            get {
                return ResourceManager.GetString("PRG_W_COMMON_INPUT_OUTPUT_TYPE_INCONSISTENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似以下(Common Input / Output) 輸入大小比輸出大，將會依<Input2>大小輸出，
        ///
        ///POUName : &#x9;{0}
        ///Input1 :&#x9;{1}
        ///Input2 :&#x9;{2}
        ///Output :&#x9;{3} 之當地語系化字串。
        /// </summary>
        public static string PRG_W_COMMON_INPUT_SIZE_LARGER_THAN_OUTPUT_SIZE {
            get {
                return ResourceManager.GetString("PRG_W_COMMON_INPUT_SIZE_LARGER_THAN_OUTPUT_SIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似以下PIN 的String 大小有比輸入和輸出大，目前可能會有資料被去除的問題，
        ///
        ///POUName : &#x9;{0}
        ///輸入 : &#x9;{1}
        ///輸出 : &#x9;{2} 之當地語系化字串。
        /// </summary>
        public static string PRG_W_COMMON_STRING_SIZE_LARGER_THAN_PIN {
            get {
                return ResourceManager.GetString("PRG_W_COMMON_STRING_SIZE_LARGER_THAN_PIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似以下輸入和輸出的變數大小，有比 PIN 的定義大小小，目前可能會有 OVERFLOW 的問題，
        ///
        ///POUName : &#x9;{0}
        ///輸入 : &#x9;{1}
        ///輸出 : &#x9;{2} 之當地語系化字串。
        /// </summary>
        public static string PRG_W_COMMON_VAR_SIZE_SMALLER_THAN_PIN {
            get {
                return ResourceManager.GetString("PRG_W_COMMON_VAR_SIZE_SMALLER_THAN_PIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似以下DECLARED變數已經宣告，但並未使用
        ///
        ///Declared :&#x9;{0} 之當地語系化字串。
        /// </summary>
        public static string PRG_W_DECLARE_NOT_USE {
            get {
                return ResourceManager.GetString("PRG_W_DECLARE_NOT_USE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似以下FB已經宣告，但並未使用
        ///
        ///POUName :&#x9;{0} / FB : &#x9;{1} 之當地語系化字串。
        /// </summary>
        public static string PRG_W_FB_DECLARE_NOT_USE {
            get {
                return ResourceManager.GetString("PRG_W_FB_DECLARE_NOT_USE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似以下 FB 重複調用
        ///
        ///POU :&#x9;{0} / FB Call : {1} 之當地語系化字串。
        /// </summary>
        public static string PRG_W_FB_INSTANCE_REUSED {
            get {
                return ResourceManager.GetString("PRG_W_FB_INSTANCE_REUSED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似此功能需要韌體支援，請更新此機種原始控制器的韌體版本 之當地語系化字串。
        /// </summary>
        public static string PRG_W_FW_VERSION_ERROR {
            get {
                return ResourceManager.GetString("PRG_W_FW_VERSION_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似您是否確認讓系統自動處理在 {0} 中的衝突警告，
        ///系統會自動將衝突的 Pin 進行資料型態轉換的處理 之當地語系化字串。
        /// </summary>
        public static string PRG_W_IEC_API_PIN_CHK_DATA_LOSS_CONVERSION {
            get {
                return ResourceManager.GetString("PRG_W_IEC_API_PIN_CHK_DATA_LOSS_CONVERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似以下 PIN 輸入類型為浮點數，宣告大小不小於定義。
        ///
        ///POUName :&#x9;{0}
        ///宣告 :&#x9;{1}
        ///定義 :&#x9;{2} 之當地語系化字串。
        /// </summary>
        public static string PRG_W_INPUT_TYPE_IS_FLOAT_AND_SIZE_NOT_LESS_THAN_DEFINITION {
            get {
                return ResourceManager.GetString("PRG_W_INPUT_TYPE_IS_FLOAT_AND_SIZE_NOT_LESS_THAN_DEFINITION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似以下指令已過期，建議更換
        ///
        ///POUName : &#x9;{0}
        ///LD指令 : &#x9;BAND_B / BOR_B / BXOR_B
        ///新指令 : &#x9;AND_B / OR_B / XOR_B 之當地語系化字串。
        /// </summary>
        public static string PRG_W_LD_CONVERT_AUTOMATICALLY {
            get {
                return ResourceManager.GetString("PRG_W_LD_CONVERT_AUTOMATICALLY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似以下 Local 變數超過可用範圍 [0,65535]
        /// </summary>
        public static string PRG_W_LD_INV_LOCATION_ERROR {
            get {
                return ResourceManager.GetString("PRG_W_LD_INV_LOCATION_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似當至少一個 Byte 和點在相同主站的時候，您需要至少一個 Byte 在 POU 的開頭來校正記憶體中放置的序列 的當地語系化字串。
        /// </summary>
        public static string PRG_W_NEED_ONE_POU_TO_COMPILE {
            get {
                return ResourceManager.GetString("PRG_W_NEED_ONE_POU_TO_COMPILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似無法啟動指令精靈時，請先斷線再使用指令精靈 之當地語系化字串。
        /// </summary>
        public static string PRG_W_Online_Cannot_Invoke_InstructionWizard {
            get {
                return ResourceManager.GetString("PRG_W_Online_Cannot_Invoke_InstructionWizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Property 之當地語系化字串。
        /// </summary>
        public static string PRG_W_PROPERTY {
            get {
                return ResourceManager.GetString("PRG_W_PROPERTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似以下流程符號超過上限無法偏移值，
        ///
        ///POUName : &#x9;{0}
        ///Steps&#x9;  : &#x9;{1}
        ///Interva&#x9;: &#x9;{2}
        ///Transitions : &#x9;{3} 之當地語系化字串。
        /// </summary>
        public static string PRG_W_ST_SYMBOL_EXCEEDS_UPPER_LIMIT_CANNOT_BE_SHIFT {
            get {
                return ResourceManager.GetString("PRG_W_ST_SYMBOL_EXCEEDS_UPPER_LIMIT_CANNOT_BE_SHIFT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似定義狀態機變數應該 &quot;不&quot; 使用保留所以 之當地語系化字串。
        /// </summary>
        public static string PRG_W_STEP_VARIABLE_USE_RETAIN {
            get {
                return ResourceManager.GetString("PRG_W_STEP_VARIABLE_USE_RETAIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似以下transition已經宣告，但並未使用
        ///
        ///Transition : &#x9;{0} 之當地語系化字串。
        /// </summary>
        public static string PRG_W_TRAN_DECLARE_NOT_USE {
            get {
                return ResourceManager.GetString("PRG_W_TRAN_DECLARE_NOT_USE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似UNION 成員初始值重疊可能會導致錯誤 之當地語系化字串。
        /// </summary>
        public static string PRG_W_UNION_MEMBER_INIT_VALUE_OVERLAP {
            get {
                return ResourceManager.GetString("PRG_W_UNION_MEMBER_INIT_VALUE_OVERLAP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似以下VAR變數已經宣告，但並未使用
        ///
        ///Variable :&#x9;{0} 之當地語系化字串。
        /// </summary>
        public static string PRG_W_VAR_DECLARE_NOT_USE {
            get {
                return ResourceManager.GetString("PRG_W_VAR_DECLARE_NOT_USE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似資料類型不正確 之當地語系化字串。
        /// </summary>
        public static string PRG_WARNING_INVALID_DATA_TYPE {
            get {
                return ResourceManager.GetString("PRG_WARNING_INVALID_DATA_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似0 - 含有自訂變數名稱的程式無法使用此功能
        ///1 - 原始本機對話框已被關閉，無法再被選擇  之當地語系化字串。
        /// </summary>
        public static string PRG_WARNING_USE_KEYWORD {
            get {
                return ResourceManager.GetString("PRG_WARNING_USE_KEYWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似Do while迴圈 之當地語系化字串。
        /// </summary>
        public static string PRG_WHILE {
            get {
                return ResourceManager.GetString("PRG_WHILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似裝置未設定，使用預設 之當地語系化字串。
        /// </summary>
        public static string PRG_WithoutMonitorTable {
            get {
                return ResourceManager.GetString("PRG_WithoutMonitorTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似功能選單 之當地語系化字串。
        /// </summary>
        public static string PRG_Wizard {
            get {
                return ResourceManager.GetString("PRG_Wizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似位元Exclusive OR 之當地語系化字串。
        /// </summary>
        public static string PRG_XOR {
            get {
                return ResourceManager.GetString("PRG_XOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似等於變數 之當地語系化字串。
        /// </summary>
        public static string PRG_Z_EQUAL {
            get {
                return ResourceManager.GetString("PRG_Z_EQUAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似小於變數 之當地語系化字串。
        /// </summary>
        public static string PRG_Z_LESS_THAN {
            get {
                return ResourceManager.GetString("PRG_Z_LESS_THAN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似小於等於變數 之當地語系化字串。
        /// </summary>
        public static string PRG_Z_LESS_THAN_OR_EQUAL {
            get {
                return ResourceManager.GetString("PRG_Z_LESS_THAN_OR_EQUAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似大於變數 之當地語系化字串。
        /// </summary>
        public static string PRG_Z_MORE_THAN {
            get {
                return ResourceManager.GetString("PRG_Z_MORE_THAN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似大於等於變數 之當地語系化字串。
        /// </summary>
        public static string PRG_Z_MORE_THAN_OR_EQUAL {
            get {
                return ResourceManager.GetString("PRG_Z_MORE_THAN_OR_EQUAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似不等於變數 之當地語系化字串。
        /// </summary>
        public static string PRG_Z_NOT_EQUAL {
            get {
                return ResourceManager.GetString("PRG_Z_NOT_EQUAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似放大縮小 之當地語系化字串。
        /// </summary>
        public static string PRG_Zoom_InOut {
            get {
                return ResourceManager.GetString("PRG_Zoom_InOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似運動軸號碼不在可用範圍 之當地語系化字串。
        /// </summary>
        public static string PT_ERROR_AXIS_NUM_OUT_OF_RANGE {
            get {
                return ResourceManager.GetString("PT_ERROR_AXIS_NUM_OUT_OF_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似HMI基本設定 之當地語系化字串。
        /// </summary>
        public static string SCN_BASICDESIGNER_HMI_BASIC_SETTING {
            get {
                return ResourceManager.GetString("SCN_BASICDESIGNER_HMI_BASIC_SETTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似HMI預覽 之當地語系化字串。
        /// </summary>
        public static string SCN_BASICDESIGNER_HMI_PREVIEW {
            get {
                return ResourceManager.GetString("SCN_BASICDESIGNER_HMI_PREVIEW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似基本設定 之當地語系化字串。
        /// </summary>
        public static string SCN_BasicSetting {
            get {
                return ResourceManager.GetString("SCN_BasicSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似人機 之當地語系化字串。
        /// </summary>
        public static string SCN_HMI {
            get {
                return ResourceManager.GetString("SCN_HMI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似預覽 之當地語系化字串。
        /// </summary>
        public static string SCN_Preview {
            get {
                return ResourceManager.GetString("SCN_Preview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似程式區，在復原或重做模式下設定 之當地語系化字串。
        /// </summary>
        public static string SCN_SET_GENERAL_PROJECT_TREE_PREVIEW {
            get {
                return ResourceManager.GetString("SCN_SET_GENERAL_PROJECT_TREE_PREVIEW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似保護設定 之當地語系化字串。
        /// </summary>
        public static string SEC_Alarm {
            get {
                return ResourceManager.GetString("SEC_Alarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似內容及不可出現空格! 之當地語系化字串。
        /// </summary>
        public static string SEC_Asfftp01PwdDescription {
            get {
                return ResourceManager.GetString("SEC_Asfftp01PwdDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似保存透過 DIAStudio 進行存取的權限 之當地語系化字串。
        /// </summary>
        public static string SEC_BASICDESIGNER_FAV_PROJECT_PASSWORD {
            get {
                return ResourceManager.GetString("SEC_BASICDESIGNER_FAV_PROJECT_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似由於檔案本身無法被開啟，請以滑鼠右鍵 - [通訊激活] - [解開保護] 指令進行保護解編。成功解 之當地語系化字串。
        /// </summary>
        public static string SEC_CannotOpenPouWhenLocked {
            get {
                return ResourceManager.GetString("SEC_CannotOpenPouWhenLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似清除密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_CLEAR_PASSWORD {
            get {
                return ResourceManager.GetString("SEC_CLEAR_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似確認安全密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_ComfirmPassword {
            get {
                return ResourceManager.GetString("SEC_ComfirmPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似解密成功 之當地語系化字串。
        /// </summary>
        public static string SEC_COMM_Connect {
            get {
                return ResourceManager.GetString("SEC_COMM_Connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似解除密碼鎖定成功 之當地語系化字串。
        /// </summary>
        public static string SEC_COMM_Disconnect {
            get {
                return ResourceManager.GetString("SEC_COMM_Disconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似密碼錯誤，解密失敗 之當地語系化字串。
        /// </summary>
        public static string SEC_COMM_ErrorPwd {
            get {
                return ResourceManager.GetString("SEC_COMM_ErrorPwd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似解除成功 之當地語系化字串。
        /// </summary>
        public static string SEC_COMM_IsSet {
            get {
                return ResourceManager.GetString("SEC_COMM_IsSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似無密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_COMM_NotSet {
            get {
                return ResourceManager.GetString("SEC_COMM_NotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似輸入密碼格式錯誤，is 6-8 位半形數字或英文字母 之當地語系化字串。
        /// </summary>
        public static string SEC_COMM_WrongPwdFormat {
            get {
                return ResourceManager.GetString("SEC_COMM_WrongPwdFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似密碼不符合 之當地語系化字串。
        /// </summary>
        public static string SEC_ConfirmAgain {
            get {
                return ResourceManager.GetString("SEC_ConfirmAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似解密 之當地語系化字串。
        /// </summary>
        public static string SEC_Connect {
            get {
                return ResourceManager.GetString("SEC_Connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 本程式與參數已被保護，只能使用此介面進行操作! 之當地語系化字串。
        /// </summary>
        public static string SEC_DefaultDescription {
            get {
                return ResourceManager.GetString("SEC_DefaultDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似說明 之當地語系化字串。
        /// </summary>
        public static string SEC_Description {
            get {
                return ResourceManager.GetString("SEC_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似密碼鎖定 之當地語系化字串。
        /// </summary>
        public static string SEC_Disconnect {
            get {
                return ResourceManager.GetString("SEC_Disconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似下載控制器密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_DOWNLOAD_DEVICE_PASSWORD {
            get {
                return ResourceManager.GetString("SEC_DOWNLOAD_DEVICE_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似顯示密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_DOWNLOAD_DEVICE_SHOW_PASSWORD {
            get {
                return ResourceManager.GetString("SEC_DOWNLOAD_DEVICE_SHOW_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似輸入舊密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_EnterOldPassword {
            get {
                return ResourceManager.GetString("SEC_EnterOldPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似輸入安全密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_EnterPassword {
            get {
                return ResourceManager.GetString("SEC_EnterPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似輸入密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_EnterPwd {
            get {
                return ResourceManager.GetString("SEC_EnterPwd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似六位半形數字或英文字母 之當地語系化字串。
        /// </summary>
        public static string SEC_ErrPwd {
            get {
                return ResourceManager.GetString("SEC_ErrPwd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似永久有效 之當地語系化字串。
        /// </summary>
        public static string SEC_ExpiryDate {
            get {
                return ResourceManager.GetString("SEC_ExpiryDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似輸入錯誤，帳號為長度3～20的半形英數字(不含空白) 之當地語系化字串。
        /// </summary>
        public static string SEC_FFTP_ACCOUNT_INVALID {
            get {
                return ResourceManager.GetString("SEC_FFTP_ACCOUNT_INVALID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似輸入錯誤，密碼為6位數半形英數字(不含空白) 之當地語系化字串。
        /// </summary>
        public static string SEC_FFTP_PASSWORD_INVALID {
            get {
                return ResourceManager.GetString("SEC_FFTP_PASSWORD_INVALID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似必須完整設置帳號與密碼，否則無法完整啟用FTP安全機制 之當地語系化字串。
        /// </summary>
        public static string SEC_FFTP_SET_BOTH_ACCOUNT_PWD {
            get {
                return ResourceManager.GetString("SEC_FFTP_SET_BOTH_ACCOUNT_PWD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似永久鎖定 之當地語系化字串。
        /// </summary>
        public static string SEC_ForeverLock {
            get {
                return ResourceManager.GetString("SEC_ForeverLock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似輸入密碼錯誤次數超過限制次數 之當地語系化字串。
        /// </summary>
        public static string SEC_ForeverLockDescription {
            get {
                return ResourceManager.GetString("SEC_ForeverLockDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似隱藏密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_HIDE_PASSWORD {
            get {
                return ResourceManager.GetString("SEC_HIDE_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似密碼識別 之當地語系化字串。
        /// </summary>
        public static string SEC_Id {
            get {
                return ResourceManager.GetString("SEC_Id", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似輸入識別碼成功，進入識別碼密碼保護模式 之當地語系化字串。
        /// </summary>
        public static string SEC_ID_Connect {
            get {
                return ResourceManager.GetString("SEC_ID_Connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似取消識別碼成功，離開密碼保護模式 之當地語系化字串。
        /// </summary>
        public static string SEC_ID_Disconnect {
            get {
                return ResourceManager.GetString("SEC_ID_Disconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似密碼錯誤， 之當地語系化字串。
        /// </summary>
        public static string SEC_ID_ErrPwd {
            get {
                return ResourceManager.GetString("SEC_ID_ErrPwd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似密碼識別 之當地語系化字串。
        /// </summary>
        public static string SEC_ID_IsSet {
            get {
                return ResourceManager.GetString("SEC_ID_IsSet", resourceCulture);
            }
        }
        
        public static string SEC_ID_NotSet {
            get {
                return ResourceManager.GetString("SEC_ID_NotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似程式區屬性 之當地語系化字串。
        /// </summary>
        public static string SEC_IsSet {
            get {
                return ResourceManager.GetString("SEC_IsSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似更改安全設定 之當地語系化字串。
        /// </summary>
        public static string SEC_MENU_PROJECT_PROTECT {
            get {
                return ResourceManager.GetString("SEC_MENU_PROJECT_PROTECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似取消 之當地語系化字串。
        /// </summary>
        public static string SEC_NotSet {
            get {
                return ResourceManager.GetString("SEC_NotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似請轉換為DRV專案後完成設定後，再使用本功能 之當地語系化字串。
        /// </summary>
        public static string SEC_PLC_SOFTWARE_PASSWORD_SHOULDBESET {
            get {
                return ResourceManager.GetString("SEC_PLC_SOFTWARE_PASSWORD_SHOULDBESET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似控制器_密碼識別 之當地語系化字串。
        /// </summary>
        public static string SEC_PlcId {
            get {
                return ResourceManager.GetString("SEC_PlcId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似控制器密碼識別解鎖 之當地語系化字串。
        /// </summary>
        public static string SEC_PlcId_Status {
            get {
                return ResourceManager.GetString("SEC_PlcId_Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似專案中和控制器綁定的密碼，與控制機具備相同的保護功能，對於已經擁有安全密碼的控制器 之當地語系化字串。
        /// </summary>
        public static string SEC_PlcIdDescription {
            get {
                return ResourceManager.GetString("SEC_PlcIdDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似控制器_密碼保護 之當地語系化字串。
        /// </summary>
        public static string SEC_PlcPwd {
            get {
                return ResourceManager.GetString("SEC_PlcPwd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似控制器密碼保護解鎖 之當地語系化字串。
        /// </summary>
        public static string SEC_PlcPwd_Status {
            get {
                return ResourceManager.GetString("SEC_PlcPwd_Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似專案內容保護，透過設定專案獨有的保存密碼。從電腦儲存專案檔案時，並透過密碼設定才能儲 之當地語系化字串。
        /// </summary>
        public static string SEC_PlcPwdDescription {
            get {
                return ResourceManager.GetString("SEC_PlcPwdDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似控制器_安全密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_PlcSwPwd {
            get {
                return ResourceManager.GetString("SEC_PlcSwPwd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似控制器安全密碼解鎖 之當地語系化字串。
        /// </summary>
        public static string SEC_PlcSwPwd_Status {
            get {
                return ResourceManager.GetString("SEC_PlcSwPwd_Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似專案中和控制器綁定的密碼，與控制機具備相同的保護功能。對於已經擁有安全密碼的控制器， 之當地語系化字串。
        /// </summary>
        public static string SEC_PlcSwPwdDescription {
            get {
                return ResourceManager.GetString("SEC_PlcSwPwdDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似設定密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_PositionPlanTable_SetPassword {
            get {
                return ResourceManager.GetString("SEC_PositionPlanTable_SetPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似設定上傳密碼保護 之當地語系化字串。
        /// </summary>
        public static string SEC_PositionPlanTable_UploadPasswordProtection {
            get {
                return ResourceManager.GetString("SEC_PositionPlanTable_UploadPasswordProtection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似程式區屬性安全設定 之當地語系化字串。
        /// </summary>
        public static string SEC_POU_PROPERTY_PASSWORD {
            get {
                return ResourceManager.GetString("SEC_POU_PROPERTY_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似輸入密碼錯誤，請重新輸入 之當地語系化字串。
        /// </summary>
        public static string SEC_POU_PROPERTY_PASSWORD_COMFIRM {
            get {
                return ResourceManager.GetString("SEC_POU_PROPERTY_PASSWORD_COMFIRM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似請輸入密碼才能打開屬性 之當地語系化字串。
        /// </summary>
        public static string SEC_POU_PROPERTY_PASSWORD_ENTER {
            get {
                return ResourceManager.GetString("SEC_POU_PROPERTY_PASSWORD_ENTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似密碼錯誤 之當地語系化字串。
        /// </summary>
        public static string SEC_PouErrPwd {
            get {
                return ResourceManager.GetString("SEC_PouErrPwd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似ERR_POU_VERIFICATION_PASSWORD。 之當地語系化字串。
        /// </summary>
        public static string SEC_PouPwd {
            get {
                return ResourceManager.GetString("SEC_PouPwd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似本程式須先輸入驗證碼才能選取和開啟。為了安全性的理由，無法變更, 之當地語系化字串。
        /// </summary>
        public static string SEC_PouVerificationPwdErr {
            get {
                return ResourceManager.GetString("SEC_PouVerificationPwdErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似程式識別碼 之當地語系化字串。
        /// </summary>
        public static string SEC_ProgramId {
            get {
                return ResourceManager.GetString("SEC_ProgramId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似程式密碼識別解鎖 之當地語系化字串。
        /// </summary>
        public static string SEC_ProgramId_Status {
            get {
                return ResourceManager.GetString("SEC_ProgramId_Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似專案識別碼，保護同一家族控制器中的專案不會因為安全密碼差異，而造成無法取代問題。請參 之當地語系化字串。
        /// </summary>
        public static string SEC_ProgramIdDescription {
            get {
                return ResourceManager.GetString("SEC_ProgramIdDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似程式識別碼 之當地語系化字串。
        /// </summary>
        public static string SEC_ProgramIdentifier {
            get {
                return ResourceManager.GetString("SEC_ProgramIdentifier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似再次輸入密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_PROJECT_PASSWORD_COMFIRM {
            get {
                return ResourceManager.GetString("SEC_PROJECT_PASSWORD_COMFIRM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似輸入新密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_PROJECT_PASSWORD_ENTER {
            get {
                return ResourceManager.GetString("SEC_PROJECT_PASSWORD_ENTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似輸入專案密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_PROJECT_PASSWORD_ENTER_OLD {
            get {
                return ResourceManager.GetString("SEC_PROJECT_PASSWORD_ENTER_OLD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似密碼保護 之當地語系化字串。
        /// </summary>
        public static string SEC_Protection {
            get {
                return ResourceManager.GetString("SEC_Protection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似透過 DIAStudio (Ladder) 連接時需輸入的密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_Pwd {
            get {
                return ResourceManager.GetString("SEC_Pwd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似刷新 之當地語系化字串。
        /// </summary>
        public static string SEC_Refresh {
            get {
                return ResourceManager.GetString("SEC_Refresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似剩餘次數：{0} / {1} 次 之當地語系化字串。
        /// </summary>
        public static string SEC_RemainCount {
            get {
                return ResourceManager.GetString("SEC_RemainCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似安全 之當地語系化字串。
        /// </summary>
        public static string SEC_Security {
            get {
                return ResourceManager.GetString("SEC_Security", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似設定 之當地語系化字串。
        /// </summary>
        public static string SEC_Set {
            get {
                return ResourceManager.GetString("SEC_Set", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似顯示密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_SHOW_PASSWORD {
            get {
                return ResourceManager.GetString("SEC_SHOW_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似狀態 之當地語系化字串。
        /// </summary>
        public static string SEC_ShowStatus {
            get {
                return ResourceManager.GetString("SEC_ShowStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似控制器_密碼識別 之當地語系化字串。
        /// </summary>
        public static string SEC_SoftwareIDPwd_Connect {
            get {
                return ResourceManager.GetString("SEC_SoftwareIDPwd_Connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似控制器_密碼識別 之當地語系化字串。
        /// </summary>
        public static string SEC_SoftwareIDPwd_Disconnect {
            get {
                return ResourceManager.GetString("SEC_SoftwareIDPwd_Disconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似控制器_密碼識別 之當地語系化字串。
        /// </summary>
        public static string SEC_SoftwareIDPwd_EnterPwd {
            get {
                return ResourceManager.GetString("SEC_SoftwareIDPwd_EnterPwd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似控制器_密碼識別 之當地語系化字串。
        /// </summary>
        public static string SEC_SoftwareIDPwd_ErrPwd {
            get {
                return ResourceManager.GetString("SEC_SoftwareIDPwd_ErrPwd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似控制器_密碼識別 之當地語系化字串。
        /// </summary>
        public static string SEC_SoftwareIDPwd_IsSet {
            get {
                return ResourceManager.GetString("SEC_SoftwareIDPwd_IsSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似無密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_SoftwareIDPwd_NotSet {
            get {
                return ResourceManager.GetString("SEC_SoftwareIDPwd_NotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似解密成功 之當地語系化字串。
        /// </summary>
        public static string SEC_SoftwarePwd_Connect {
            get {
                return ResourceManager.GetString("SEC_SoftwarePwd_Connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似解除密碼鎖定成功 之當地語系化字串。
        /// </summary>
        public static string SEC_SoftwarePwd_Disconnect {
            get {
                return ResourceManager.GetString("SEC_SoftwarePwd_Disconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似控制器_安全密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_SoftwarePwd_EnterPwd {
            get {
                return ResourceManager.GetString("SEC_SoftwarePwd_EnterPwd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似密碼錯誤，解密失敗 之當地語系化字串。
        /// </summary>
        public static string SEC_SoftwarePwd_ErrPwd {
            get {
                return ResourceManager.GetString("SEC_SoftwarePwd_ErrPwd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似解除成功 之當地語系化字串。
        /// </summary>
        public static string SEC_SoftwarePwd_IsSet {
            get {
                return ResourceManager.GetString("SEC_SoftwarePwd_IsSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似無密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_SoftwarePwd_NotSet {
            get {
                return ResourceManager.GetString("SEC_SoftwarePwd_NotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似ERR_SUBROUTINE_VERIFICATION_PASSWORD。 之當地語系化字串。
        /// </summary>
        public static string SEC_SUBROUTINE_PASSWORD {
            get {
                return ResourceManager.GetString("SEC_SUBROUTINE_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似本子 POU 不允許用戶端進行直接開啟動作。與 Program POU 不同，Program POU 為了提供用 之當地語系化字串。
        /// </summary>
        public static string SEC_SUBROUTINE_PASSWORD_DESCRIPTION {
            get {
                return ResourceManager.GetString("SEC_SUBROUTINE_PASSWORD_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似密碼錯誤輸入次數上限 之當地語系化字串。
        /// </summary>
        public static string SEC_TurnOnLimitCount {
            get {
                return ResourceManager.GetString("SEC_TurnOnLimitCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似上傳控制器密碼 之當地語系化字串。
        /// </summary>
        public static string SEC_UPLOAD_DEVICE_PASSWORD {
            get {
                return ResourceManager.GetString("SEC_UPLOAD_DEVICE_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似輸入密碼錯誤，請重新輸入 之當地語系化字串。
        /// </summary>
        public static string SEC_Verification_Pwd_Err {
            get {
                return ResourceManager.GetString("SEC_Verification_Pwd_Err", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似輸入密碼錯誤，請重新輸入 之當地語系化字串。
        /// </summary>
        public static string SEC_Verification_SofrwareIDPwd_Err {
            get {
                return ResourceManager.GetString("SEC_Verification_SofrwareIDPwd_Err", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似輸入密碼錯誤，請重新輸入 之當地語系化字串。
        /// </summary>
        public static string SEC_Verification_SofrwarePwd_Err {
            get {
                return ResourceManager.GetString("SEC_Verification_SofrwarePwd_Err", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似輸入密碼錯誤，請重新輸入 之當地語系化字串。
        /// </summary>
        public static string SEC_VerificationIDPwdErr {
            get {
                return ResourceManager.GetString("SEC_VerificationIDPwdErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似輸入密碼錯誤，請重新輸入 之當地語系化字串。
        /// </summary>
        public static string SEC_VerificationPwdErr {
            get {
                return ResourceManager.GetString("SEC_VerificationPwdErr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似必須為6～8位長度的半形數字 之當地語系化字串。
        /// </summary>
        public static string SEC_WrongIDPwdFormat {
            get {
                return ResourceManager.GetString("SEC_WrongIDPwdFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似必須為6～8位長度的半形數字 之當地語系化字串。
        /// </summary>
        public static string SEC_WrongPwdFormat {
            get {
                return ResourceManager.GetString("SEC_WrongPwdFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似必須為6～8位長度的半形數字 之當地語系化字串。
        /// </summary>
        public static string SEC_WrongSoftwareIDPwdFormat {
            get {
                return ResourceManager.GetString("SEC_WrongSoftwareIDPwdFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似必須為6～8位長度的半形數字 之當地語系化字串。
        /// </summary>
        public static string SEC_WrongSoftwarePwdFormat {
            get {
                return ResourceManager.GetString("SEC_WrongSoftwarePwdFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似伺服控制軟體 之當地語系化字串。
        /// </summary>
        public static string TU_CONFIG {
            get {
                return ResourceManager.GetString("TU_CONFIG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似請在硬體設備頁面的「VFD 設定」右側清單中的通訊卡選項選擇您下載至通訊卡的程式名稱。 之當地語系化字串。
        /// </summary>
        public static string VFD_COMM_CARD_SET_GUIDE {
            get {
                return ResourceManager.GetString("VFD_COMM_CARD_SET_GUIDE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似先開啟檢視 之當地語系化字串。
        /// </summary>
        public static string VIEW_HAS_OPEN {
            get {
                return ResourceManager.GetString("VIEW_HAS_OPEN", resourceCulture);
            }
        }
    }
}

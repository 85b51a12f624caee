namespace PelreLin.DranoVel.Localization.Resources {
    public partial class Language {

        /// <summary>
        ///   查詢類似 於 Target 應用程式資料內找不到資料 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_NO_TARGET_APPLICATION_DATA_AVALIABLE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NO_TARGET_APPLICATION_DATA_AVALIABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 節點的位址自從以前配置網路時就改變了 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_NODE_ADDRESS_HAS_CHANGED_SINCE_THE_NETWORK_WAS_SCHEDULED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NODE_ADDRESS_HAS_CHANGED_SINCE_THE_NETWORK_WAS_SCHEDULED", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 連線模式後台未開啟 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_NON_LISTEN_ONLY_CONNECTION_NOT_OPENED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NON_LISTEN_ONLY_CONNECTION_NOT_OPENED", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 接收端不接受 Scheduled Priority 資料錯誤 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_NOT_CONFIGURED_TO_SEND_SCHEDULED_PRIORITY_DATA {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NOT_CONFIGURED_TO_SEND_SCHEDULED_PRIORITY_DATA", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 匯出者開啟連線不支援零功能 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_NULL_FORWARD_OPEN_FUNCTION_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NULL_FORWARD_OPEN_FUNCTION_NOT_SUPPORTED", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 匯出者的CIP連線配置中已無可用連線 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_ORIGINATOR_CIP_OUT_OF_OCNNECTIONS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_ORIGINATOR_CIP_OUT_OF_OCNNECTIONS", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 匯出者的TCP連線配置中已無可用連線 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_ORIGINATOR_TCP_OUT_OF_CONNECTIONS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_ORIGINATOR_TCP_OUT_OF_CONNECTIONS", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 其他連線錯誤 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_OTHER_EXCEPTION {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_OTHER_EXCEPTION", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 驗證程式中已無可用連線 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_OUT_OF_CONNECTIONS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_OUT_OF_CONNECTIONS", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 存取網路資料，因為多對1連線已存在但目標不接受更多連線資料 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_OWNERSHIP_CONFLICT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_OWNERSHIP_CONFLICT", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 非法實例/電路徑參數錯誤 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_PARAMETER_ERROR_IN_UNCONNECTED_REQUEST_SERVICE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_PARAMETER_ERROR_IN_UNCONNECTED_REQUEST_SERVICE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 目標連接埠沒有對應的應用程式物件或配置不完整。 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_PORT_NOT_AVAILABLE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_PORT_NOT_AVAILABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 對於連接匯出器訊息路徑號碼，連接匯出器數目並不存在 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_PRODUCING_SYMBOL_DOES_NOT_EXIST {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_PRODUCING_SYMBOL_DOES_NOT_EXIST", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 資料交換 : 連線已經建立 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_RACK_CONNECTION_ALREADY_ESTABLISHED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_RACK_CONNECTION_ALREADY_ESTABLISHED", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 匯出者請求的冗餘連線類型與目標中的連線類型不匹配 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_REDUNDANT_CONNECTION_MISMATCH {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_REDUNDANT_CONNECTION_MISMATCH", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 匯出者請求的修訂，與目標模組類別中登錄的目標應用程式物件實作的修訂之間不匹配 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_REVISION_MISMATCH {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_REVISION_MISMATCH", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 目標不支援請求的資料交換時間 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_RPI_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_RPI_NOT_SUPPORTED", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 RPI值不可接受：延遲值不屬於應用程式物件支持的值 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_RPI_VALUE_NOT_ACCEPTABLE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_RPI_VALUE_NOT_ACCEPTABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 匯出者在開啟要求訊息中指定了scheduled priority, 但目標沒有 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_SCHEDULE_NOT_SPECIFIED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_SCHEDULE_NOT_SPECIFIED", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 匯出者和目標之間的排程簽名不一致 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_SCHEDULE_SIGNATURE_MISMATCH {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_SCHEDULE_SIGNATURE_MISMATCH", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 無法驗證矩陣不匹配 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_SCHEDULE_SIGNATURE_VAILDATION_NOT_POSSIBLE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_SCHEDULE_SIGNATURE_VAILDATION_NOT_POSSIBLE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 用於設定匯出者與目標之間的排程的配置時間 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_SCM_MISMATCH {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_SCM_MISMATCH", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 目標沒有為請求分配足夠的輔助資源（定時器等） 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_SECONDARY_RESOURCES_UNAVAILABLE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_SECONDARY_RESOURCES_UNAVAILABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 目標到匯出者RPI的生產提示無支援 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_T_O_PRODUCTION_TRIGGER_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_T_O_PRODUCTION_TRIGGER_NOT_SUPPORTED", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 找不到目標連線 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_TARGET_CONNECTION_NOT_FOUND {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_TARGET_CONNECTION_NOT_FOUND", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 目標連線不能配置。匯出者應該嘗試使用Null開啟請求 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_TARGET_FOR_CONNECTION_NOT_CONFIGURED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_TARGET_FOR_CONNECTION_NOT_CONFIGURED", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Target應用程式物件的連線配置中已無可用連線 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_TARGET_OBJECCT_OUT_OF_CONNECTIONS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_TARGET_OBJECCT_OUT_OF_CONNECTIONS", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Target回應未知錯誤碼 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_TARGET_REPLY_UNKNOW_ERROR_CODE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_TARGET_REPLY_UNKNOW_ERROR_CODE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 配置中的連線超時 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_THE_CONNECTION_TIMEOUT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_THE_CONNECTION_TIMEOUT", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 生產禁止時間大於目標到匯出者的RPI 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_THE_PRODUCTION_INHIBIT_TIME_IS_GREATER_THAN_THE_TARGET_TO_ORIGINATOR_RPI {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_THE_PRODUCTION_INHIBIT_TIME_IS_GREATER_THAN_THE_TARGET_TO_ORIGINATOR_RPI", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 請求的傳輸類與物件不匹配 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_TRANSPORT_CLASS_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_TRANSPORT_CLASS_NOT_SUPPORTED", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 連線未回應(通用錯誤碼：0007) 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_UNCONNECTED_ACKNOWLEDGE_WITHOUT_REPLY {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_UNCONNECTED_ACKNOWLEDGE_WITHOUT_REPLY", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 未在發送和傳輸觸發計時器內連線(通用錯誤碼：0001) 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_UNCONNECTED_REQUEST_TIMED_OUT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_UNCONNECTED_REQUEST_TIMED_OUT", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 未連線發送服務在此平台繁忙(通用錯誤碼：0204) 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_UNCONNECTED_SEND_SERVICE_IS_BUSY {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_UNCONNECTED_SEND_SERVICE_IS_BUSY", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 供應商ID或產品代碼與EDS file不匹配 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_ONLINE_MSG_VENDOR_ID_OR_PRODUCT_CODE_MISMATCH {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_VENDOR_ID_OR_PRODUCT_CODE_MISMATCH", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 您目前網路通訊周期 {0}ms，注意其中影響，如有需要请調整單槽網路配置參數中的通訊周期值。 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_TCP_EXCEED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_TCP_EXCEED", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 位址/參數列表 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_ADDRESS_PARAMETER_LIST {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_ADDRESS_PARAMETER_LIST", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 訊息為4位元組內容為單一位元組，用來表示運轉(1)/閒置(0) 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_BIT_RUN_IDLE_HEADER {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_BIT_RUN_IDLE_HEADER", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 兼容的鍵控 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_COMPATIABLE_KEYING {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_COMPATIABLE_KEYING", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 建置的位元大小 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_CONFIG_SIZE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_CONFIG_SIZE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 建置 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_CONFIGURE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_CONFIGURE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 連線 - 建置基本組件 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_CONFIGURE_INSTANCE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_CONFIGURE_INSTANCE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 連線參數 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_CONNECTION {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_CONNECTION", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 連線路徑參數 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_CONNECTION_PATH_PARAMETER {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_CONNECTION_PATH_PARAMETER", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 禁用鍵控 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_DISABLE_KEYING {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_DISABLE_KEYING", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 電子鍵控 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_ELECTRONIC_KEYING {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_ELECTRONIC_KEYING", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 完全匹配 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_EXACT_MATCH {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_EXACT_MATCH", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 專屬擁有者 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_EXCLUSIVE_OWNER {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_EXCLUSIVE_OWNER", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 心跳 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_HEARTBEAT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_HEARTBEAT", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 輸入的值 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_INPUT_INSTANCE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_INPUT_INSTANCE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 輸入唯一 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_INPUT_ONLY {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_INPUT_ONLY", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 輸入/輸出參數設定 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_INPUT_OUTPUT_PARAMETER_SETTING {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_INPUT_OUTPUT_PARAMETER_SETTING", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 鏈結位址 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_LINK_ADDRESS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_LINK_ADDRESS", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 允許接收端 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_LISTEN_ONLY {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_LISTEN_ONLY", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 主端位址標籤 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_MASTER_ADDRESS_TAG {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_MASTER_ADDRESS_TAG", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 多址傳播 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_MULTICAST {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_MULTICAST", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 項目 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_NUM_OF_ITEMS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_NUM_OF_ITEMS", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 輸出的值 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_OUTPUT_INSTANCE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_OUTPUT_INSTANCE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 端對端 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_POINT_TO_POINT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_POINT_TO_POINT", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 連接埠號碼 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_PORT_NUMBER {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_PORT_NUMBER", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 連線與TCP/IP網路模組位址一起包含的連線路徑和連接埠號碼 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_PORT_SEGEMENT_ENABLE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_PORT_SEGEMENT_ENABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 純資料 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_PURE_DATA {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_PURE_DATA", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 遠端位址設定 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_REMOTE_SETTING {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_REMOTE_SETTING", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 RPI 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_RPI {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_RPI", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 從端位址標籤 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_SLAVE_ADDRESS_PARAMETER_TAG {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_SLAVE_ADDRESS_PARAMETER_TAG", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 標籤 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_TAG {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_TAG", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 逾時 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_TIMEOUT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_TIMEOUT", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 總字節數 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_TOTAL_BYTES {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_TOTAL_BYTES", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 資料格式 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_TRANSFER_FORMAT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_TRANSFER_FORMAT", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 傳輸型別 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_TRANSPORT_TYPE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_TRANSPORT_TYPE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 應用程式觸發 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_TRIGGER_APPLICATION {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_TRIGGER_APPLICATION", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 變更觸發 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_TRIGGER_CHANGE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_TRIGGER_CHANGE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 週期性觸發 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_TRIGGER_CYCLIC {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_TRIGGER_CYCLIC", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 觸發模式 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_TRIGGER_MODE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_TRIGGER_MODE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 啟用閒置模式下的資料長度為零 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_EIP_UI_ZERO_DATA_LENGTH_IN_IDLE_MODE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_UI_ZERO_DATA_LENGTH_IN_IDLE_MODE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 讀取數量超過支援範圍 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_MSG_READ_ADDRESS_RANGE_ERROR {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_MSG_READ_ADDRESS_RANGE_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 應用新字元的讀取和寫入必須是 WORD 資料型態 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_MSG_READ_AND_WRITE_MUST_BE_WORD_TYPE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_MSG_READ_AND_WRITE_MUST_BE_WORD_TYPE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 讀取數量必須是大於 0 的數字 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_MSG_READ_LENGTH_MUST_BE_BIGGER_THAN_0 {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_MSG_READ_LENGTH_MUST_BE_BIGGER_THAN_0", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 寫入數量超過支援範圍 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_MSG_WRITE_ADDRESS_RANGE_ERROR {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_MSG_WRITE_ADDRESS_RANGE_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 寫入數量必須是大於 0 的數字 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_MSG_WRITE_LENGTH_MUST_BE_BIGGER_THAN_0 {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_MSG_WRITE_LENGTH_MUST_BE_BIGGER_THAN_0", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 靶件已回應，但需要長時間等待確認請求被成功接受 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_ONLINE_MSG_ACKNOWLEDGE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_ACKNOWLEDGE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 校驗碼錯誤或資料格式不正確 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_ONLINE_MSG_CHECKSUM_ERROR_OR_DATA_FORMAT_ERROR {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_CHECKSUM_ERROR_OR_DATA_FORMAT_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 通訊逾時 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_ONLINE_MSG_COMMUNICATION_TIMEOUT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_COMMUNICATION_TIMEOUT", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 閘道器的路徑不可用 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_ONLINE_MSG_GATEWAY_PATH_UNAVAILABLE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_GATEWAY_PATH_UNAVAILABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 閘道器的靶件裝置無響應 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_ONLINE_MSG_GATEWAY_TARGET_DEVICE_FAILED_TO_RESPOND {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_GATEWAY_TARGET_DEVICE_FAILED_TO_RESPOND", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 資料位置不正確 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_ONLINE_MSG_ILLEGAL_DATA_ADDRESS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_ILLEGAL_DATA_ADDRESS", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 資料（數值）不正確 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_ONLINE_MSG_ILLEGAL_DATA_VALUE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_ILLEGAL_DATA_VALUE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 功能碼不正確 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_ONLINE_MSG_ILLEGAL_FUNCTION {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_ILLEGAL_FUNCTION", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 記憶體奇偶校驗錯誤 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_ONLINE_MSG_MEMORY_PARITY_ERROR {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_MEMORY_PARITY_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 目標設備正忙於處理命令 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_ONLINE_MSG_SLAVE_DEVICE_BUSY {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_SLAVE_DEVICE_BUSY", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 靶件設備故障 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_ONLINE_MSG_SLAVE_DEVICE_FAILURE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_SLAVE_DEVICE_FAILURE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 持續啟動 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_UI_ALWAYS_ENABLE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_UI_ALWAYS_ENABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 連接逾時 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_UI_CONNECTION_TIMEOUT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_UI_CONNECTION_TIMEOUT", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 機械手臂系列 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_UI_DELTA_ROBOT_SERIES_DEVICE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_UI_DELTA_ROBOT_SERIES_DEVICE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 DVP系列 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_UI_DVP_SERIES_DEVICE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_UI_DVP_SERIES_DEVICE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 主端暫存器 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_UI_MASTER_REGISTER {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_UI_MASTER_REGISTER", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 PLC 運轉 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_UI_PLC_RUN {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_UI_PLC_RUN", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 程式控制 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_UI_PROGRAM_CONTROL {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_UI_PROGRAM_CONTROL", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 設備系列 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_UI_SERIES_DEVICE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_UI_SERIES_DEVICE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 從端暫存器 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_UI_SLAVE_REGISTER {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_UI_SLAVE_REGISTER", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 標準MODBUS從站設備 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_UI_STANDARD_MODBUS_DEVICE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_UI_STANDARD_MODBUS_DEVICE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 啟動模式 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_UI_START_MODE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_UI_START_MODE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 支援讀寫同時 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_UI_SUPPORT_READ_WRITE_SYNCHRONIZATION {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_UI_SUPPORT_READ_WRITE_SYNCHRONIZATION", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 不啟動 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_UI_THE_SHORTEST_UPDATE_CYCLE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_UI_THE_SHORTEST_UPDATE_CYCLE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 未知設備 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUS_UI_UNKNOWN_DEVICE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUS_UI_UNKNOWN_DEVICE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 靶件設備響應命令異常 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUSTCP_ONLINE_MSG_DEVICE_RESPONDS_COMMAND_ERROR {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUSTCP_ONLINE_MSG_DEVICE_RESPONDS_COMMAND_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 乙太網路斷開 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUSTCP_ONLINE_MSG_ETHERNET_IS_NOT_CONNECTED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUSTCP_ONLINE_MSG_ETHERNET_IS_NOT_CONNECTED", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 TCP連線通訊逾時 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUSTCP_ONLINE_MSG_TCP_CONNECTION_IS_COMMUNICATION_TIMEOUT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUSTCP_ONLINE_MSG_TCP_CONNECTION_IS_COMMUNICATION_TIMEOUT", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 遠端設備斷開 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUSTCP_ONLINE_MSG_THE_REMOTE_DEVICE_DISCONNECTED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUSTCP_ONLINE_MSG_THE_REMOTE_DEVICE_DISCONNECTED", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 遠端設備無響應 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MODBUSTCP_ONLINE_MSG_THERE_IS_NO_RESPONSE_FROM_REMOTE_DEVICE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MODBUSTCP_ONLINE_MSG_THERE_IS_NO_RESPONSE_FROM_REMOTE_DEVICE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 連線不支援主端暫存器類型 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MSG_CONNECTION_NOT_SUPPORT_MASTER_REGISTER_TYPE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_CONNECTION_NOT_SUPPORT_MASTER_REGISTER_TYPE", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 資料交換表格資料轉寫格式錯誤 的當地語系化字串。
        /// </summary>
        public static string NWC_DATAEX_MSG_DATA_EXCHANGE_TABLE_DATA_TRANSFORM_FORMAT_ERROR {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_DATA_EXCHANGE_TABLE_DATA_TRANSFORM_FORMAT_ERROR", resourceCulture);
            }
        }
    }
}

namespace PelreLin.DranoVel.Localization.Resources
{

    public partial class Language
    {

        /// <summary>
        ///   Looks up a localized string similar to 物件無法被映射到 PDO 中間.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_OBJECT_CANNOT_BE_MAPPED_TO_PDO
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_OBJECT_CANNOT_BE_MAPPED_TO_PDO", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PDO 或 SDO 參數長度不匹配.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_PDO_OR_SDO_PARAMETER_LENGTH_DOES_NOT_MATCH
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_PDO_OR_SDO_PARAMETER_LENGTH_DOES_NOT_MATCH", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PDO 或 SDO 參數長度太長.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_PDO_OR_SDO_PARAMETER_LENGTH_IS_TOO_LONG
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_PDO_OR_SDO_PARAMETER_LENGTH_IS_TOO_LONG", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PDO 或 SDO 參數長度過短.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_PDO_OR_SDO_PARAMETER_LENGTH_IS_TOO_SHORT
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_PDO_OR_SDO_PARAMETER_LENGTH_IS_TOO_SHORT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EtherCAT 儲存體記憶體滿.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_REGISTER_MEMORY_OVERFLOW
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_REGISTER_MEMORY_OVERFLOW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EtherCAT SDO 傳送逾時.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_SDO_TRANSMISSION_TIMEOUT
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_SDO_TRANSMISSION_TIMEOUT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EtherCAT 分段傳輸協議中出現問題.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_SEGMENTED_TRANSMISSION_PROBLEM
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_SEGMENTED_TRANSMISSION_PROBLEM", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EtherCAT 對象子索引鍵不存在.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_SUBINDEX_KEY_DOES_NOT_EXIST
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_SUBINDEX_KEY_DOES_NOT_EXIST", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EtherCAT 資料因本端端子運作狀態無法傳送或保存至應用程式.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_THE_DATA_CANNOT_BE_TRANSFERRED_OR_SAVED_TO_THE_APPLICATION_DUE_TO_THE_OPERATION_OF_THE_LOCAL_TERMINAL
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_THE_DATA_CANNOT_BE_TRANSFERRED_OR_SAVED_TO_THE_APPLICATI" +
                        "ON_DUE_TO_THE_OPERATION_OF_THE_LOCAL_TERMINAL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EtherCAT 裝置內部一般數值不符合.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_THE_GENERAL_INTERNAL_VALUES_IN_THE_DEVICE_ARE_NOT_COMPATIBLE
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_THE_GENERAL_INTERNAL_VALUES_IN_THE_DEVICE_ARE_NOT_COMPA" +
                        "TIBLE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EtherCAT 最大值小於最小值.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_THE_MAXIMUM_VALUE_IS_LESS_THAN_THE_MINIMUM_VALUE
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_THE_MAXIMUM_VALUE_IS_LESS_THAN_THE_MINIMUM_VALUE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EtherCAT 對象數量和長度超過 PDO 資料長度的最大值.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_THE_NUMBER_AND_LENGTH_OF_OBJECTS_EXCEED_THE_MAXIMIZE_OF_PDO_DATA_LENGTH
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_THE_NUMBER_AND_LENGTH_OF_OBJECTS_EXCEED_THE_MAXIMIZE_OF" +
                        "_PDO_DATA_LENGTH", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EtherCAT 物件字典是動態生成錯誤.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_THE_OBJECT_DICTIONARY_IS_DYNAMICALLY_GENERATED_ERROR
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_THE_OBJECT_DICTIONARY_IS_DYNAMICALLY_GENERATED_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EtherCAT 物件字典中不存在的物件.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_THE_OBJECT_DOES_NOT_EXIST_IN_THE_OBJECT_DICTIONARY
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_THE_OBJECT_DOES_NOT_EXIST_IN_THE_OBJECT_DICTIONARY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EtherCAT 硬體故障導致操作失敗.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_THE_OPERATION_FAILED_DUE_TO_A_HARDWARE_ERROR
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_THE_OPERATION_FAILED_DUE_TO_A_HARDWARE_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EtherCAT 寫入資料的值過大.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_THE_VALUE_OF_THE_WRITTEN_DATA_IS_TOO_LARGE
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_THE_VALUE_OF_THE_WRITTEN_DATA_IS_TOO_LARGE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EtherCAT 寫入資料的值過小.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_THE_VALUE_OF_THE_WRITTEN_DATA_IS_TOO_SMALL
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_THE_VALUE_OF_THE_WRITTEN_DATA_IS_TOO_SMALL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EtherCAT 寫入資料的值超出範圍.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_THE_WRITTEN_DATA_VALUE_IS_OUT_OF_RANGE
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_THE_WRITTEN_DATA_VALUE_IS_OUT_OF_RANGE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EtherCAT 傳輸區塊大小錯誤.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_TRANSMISSION_BLOCK_SIZE_ERROR
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_TRANSMISSION_BLOCK_SIZE_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EtherCAT 傳輸流水號錯誤.
        /// </summary>
        public static string COM_I_COMMUNICATION_ETHERCAT_TRANSMISSION_SERIAL_NUMBER_ERROR
        {
            get
            {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_TRANSMISSION_SERIAL_NUMBER_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 找不到 Controller ID.
        /// </summary>
        public static string COM_I_CONTROLLER_NO_PLC_ID
        {
            get
            {
                return ResourceManager.GetString("COM_I_CONTROLLER_NO_PLC_ID", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 找不到 Program ID.
        /// </summary>
        public static string COM_I_CONTROLLER_NO_PROGRAM_ID
        {
            get
            {
                return ResourceManager.GetString("COM_I_CONTROLLER_NO_PROGRAM_ID", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PPT 下載失敗.
        /// </summary>
        public static string COM_I_DOWNLOAD_PPT_FAIL
        {
            get
            {
                return ResourceManager.GetString("COM_I_DOWNLOAD_PPT_FAIL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PPT 下載成功.
        /// </summary>
        public static string COM_I_DOWNLOAD_PPT_SUCCESS
        {
            get
            {
                return ResourceManager.GetString("COM_I_DOWNLOAD_PPT_SUCCESS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Program 下載失敗.
        /// </summary>
        public static string COM_I_DOWNLOAD_PRG_FAIL
        {
            get
            {
                return ResourceManager.GetString("COM_I_DOWNLOAD_PRG_FAIL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Program 下載成功.
        /// </summary>
        public static string COM_I_DOWNLOAD_PRG_SUCCESS
        {
            get
            {
                return ResourceManager.GetString("COM_I_DOWNLOAD_PRG_SUCCESS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PLC 下載成功, 請重新啟動 PLC 電源讓內部變數值生效.
        /// </summary>
        public static string COM_I_DOWNLOAD_SUCCESS
        {
            get
            {
                return ResourceManager.GetString("COM_I_DOWNLOAD_SUCCESS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PPT 上傳成功.
        /// </summary>
        public static string COM_I_UPLOAD_PPT_SUCCESS
        {
            get
            {
                return ResourceManager.GetString("COM_I_UPLOAD_PPT_SUCCESS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Controller 內無原始碼.
        /// </summary>
        public static string COM_I_UPLOAD_PRG_NO_SOURCE_CODE
        {
            get
            {
                return ResourceManager.GetString("COM_I_UPLOAD_PRG_NO_SOURCE_CODE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Program 上傳成功.
        /// </summary>
        public static string COM_I_UPLOAD_PRG_SUCCESS
        {
            get
            {
                return ResourceManager.GetString("COM_I_UPLOAD_PRG_SUCCESS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 錯誤碼 0x05：確認值，請求已被伺服器接收並正在處理中.
        /// </summary>
        public static string COM_TALMETOR_COMMUNICATION_EXCEPTION_ACKNOWLEDGE
        {
            get
            {
                return ResourceManager.GetString("COM_TALMETOR_COMMUNICATION_EXCEPTION_ACKNOWLEDGE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 錯誤碼 0x0A：通訊路徑不可用異常，用於指示閘道器故障.
        /// </summary>
        public static string COM_TALMETOR_COMMUNICATION_EXCEPTION_GATEWAY_PATH_UNAVAILABLE
        {
            get
            {
                return ResourceManager.GetString("COM_TALMETOR_COMMUNICATION_EXCEPTION_GATEWAY_PATH_UNAVAILABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 錯誤碼 0x0B：目標裝置無回應異常，用於指示閘道器故障.
        /// </summary>
        public static string COM_TALMETOR_COMMUNICATION_EXCEPTION_GATEWAY_TARGET_DEVICE_FAILED_TO_RESPOND
        {
            get
            {
                return ResourceManager.GetString("COM_TALMETOR_COMMUNICATION_EXCEPTION_GATEWAY_TARGET_DEVICE_FAILED_TO_RESPOND", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 錯誤碼 0x02：IO 位址錯誤.
        /// </summary>
        public static string COM_TALMETOR_COMMUNICATION_EXCEPTION_ILLEGAL_DATA_ADDRESS
        {
            get
            {
                return ResourceManager.GetString("COM_TALMETOR_COMMUNICATION_EXCEPTION_ILLEGAL_DATA_ADDRESS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 錯誤碼 0x03：IO 數值錯誤.
        /// </summary>
        public static string COM_TALMETOR_COMMUNICATION_EXCEPTION_ILLEGAL_DATA_VALUE
        {
            get
            {
                return ResourceManager.GetString("COM_TALMETOR_COMMUNICATION_EXCEPTION_ILLEGAL_DATA_VALUE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 錯誤碼 0x01：不支援的功能碼.
        /// </summary>
        public static string COM_TALMETOR_COMMUNICATION_EXCEPTION_ILLEGAL_FUNCTION
        {
            get
            {
                return ResourceManager.GetString("COM_TALMETOR_COMMUNICATION_EXCEPTION_ILLEGAL_FUNCTION", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 錯誤碼 0x08：記憶體奇偶校驗錯誤，用於指示擴展檔案處理異常.
        /// </summary>
        public static string COM_TALMETOR_COMMUNICATION_EXCEPTION_MEMORY_PARITY_ERROR
        {
            get
            {
                return ResourceManager.GetString("COM_TALMETOR_COMMUNICATION_EXCEPTION_MEMORY_PARITY_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 無錯誤碼.
        /// </summary>
        public static string COM_TALMETOR_COMMUNICATION_EXCEPTION_NONE
        {
            get
            {
                return ResourceManager.GetString("COM_TALMETOR_COMMUNICATION_EXCEPTION_NONE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 錯誤碼 0x06：從站裝置忙碌異常，用於指示伺服器(或從站)正在處理長時間命令，用戶端(或主站)應稍後發佈命令.
        /// </summary>
        public static string COM_TALMETOR_COMMUNICATION_EXCEPTION_SLAVE_DEVICE_BUSY
        {
            get
            {
                return ResourceManager.GetString("COM_TALMETOR_COMMUNICATION_EXCEPTION_SLAVE_DEVICE_BUSY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 錯誤碼 0x04：IO 操作失敗.
        /// </summary>
        public static string COM_TALMETOR_COMMUNICATION_EXCEPTION_SLAVE_DEVICE_FAILURE
        {
            get
            {
                return ResourceManager.GetString("COM_TALMETOR_COMMUNICATION_EXCEPTION_SLAVE_DEVICE_FAILURE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 編譯並下載 ?.
        /// </summary>
        public static string COM_INITAIL_VALUE_COMPILE_AND_DOWNLOAD
        {
            get
            {
                return ResourceManager.GetString("COM_INITAIL_VALUE_COMPILE_AND_DOWNLOAD", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 是否確定要繼續執行下一個任務？.
        /// </summary>
        public static string COM_INITIAL_VALUE_ASK_CONTINUE
        {
            get
            {
                return ResourceManager.GetString("COM_INITIAL_VALUE_ASK_CONTINUE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 取消編譯
        /// 是否僅執行停止 PLC?.
        /// </summary>
        public static string COM_INITIAL_VALUE_CANCEL_COMPILE
        {
            get
            {
                return ResourceManager.GetString("COM_INITIAL_VALUE_CANCEL_COMPILE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 是否確認初始化 ?.
        /// </summary>
        public static string COM_INITIAL_VALUE_COMFIRM_INITIALIZE_VALUE
        {
            get
            {
                return ResourceManager.GetString("COM_INITIAL_VALUE_COMFIRM_INITIALIZE_VALUE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 裝置韌體不支援此功能.
        /// </summary>
        public static string COM_INITIAL_VALUE_FIRMWARE_NOT_SUPPORT
        {
            get
            {
                return ResourceManager.GetString("COM_INITIAL_VALUE_FIRMWARE_NOT_SUPPORT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 程式內容已被修改 專案需重新編譯並下載程式後才能生效.
        /// </summary>
        public static string COM_INITIAL_VALUE_INCONSIST
        {
            get
            {
                return ResourceManager.GetString("COM_INITIAL_VALUE_INCONSIST", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 專案尚未編譯 請進行編譯.
        /// </summary>
        public static string COM_INITIAL_VALUE_NO_COMPILE
        {
            get
            {
                return ResourceManager.GetString("COM_INITIAL_VALUE_NO_COMPILE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 節點名稱.
        /// </summary>
        public static string COM_INITIAL_VALUE_NODE_NAME
        {
            get
            {
                return ResourceManager.GetString("COM_INITIAL_VALUE_NODE_NAME", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 程式內容已被修改, 請進行編譯與下載，是否要直接進行以下任務
        /// 
        /// ?.
        /// </summary>
        public static string COM_INITIAL_VALUE_NOT_COMPILE_ASK
        {
            get
            {
                return ResourceManager.GetString("COM_INITIAL_VALUE_NOT_COMPILE_ASK", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 是否僅執行停止 PLC?.
        /// </summary>
        public static string COM_INITIAL_VALUE_ONLY_STOP
        {
            get
            {
                return ResourceManager.GetString("COM_INITIAL_VALUE_ONLY_STOP", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 初始化變數失敗, 請重新啟動 PLC .
        /// </summary>
        public static string COM_INITIAL_VALUE_SET_FAIL
        {
            get
            {
                return ResourceManager.GetString("COM_INITIAL_VALUE_SET_FAIL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 初始化變數成功, 請重新啟動 PLC .
        /// </summary>
        public static string COM_INITIAL_VALUE_SET_SUCCESS
        {
            get
            {
                return ResourceManager.GetString("COM_INITIAL_VALUE_SET_SUCCESS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 專案尚未編譯, 請進行編譯, 是否要直接進行以下任務
        /// 
        /// ?.
        /// </summary>
        public static string COM_INITIAL_VALUE_WANT_TO_COMPILE
        {
            get
            {
                return ResourceManager.GetString("COM_INITIAL_VALUE_WANT_TO_COMPILE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 是.
        /// </summary>
        public static string COM_INITIAL_VALUE_YES_COMPILE
        {
            get
            {
                return ResourceManager.GetString("COM_INITIAL_VALUE_YES_COMPILE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 輸入/輸出 表.
        /// </summary>
        public static string COM_IO_TABLE
        {
            get
            {
                return ResourceManager.GetString("COM_IO_TABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to -- 未定義 --.
        /// </summary>
        public static string COM_LOG_NOT_DEFINE
        {
            get
            {
                return ResourceManager.GetString("COM_LOG_NOT_DEFINE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 略過工作站.
        /// </summary>
        public static string COM_MENU_BYPASS
        {
            get
            {
                return ResourceManager.GetString("COM_MENU_BYPASS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 進入點.
        /// </summary>
        public static string COM_MENU_ENTRY
        {
            get
            {
                return ResourceManager.GetString("COM_MENU_ENTRY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 本機端, 未連線.
        /// </summary>
        public static string COM_MENU_OFFLINE
        {
            get
            {
                return ResourceManager.GetString("COM_MENU_OFFLINE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 線上模式.
        /// </summary>
        public static string COM_MENU_ONLINE
        {
            get
            {
                return ResourceManager.GetString("COM_MENU_ONLINE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DRANOVEL 連線比對.
        /// </summary>
        public static string COM_MENU_ONLINE_COMPARISON
        {
            get
            {
                return ResourceManager.GetString("COM_MENU_ONLINE_COMPARISON", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 模擬器.
        /// </summary>
        public static string COM_MENU_SIMULATION
        {
            get
            {
                return ResourceManager.GetString("COM_MENU_SIMULATION", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 準備啟動 CommGR 程式.
        /// </summary>
        public static string COM_MSG_COMMGR_ADD_DRIVE
        {
            get
            {
                return ResourceManager.GetString("COM_MSG_COMMGR_ADD_DRIVE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 請先新增 Driver, Controller 尚未連線.
        /// </summary>
        public static string COM_MSG_COMMGR_NO_DRIVER
        {
            get
            {
                return ResourceManager.GetString("COM_MSG_COMMGR_NO_DRIVER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 請先啟動 DRANOVEL.exe.
        /// </summary>
        public static string COM_MSG_LAUNCH_COMMGR
        {
            get
            {
                return ResourceManager.GetString("COM_MSG_LAUNCH_COMMGR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 選擇 Driver, Controller 未連線.
        /// </summary>
        public static string COM_NETWORK_CONNECT
        {
            get
            {
                return ResourceManager.GetString("COM_NETWORK_CONNECT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 模擬器不支援此指令.
        /// </summary>
        public static string COM_Not_Supporterd_By_Simulator
        {
            get
            {
                return ResourceManager.GetString("COM_Not_Supporterd_By_Simulator", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 專案與 Controller 內程式不同步 專案需重新編譯並下載.
        /// </summary>
        public static string COM_Not_Synchornized
        {
            get
            {
                return ResourceManager.GetString("COM_Not_Synchornized", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 上線,.
        /// </summary>
        public static string COM_ONLINE
        {
            get
            {
                return ResourceManager.GetString("COM_ONLINE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CommunicationTest 無法於上線模式下使用.
        /// </summary>
        public static string COM_ONLINE_CANT_USE_COMMUNICATION_TEST_TOOL
        {
            get
            {
                return ResourceManager.GetString("COM_ONLINE_CANT_USE_COMMUNICATION_TEST_TOOL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ):Driver 開啟成功.
        /// </summary>
        public static string COM_OpenDriver
        {
            get
            {
                return ResourceManager.GetString("COM_OpenDriver", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 示波器 擷取中，無法使用CommunicationTest，請稍後再試.
        /// </summary>
        public static string COM_OSCILLOSCOPE_CAPTURING_CANT_USE_COMMUNICATION_TEST_TOOL
        {
            get
            {
                return ResourceManager.GetString("COM_OSCILLOSCOPE_CAPTURING_CANT_USE_COMMUNICATION_TEST_TOOL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 參數監控已逾時，已自動停止監控.
        /// </summary>
        public static string COM_PARAMETER_MONITOR_TIMEOUT_STOP_MESSAGE
        {
            get
            {
                return ResourceManager.GetString("COM_PARAMETER_MONITOR_TIMEOUT_STOP_MESSAGE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 裝置不支援此功能碼.
        /// </summary>
        public static string COM_PARAMETER_NOT_SUPPORTED
        {
            get
            {
                return ResourceManager.GetString("COM_PARAMETER_NOT_SUPPORTED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 清除.
        /// </summary>
        public static string COM_PLC_CLEAR
        {
            get
            {
                return ResourceManager.GetString("COM_PLC_CLEAR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 緊急停止.
        /// </summary>
        public static string COM_PLC_ESTOP
        {
            get
            {
                return ResourceManager.GetString("COM_PLC_ESTOP", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 初始狀態.
        /// </summary>
        public static string COM_PLC_INITIAL
        {
            get
            {
                return ResourceManager.GetString("COM_PLC_INITIAL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 關電.
        /// </summary>
        public static string COM_PLC_POWEROFF
        {
            get
            {
                return ResourceManager.GetString("COM_PLC_POWEROFF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 開電.
        /// </summary>
        public static string COM_PLC_POWERON
        {
            get
            {
                return ResourceManager.GetString("COM_PLC_POWERON", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 程式清除.
        /// </summary>
        public static string COM_PLC_PROGRAM_CLEAR
        {
            get
            {
                return ResourceManager.GetString("COM_PLC_PROGRAM_CLEAR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 重置.
        /// </summary>
        public static string COM_PLC_RESET
        {
            get
            {
                return ResourceManager.GetString("COM_PLC_RESET", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 運轉.
        /// </summary>
        public static string COM_PLC_RUN
        {
            get
            {
                return ResourceManager.GetString("COM_PLC_RUN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 設定.
        /// </summary>
        public static string COM_PLC_SETUP
        {
            get
            {
                return ResourceManager.GetString("COM_PLC_SETUP", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 站號.
        /// </summary>
        public static string COM_PLC_STATIONID
        {
            get
            {
                return ResourceManager.GetString("COM_PLC_STATIONID", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 停止.
        /// </summary>
        public static string COM_PLC_STOP
        {
            get
            {
                return ResourceManager.GetString("COM_PLC_STOP", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Controller 通訊.
        /// </summary>
        public static string COM_PlcCommunication
        {
            get
            {
                return ResourceManager.GetString("COM_PlcCommunication", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 確認.
        /// </summary>
        public static string COM_PROJECT_DOWLOAD_BYPASS_WARNING_MESSAGE
        {
            get
            {
                return ResourceManager.GetString("COM_PROJECT_DOWLOAD_BYPASS_WARNING_MESSAGE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 沒有可用的通訊介面,請檢查通訊介面設定
        ///是否要啟動 CommGR 檢查通訊介面.
        /// </summary>
        public static string COM_Q_COMMGR_NO_DRIVER_AND_OPEN_COMMGR
        {
            get
            {
                return ResourceManager.GetString("COM_Q_COMMGR_NO_DRIVER_AND_OPEN_COMMGR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 通訊路徑設定.
        /// </summary>
        public static string COM_ROUTINGSETTING
        {
            get
            {
                return ResourceManager.GetString("COM_ROUTINGSETTING", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DRANOVEL 設定通訊路徑，權限不符.
        /// </summary>
        public static string COM_ROUTINGSETTING_PERMISSION_MISMATCH
        {
            get
            {
                return ResourceManager.GetString("COM_ROUTINGSETTING_PERMISSION_MISMATCH", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 已同步 Controller 時間.
        /// </summary>
        public static string COM_RTC_SET_COMPLETE
        {
            get
            {
                return ResourceManager.GetString("COM_RTC_SET_COMPLETE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 掃描並上傳.
        /// </summary>
        public static string COM_SCAN_AND_UPLOAD
        {
            get
            {
                return ResourceManager.GetString("COM_SCAN_AND_UPLOAD", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 通訊埠.
        /// </summary>
        public static string COM_SERIAL_PORT
        {
            get
            {
                return ResourceManager.GetString("COM_SERIAL_PORT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 多人使用下 每個人可使用通訊端口為 {0}~{1}.
        /// </summary>
        public static string COM_SET_MULTIUSER_PORT
        {
            get
            {
                return ResourceManager.GetString("COM_SET_MULTIUSER_PORT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 設定Driver.
        /// </summary>
        public static string COM_SetDriver
        {
            get
            {
                return ResourceManager.GetString("COM_SetDriver", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 上/下載完成, 設定回傳狀態失敗.
        /// </summary>
        public static string COM_SETTING_FAILED_AFTER_DOWNLOAD
        {
            get
            {
                return ResourceManager.GetString("COM_SETTING_FAILED_AFTER_DOWNLOAD", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 組態設定 訊息通訊埠.
        /// </summary>
        public static string COM_SETUP_SOLRADEX_CONNECTOR
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_SOLRADEX_CONNECTOR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 序列通訊埠 RS232 與 DRANOVEL 通訊.
        /// </summary>
        public static string COM_SETUP_SOLRADEX_CONNECTOR_RS232_UPON_DRANOVEL
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_SOLRADEX_CONNECTOR_RS232_UPON_DRANOVEL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 序列通訊埠 RS232 以 Modbus 方式與 DRANOVEL 通訊.
        /// </summary>
        public static string COM_SETUP_SOLRADEX_CONNECTOR_RS232_VIA_MODBUS
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_SOLRADEX_CONNECTOR_RS232_VIA_MODBUS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ASDA-A 系列不支援使用 Modbus 通訊協議.
        /// </summary>
        public static string COM_SETUP_SOLRADEX_PROTCOL_MODBUS
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_SOLRADEX_PROTCOL_MODBUS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 伺服通訊協議.
        /// </summary>
        public static string COM_SETUP_SOLRADEX_PROTOCOL_PRIVATE
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_SOLRADEX_PROTOCOL_PRIVATE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 進階偵測範圍設定.
        /// </summary>
        public static string COM_SETUP_AUTO_DETECT_ADVANCE
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_AUTO_DETECT_ADVANCE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 自動搜尋可選用之 Driver.
        /// </summary>
        public static string COM_SETUP_AUTO_DETECT_AUTO
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_AUTO_DETECT_AUTO", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CommGR 通訊的ＩＰ 位址.
        /// </summary>
        public static string COM_SETUP_COMMGR_DRIVER_IP_ADDRESS
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_COMMGR_DRIVER_IP_ADDRESS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to CommGR 連線設定名稱.
        /// </summary>
        public static string COM_SETUP_COMMGR_DRIVER_NAME
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_COMMGR_DRIVER_NAME", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 連線狀態.
        /// </summary>
        public static string COM_SETUP_CONNECTION_STATUS
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_CONNECTION_STATUS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 目前為線上狀態 Controller 已正確連線.
        /// </summary>
        public static string COM_SETUP_CONNECTION_STATUS_DEVICE_MATCHED
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_MATCHED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 目前為線上狀態但無法連線儘管檢查通訊連線線材或參數是否正確.
        /// </summary>
        public static string COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 目前為線上狀態但是已跟本專案內設定 Controller 不同 確認所連線是正確的裝置請修改本專案.
        /// </summary>
        public static string COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_MATCHED
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_MATCHED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 偵測.
        /// </summary>
        public static string COM_SETUP_DETECTION
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_DETECTION", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 乙太網路 IP 位址.
        /// </summary>
        public static string COM_SETUP_ETHERNET_IP_ADDRESS
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_ETHERNET_IP_ADDRESS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 乙太網路端口號碼.
        /// </summary>
        public static string COM_SETUP_ETHERNET_PORT
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_ETHERNET_PORT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 介面設定.
        /// </summary>
        public static string COM_SETUP_INTERFACE
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_INTERFACE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 站號.
        /// </summary>
        public static string COM_SETUP_MODBUS_STATION_NUMBER
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_MODBUS_STATION_NUMBER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 注意事項.
        /// </summary>
        public static string COM_SETUP_NOTE
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_NOTE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 單一或多台 Controller 只需要一條連線線材即可上/下載.
        /// </summary>
        public static string COM_SETUP_ONLY_ONE_CABLE
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_ONLY_ONE_CABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 視窗開啟提示信息.
        /// </summary>
        public static string COM_SETUP_OPTION_OPEN_VIEW
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_OPTION_OPEN_VIEW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 可能您使用權限的使用者等級，無法變更通訊路徑，繼續嘗試 ?.
        /// </summary>
        public static string COM_SETUP_ROUTING_MSG_SET_PATH_CHECK_ENABLE
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_ROUTING_MSG_SET_PATH_CHECK_ENABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 設定通訊路徑 警告 上/下載裝置尚未設置通訊路徑 .
        /// </summary>
        public static string COM_SETUP_ROUTING_PATH_NOT_SELECTED_WARNING
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_ROUTING_PATH_NOT_SELECTED_WARNING", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 連線資料讀取錯誤.
        /// </summary>
        public static string COM_SETUP_ROUTING_TREE_INIT_FAILED
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_ROUTING_TREE_INIT_FAILED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 請先選定上/下載裝置.
        /// </summary>
        public static string COM_SETUP_ROUTNG_UPLOAD_DEVICE_NOT_SELECTED_WARNING
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_ROUTNG_UPLOAD_DEVICE_NOT_SELECTED_WARNING", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 上/下載装置 {0} 不支援功能板 更新韌體 .
        /// </summary>
        public static string COM_SETUP_ROUTNG_UPLOAD_DEVICE_NOT_SUPPORT_FUNCTIONCARD
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_ROUTNG_UPLOAD_DEVICE_NOT_SUPPORT_FUNCTIONCARD", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 上/下載装置 {0} 不支援拓展模組 更新韌體  .
        /// </summary>
        public static string COM_SETUP_ROUTNG_UPLOAD_DEVICE_NOT_SUPPORT_MODULE
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_ROUTNG_UPLOAD_DEVICE_NOT_SUPPORT_MODULE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 通訊埠.
        /// </summary>
        public static string COM_SETUP_SERIAL_PORT
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_SERIAL_PORT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 鮑率.
        /// </summary>
        public static string COM_SETUP_SERIAL_PORT_BAUD_RATE
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_SERIAL_PORT_BAUD_RATE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 位元長度.
        /// </summary>
        public static string COM_SETUP_SERIAL_PORT_DATA_LENGTH
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_SERIAL_PORT_DATA_LENGTH", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 檢查碼.
        /// </summary>
        public static string COM_SETUP_SERIAL_PORT_PARITY
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_SERIAL_PORT_PARITY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 端口名稱.
        /// </summary>
        public static string COM_SETUP_SERIAL_PORT_PORT_NAME
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_SERIAL_PORT_PORT_NAME", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 通訊協定.
        /// </summary>
        public static string COM_SETUP_SERIAL_PORT_PROTOCOL
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_SERIAL_PORT_PROTOCOL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ASCII.
        /// </summary>
        public static string COM_SETUP_SERIAL_PORT_PROTOCOL_ASCII
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_SERIAL_PORT_PROTOCOL_ASCII", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to RTU.
        /// </summary>
        public static string COM_SETUP_SERIAL_PORT_PROTOCOL_RTU
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_SERIAL_PORT_PROTOCOL_RTU", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 停止位.
        /// </summary>
        public static string COM_SETUP_SERIAL_PORT_STOP_BITS
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_SERIAL_PORT_STOP_BITS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 開始尋找.
        /// </summary>
        public static string COM_SETUP_START_DETECT
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_START_DETECT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Controller 通訊.
        /// </summary>
        public static string COM_SETUP_STATION_NUMBER
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_STATION_NUMBER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 停止尋找.
        /// </summary>
        public static string COM_SETUP_STOP_DETECT
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_STOP_DETECT", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DRIVER 是否支援？.
        /// </summary>
        public static string COM_SETUP_VERIFY
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_VERIFY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 驗證.
        /// </summary>
        public static string COM_SETUP_VERIFY_TEST
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_VERIFY_TEST", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Controller 於模擬器狀態 關閉模擬器並重啟DRANOVEL後再進行上下傳.
        /// </summary>
        public static string COM_SETUP_VFD_CONNECTED_PLC_SIMULATOR_WARNING_MESSAGE
        {
            get
            {
                return ResourceManager.GetString("COM_SETUP_VFD_CONNECTED_PLC_SIMULATOR_WARNING_MESSAGE", resourceCulture);
            }
        }
    }
}

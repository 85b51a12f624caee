using static PelreLin.DranoVel.Communication.Protocol.QipLib;

namespace PelreLin.DranoVel.Communication.CommProcessUtility.Structure
{
    /// <summary>
    /// 下載參數備份檔傳遞的要求
    /// </summary>
    public class DownloadParameterBackupFileRequest
    {
        /// <summary>
        /// 密碼資料，HEX
        /// </summary> 
        private string PasswordData;

        /// <summary>
        /// 取得/設定 設備名稱
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// 取得/設定 產品代號
        /// </summary>
        public string ProductCode { get; set; }


        /// <summary>
        /// 取得/設定 版本號
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 取得/設定 相容性檢查模式
        /// </summary>
        public CompatibilityCheckMode Compatibility { get; set; }

        /// <summary>
        /// 取得/設定 相容性檢查的規則
        /// </summary>
        public CompatibilityCheckRule CompatibilityRule { get; set; }

        /// <summary>
        /// 取得/設定 密碼資料
        /// </summary> 
        public string Password
        {
            get
            {
                return PasswordData;
            }
            set
            {
                // Null or empty is stored unchanged, so reading back gives null for null and empty
                // for empty.
                if (string.IsNullOrEmpty(value))
                {
                    PasswordData = value;
                    return;
                }

                int intPassword = 0;
                // Only a decimal integer is accepted; it is stored as uppercase hex without
                // padding, e.g. "255" becomes "FF" and "-1" becomes "FFFFFFFF".
                if (int.TryParse(value, out intPassword))
                {
                    PasswordData = string.Format("{0:X}", intPassword);
                }
                else
                {
                    // Text that does not parse, such as "12a" or a value beyond int range, becomes
                    // empty rather than keeping the earlier password.
                    PasswordData = string.Empty;
                }
            }
        }

        /// <summary>
        /// 取得/設定 參數檔的大小
        /// </summary>
        public int FileSize { get; set; }

        /// <summary>
        /// 取得/設定 參數檔內容
        /// </summary>
        public string AllParameters { get; set; }

        /// <summary>
        /// 取得/設定 是否要下載所有參數，或只下載直接參數
        /// </summary>
        public DownloadRulesSetting DownloadSetting { get; set; }

        /// <summary>
        /// 取得/設定 IP 位址，進行 TCP/IP 通訊時要使用
        /// </summary> 
        public string IP { get; set; }

        /// <summary>
        /// 取得/設定 站號
        /// </summary> 
        public int Station { get; set; }

        /// <summary>
        /// 取得/設定 參數備份的觸發設定
        /// </summary>
        public TriggerParameterBackup TriggerSetting { get; set; }

        /// <summary>
        /// 是否要一起下載這些裝置（若為 0 時則全下）
        /// </summary>
        public uint ExecutedDevice { get; set; }

        /// <summary>
        /// 建構式
        /// </summary>
        public DownloadParameterBackupFileRequest()
        {
            Init();
        }

        /// <summary>
        /// 建構方法。
        /// </summary>
        /// <param name="request">接收下載參數備份檔傳遞的要求。</param>
        public DownloadParameterBackupFileRequest(DownloadParameterBackupFileRequest request)
        {
            // The copy constructor does not run the default Init, so every field comes from the
            // source; a null request throws.
            Init(request);
        }

        /// <summary>
        /// 初始化數值。
        /// </summary>
        private void Init()
        {
            DeviceName = string.Empty;
            Version = string.Empty;
            Compatibility = CompatibilityCheckMode.PartiallyCompatible;
            CompatibilityRule = 0;
            // This goes through the setter, which keeps the empty string as it is.
            Password = string.Empty;
            FileSize = 0;
            AllParameters = string.Empty;
            // No download rule is set unless the caller asks for one.
            DownloadSetting = DownloadRulesSetting.DisableAll;
            IP = "192.168.1.5";
            Station = 1;
            TriggerSetting = TriggerParameterBackup.None;
            // Zero means every device is downloaded, not none.
            ExecutedDevice = 0;
        }

        /// <summary>
        /// 初始化數值。
        /// </summary>
        /// <param name="request">接收下載參數備份檔傳遞的要求。</param>
        private void Init(DownloadParameterBackupFileRequest request)
        {
            DeviceName = request.DeviceName;
            // ProductCode is copied here but left unset by the default Init, so a new request has
            // it null.
            ProductCode = request.ProductCode;
            Version = request.Version;
            Compatibility = request.Compatibility;
            CompatibilityRule = request.CompatibilityRule;
            // The stored hex is copied through the field, because passing it through the setter
            // would read it as decimal and convert it again.
            PasswordData = request.PasswordData;
            FileSize = request.FileSize;
            AllParameters = request.AllParameters;
            DownloadSetting = request.DownloadSetting;
            IP = request.IP;
            Station = request.Station;
            TriggerSetting = request.TriggerSetting;
            ExecutedDevice = request.ExecutedDevice;
        }
    }
}

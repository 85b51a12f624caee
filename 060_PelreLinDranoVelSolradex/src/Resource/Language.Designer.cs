namespace PelreLin.DranoVel.Solradex.Resource {
    /// <summary>
    ///   一個強類型的資源類別，用於查詢當地語系化字串等等。
    /// </summary>
    // 這個類別是透過 StronglyTypedResourceBuilder 這個類別
    // 硬是利用 ResGen 或 Visual Studio 這類工具從 .ResX 檔
    // 產生的。
    // 若要加入或移除成員，請編輯您的 .ResX 檔，然後
    // 重新執行 ResGen (利用 /str 選項)，或重建 VS 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Language {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Language() {
        }
        
        /// <summary>
        ///   傳回這個類別使用的快取的 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PelreLin.DranoVel.Solradex.Resource.Language", typeof(Language).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   使用此強類型資源類別，為所有資源查閱
        ///   覆寫目前執行緒的 CurrentUICulture 屬性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   查詢類似 指令輸入設定 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_ANALOG_COMMAND_INPUT {
            get {
                return ResourceManager.GetString("CONFIG_ANALOG_COMMAND_INPUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 類比 I/O 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_ANALOG_IO {
            get {
                return ResourceManager.GetString("CONFIG_ANALOG_IO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 類比監控輸出 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_ANALOG_MONITORING_OUTPUT {
            get {
                return ResourceManager.GetString("CONFIG_ANALOG_MONITORING_OUTPUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 指令濾波器 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_COMMAND_FILTER {
            get {
                return ResourceManager.GetString("CONFIG_COMMAND_FILTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 通訊 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_COMMUNICATION {
            get {
                return ResourceManager.GetString("CONFIG_COMMUNICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 編碼器濾波器 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_ENCODER_FILTER {
            get {
                return ResourceManager.GetString("CONFIG_ENCODER_FILTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Disable(停用) 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_FULL_CLOSED_MODE_DISABLE {
            get {
                return ResourceManager.GetString("CONFIG_FULL_CLOSED_MODE_DISABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Enable(啟動) 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_FULL_CLOSED_MODE_ENABLE {
            get {
                return ResourceManager.GetString("CONFIG_FULL_CLOSED_MODE_ENABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 Synchronous Mode(同步模式) 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_FULL_CLOSED_MODE_SYNCHRONOUS {
            get {
                return ResourceManager.GetString("CONFIG_FULL_CLOSED_MODE_SYNCHRONOUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 一般設定 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_GENERAL_SETUP {
            get {
                return ResourceManager.GetString("CONFIG_GENERAL_SETUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 限制設定 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_LIMIT {
            get {
                return ResourceManager.GetString("CONFIG_LIMIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 機構參數 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MECHANISM {
            get {
                return ResourceManager.GetString("CONFIG_MECHANISM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 位置 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MODE_00 {
            get {
                return ResourceManager.GetString("CONFIG_MODE_00", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 速度 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MODE_01 {
            get {
                return ResourceManager.GetString("CONFIG_MODE_01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 扭力 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MODE_02 {
            get {
                return ResourceManager.GetString("CONFIG_MODE_02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 速度命令 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MODE_03 {
            get {
                return ResourceManager.GetString("CONFIG_MODE_03", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 扭力命令 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MODE_04 {
            get {
                return ResourceManager.GetString("CONFIG_MODE_04", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 輪廓效正 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MODE_05 {
            get {
                return ResourceManager.GetString("CONFIG_MODE_05", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 功率 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MODE_06 {
            get {
                return ResourceManager.GetString("CONFIG_MODE_06", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 位置流量 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MODE_07 {
            get {
                return ResourceManager.GetString("CONFIG_MODE_07", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 速度增減 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MODE_08 {
            get {
                return ResourceManager.GetString("CONFIG_MODE_08", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 扭力增減 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MODE_09 {
            get {
                return ResourceManager.GetString("CONFIG_MODE_09", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 速度容錯 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MODE_0A {
            get {
                return ResourceManager.GetString("CONFIG_MODE_0A", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 回歸原點 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MODE_0B {
            get {
                return ResourceManager.GetString("CONFIG_MODE_0B", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 絕對座標模式 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MODE_0C {
            get {
                return ResourceManager.GetString("CONFIG_MODE_0C", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 視覺同步 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MODE_0D {
            get {
                return ResourceManager.GetString("CONFIG_MODE_0D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 集&gt;&gt;模式 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MODE_0E {
            get {
                return ResourceManager.GetString("CONFIG_MODE_0E", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 紋波扭力 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MODE_0F {
            get {
                return ResourceManager.GetString("CONFIG_MODE_0F", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 命令的頻率[fc] 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MON_ITEM_FREQUENCY {
            get {
                return ResourceManager.GetString("CONFIG_MON_ITEM_FREQUENCY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 馬達速度 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MON_ITEM_MOTORSPEED {
            get {
                return ResourceManager.GetString("CONFIG_MON_ITEM_MOTORSPEED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 伺服馬達扭力 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MON_ITEM_MOTORTORQUE {
            get {
                return ResourceManager.GetString("CONFIG_MON_ITEM_MOTORTORQUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 模組監控項目 - Fb 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MON_ITEM_REGP1101 {
            get {
                return ResourceManager.GetString("CONFIG_MON_ITEM_REGP1101", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 模組監控項目 - Fr 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MON_ITEM_REGP1102 {
            get {
                return ResourceManager.GetString("CONFIG_MON_ITEM_REGP1102", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 速度命令[m/s] 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MON_ITEM_SPEEDCOMMAND {
            get {
                return ResourceManager.GetString("CONFIG_MON_ITEM_SPEEDCOMMAND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 相電流有效值[A(rms)] 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MON_ITEM_TORQUECOMMAND {
            get {
                return ResourceManager.GetString("CONFIG_MON_ITEM_TORQUECOMMAND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 主電路直流電壓[Vdc] 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MON_ITEM_VBUSVOLTAGE {
            get {
                return ResourceManager.GetString("CONFIG_MON_ITEM_VBUSVOLTAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 馬達設定 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_MOTOR_SETUP {
            get {
                return ResourceManager.GetString("CONFIG_MOTOR_SETUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 陷波濾波器 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_NOTCH_FILTER {
            get {
                return ResourceManager.GetString("CONFIG_NOTCH_FILTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 位置命令 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_POSITION_COMMAND {
            get {
                return ResourceManager.GetString("CONFIG_POSITION_COMMAND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 位置控制迴路 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_POSITION_CONTROL_LOOP {
            get {
                return ResourceManager.GetString("CONFIG_POSITION_CONTROL_LOOP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 脈波輸出 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_PULSE_OUTPUT {
            get {
                return ResourceManager.GetString("CONFIG_PULSE_OUTPUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 共振抑制(Depth) 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_RESONANCE_DEPTH {
            get {
                return ResourceManager.GetString("CONFIG_RESONANCE_DEPTH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 共振抑制(Frequency) 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_RESONANCE_FREQUENCY {
            get {
                return ResourceManager.GetString("CONFIG_RESONANCE_FREQUENCY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 共振抑制(Width) 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_RESONANCE_WIDTH {
            get {
                return ResourceManager.GetString("CONFIG_RESONANCE_WIDTH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 速度限制 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_SPEED_LIMIT {
            get {
                return ResourceManager.GetString("CONFIG_SPEED_LIMIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 扭力命令 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_TORQUE_COMMAND {
            get {
                return ResourceManager.GetString("CONFIG_TORQUE_COMMAND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 扭力控制迴路 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_TORQUE_CONTROL_LOOP {
            get {
                return ResourceManager.GetString("CONFIG_TORQUE_CONTROL_LOOP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 扭力限制 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_TORQUE_LIMIT {
            get {
                return ResourceManager.GetString("CONFIG_TORQUE_LIMIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 速度命令 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_VELOCITY_COMMAND {
            get {
                return ResourceManager.GetString("CONFIG_VELOCITY_COMMAND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 速度控制迴路 的當地語系化字串。
        /// </summary>
        internal static string CONFIG_VELOCITY_CONTROL_LOOP {
            get {
                return ResourceManager.GetString("CONFIG_VELOCITY_CONTROL_LOOP", resourceCulture);
            }
        }
    }
}

namespace PelreLin.Plc.Corner.Motion.Axis.Model {
    /// <summary>
    ///   一個強類型的資源類別，用於查詢當地語系化字串等等。
    /// </summary>
    // 這個類別是自動產生的，是利用 StronglyTypedResourceBuilder
    // 類別透過像是 ResGen 或 Visual Studio 這類工具。
    // 若要加入或移除成員，請編輯 .ResX 檔，然後重新執行 ResGen
    // (利用 /str 選項)，或重建您的 VS 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ResourceAxisCorner {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceAxisCorner() {
        }
        
        /// <summary>
        ///   傳回這個類別使用的快取的 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PelreLin.Plc.Corner.Motion.Axis.Model.ResourceAxisCorner", typeof(ResourceAxisCorner).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   使用這個強類型資源類別，為所有資源查閱
        ///   覆寫目前執行緒的 CurrentUICulture 屬性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   查詢類似 程式中需要計算且結果為大於128的導程/長度計算值過大,請修改為相對單位 的當地語系化字串。
        /// </summary>
        public static string CircumferenceOrPitchNotComputed {
            get {
                return ResourceManager.GetString("CircumferenceOrPitchNotComputed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 元素 的當地語系化字串。
        /// </summary>
        public static string Element {
            get {
                return ResourceManager.GetString("Element", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 程式中需要計算Hcf2但尚未取得,故無法開始設定相關最大值最小值 的當地語系化字串。
        /// </summary>
        public static string Hcf2CannotBeComputed {
            get {
                return ResourceManager.GetString("Hcf2CannotBeComputed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 環型軸最大限制設定值要比最小限制設定值還大 的當地語系化字串。
        /// </summary>
        public static string ModuloMinLargerThenMaxError {
            get {
                return ResourceManager.GetString("ModuloMinLargerThenMaxError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 軸速度設定極限值啟用時，軸速度設定極限值超過最大速度設定，請修改此值其大小於／等於最大速度設定。 的當地語系化字串。
        /// </summary>
        public static string OutOfStrokeDefineMaxVelocityRange {
            get {
                return ResourceManager.GetString("OutOfStrokeDefineMaxVelocityRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 設定上限值或下限值不得超出定義行程範圍 的當地語系化字串。
        /// </summary>
        public static string OutOfStrokeDefinitionRange {
            get {
                return ResourceManager.GetString("OutOfStrokeDefinitionRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 程式中需要計算A（馬達迴轉量）但尚未取得,故無法開始設定相關最大值最小值 的當地語系化字串。
        /// </summary>
        public static string ParamARevolutionsofMotorCannotBeComputed {
            get {
                return ResourceManager.GetString("ParamARevolutionsofMotorCannotBeComputed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 程式中需要計算B（機台行進量）但尚未取得,故無法開始設定相關最大值最小值 的當地語系化字串。
        /// </summary>
        public static string ParamBPulseCountsofTravelCannotBeComputed {
            get {
                return ResourceManager.GetString("ParamBPulseCountsofTravelCannotBeComputed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 PU 的當地語系化字串。
        /// </summary>
        public static string PerUnit {
            get {
                return ResourceManager.GetString("PerUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 工程單位分母 的當地語系化字串。
        /// </summary>
        public static string ServoSetting_UnitDenominator {
            get {
                return ResourceManager.GetString("ServoSetting_UnitDenominator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 工程單位分子 的當地語系化字串。
        /// </summary>
        public static string ServoSetting_UnitNumerator {
            get {
                return ResourceManager.GetString("ServoSetting_UnitNumerator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 軟體正負限位設定最小值比最大值大，請修改該值使最小設定值小於／等於最大設定值。 的當地語系化字串。
        /// </summary>
        public static string SoftwareLimitMinLargerThenMaxError {
            get {
                return ResourceManager.GetString("SoftwareLimitMinLargerThenMaxError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 脈衝當量計算結果為0。請修改對應參數 的當地語系化字串。
        /// </summary>
        public static string StrokeDoesNotComputed {
            get {
                return ResourceManager.GetString("StrokeDoesNotComputed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 編碼器解析度設定需要在 1,000(PPR) 至 100,000,000(PPR) 的範圍內。 的當地語系化字串。
        /// </summary>
        public static string TheMotorResolutionCheckError_Num2 {
            get {
                return ResourceManager.GetString("TheMotorResolutionCheckError_Num2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 1 - 100（馬達轉動量）設定值範圍是  1（馬達迴轉量）至 100 (馬達迴轉量)，請修改設定值以符合該範圍。 的當地語系化字串。
        /// </summary>
        public static string TheServoGearRatioCheckError_Num1 {
            get {
                return ResourceManager.GetString("TheServoGearRatioCheckError_Num1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 1 - 100（機台移動量）設定值範圍是 1（機台移動量） 至 100 (機台移動量)，請修改設定值以符合該範圍。 的當地語系化字串。
        /// </summary>
        public static string TheServoGearRatioCheckError_Num2 {
            get {
                return ResourceManager.GetString("TheServoGearRatioCheckError_Num2", resourceCulture);
            }
        }
    }
}

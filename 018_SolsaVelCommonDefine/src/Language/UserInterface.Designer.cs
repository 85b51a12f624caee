namespace SolsaVel.Define.Language {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class UserInterface {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal UserInterface() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SolsaVel.Define.Language.UserInterface", typeof(UserInterface).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AIO {
            get {
                return ResourceManager.GetString("AIO", resourceCulture);
            }
        }
        
        public static string AlwaysPromptConfirmation {
            get {
                return ResourceManager.GetString("AlwaysPromptConfirmation", resourceCulture);
            }
        }
        
        public static string COMM_CARD {
            get {
                return ResourceManager.GetString("COMM_CARD", resourceCulture);
            }
        }
        
        public static string CPU {
            get {
                return ResourceManager.GetString("CPU", resourceCulture);
            }
        }
        
        public static string ChineseSimplified {
            get {
                return ResourceManager.GetString("ChineseSimplified", resourceCulture);
            }
        }
        
        public static string ChineseTraditional {
            get {
                return ResourceManager.GetString("ChineseTraditional", resourceCulture);
            }
        }
        
        public static string DIO {
            get {
                return ResourceManager.GetString("DIO", resourceCulture);
            }
        }
        
        public static string DigitalInput {
            get {
                return ResourceManager.GetString("DigitalInput", resourceCulture);
            }
        }
        
        public static string DigitalOutput {
            get {
                return ResourceManager.GetString("DigitalOutput", resourceCulture);
            }
        }
        
        public static string EBD {
            get {
                return ResourceManager.GetString("EBD", resourceCulture);
            }
        }
        
        public static string English {
            get {
                return ResourceManager.GetString("English", resourceCulture);
            }
        }
        
        public static string FixMode {
            get {
                return ResourceManager.GetString("FixMode", resourceCulture);
            }
        }
        
        public static string FixedValue {
            get {
                return ResourceManager.GetString("FixedValue", resourceCulture);
            }
        }
        
        public static string FreeRun {
            get {
                return ResourceManager.GetString("FreeRun", resourceCulture);
            }
        }
        
        public static string Inactive {
            get {
                return ResourceManager.GetString("Inactive", resourceCulture);
            }
        }
        
        public static string MBD {
            get {
                return ResourceManager.GetString("MBD", resourceCulture);
            }
        }
        
        public static string MIO {
            get {
                return ResourceManager.GetString("MIO", resourceCulture);
            }
        }
        
        public static string MessageSynchronization {
            get {
                return ResourceManager.GetString("MessageSynchronization", resourceCulture);
            }
        }
        
        public static string ModuleState_DifferentConfiguration {
            get {
                return ResourceManager.GetString("ModuleState_DifferentConfiguration", resourceCulture);
            }
        }
        
        public static string ModuleState_Error {
            get {
                return ResourceManager.GetString("ModuleState_Error", resourceCulture);
            }
        }
        
        public static string ModuleState_NoConfiguration {
            get {
                return ResourceManager.GetString("ModuleState_NoConfiguration", resourceCulture);
            }
        }
        
        public static string ModuleState_Normal {
            get {
                return ResourceManager.GetString("ModuleState_Normal", resourceCulture);
            }
        }
        
        public static string ModuleState_Waring {
            get {
                return ResourceManager.GetString("ModuleState_Waring", resourceCulture);
            }
        }
        
        public static string NIO {
            get {
                return ResourceManager.GetString("NIO", resourceCulture);
            }
        }
        
        public static string NoCheck {
            get {
                return ResourceManager.GetString("NoCheck", resourceCulture);
            }
        }
        
        public static string PIO {
            get {
                return ResourceManager.GetString("PIO", resourceCulture);
            }
        }
        
        public static string PWR {
            get {
                return ResourceManager.GetString("PWR", resourceCulture);
            }
        }
        
        public static string SeclectVersion {
            get {
                return ResourceManager.GetString("SeclectVersion", resourceCulture);
            }
        }
        
        public static string TIO {
            get {
                return ResourceManager.GetString("TIO", resourceCulture);
            }
        }
        
        public static string ThemeStyle {
            get {
                return ResourceManager.GetString("ThemeStyle", resourceCulture);
            }
        }
        
        public static string ThemeStyleDark {
            get {
                return ResourceManager.GetString("ThemeStyleDark", resourceCulture);
            }
        }
        
        public static string ThemeStyleLight {
            get {
                return ResourceManager.GetString("ThemeStyleLight", resourceCulture);
            }
        }
        
        public static string TypeCompatible {
            get {
                return ResourceManager.GetString("TypeCompatible", resourceCulture);
            }
        }
        
        public static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        public static string UsingLastFormPosition {
            get {
                return ResourceManager.GetString("UsingLastFormPosition", resourceCulture);
            }
        }
    }
}

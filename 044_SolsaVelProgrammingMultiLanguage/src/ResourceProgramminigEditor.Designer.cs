namespace SolsaVel.Programming.MultiLanguage {
    /// <summary>
    ///   Mot lop ket chuoi dinh kieu, dung de tra cuu van ban cho nguon luc, v.v.
    /// </summary>
    // Lop nay duoc Trinh tao ket chuoi dinh kieu thong qua cong cu nhu la ResGen
    // hay Visual Studio.
    // De bien doi hoac dong lop nay, hay bien doi tep ResGen .Resx roi chay lai ResGen
    // voi tuy chon /str hay xay dung lai du an VS cua ban.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class ResourceProgramminigEditor {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceProgramminigEditor() {
        }
        
        /// <summary>
        ///   Tra ve instance ResourceManager duoc luu vao bo nho dem cua lop nay.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SolsaVel.Programming.MultiLanguage.ResourceProgramminigEditor", typeof(ResourceProgramminigEditor).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Ghi de thuoc tinh CurrentUICulture cua luong hien tai voi
        ///   tat ca cac lan tra cuu nguon luc bang cach su dung lop dinh kieu nay.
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
        
        public static string Abort {
            get {
                return ResourceManager.GetString("Abort", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        public static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        
        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        public static string Cut {
            get {
                return ResourceManager.GetString("Cut", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string Ignore {
            get {
                return ResourceManager.GetString("Ignore", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        public static string OptionInformation_NotReturnToPreviousState {
            get {
                return ResourceManager.GetString("OptionInformation_NotReturnToPreviousState", resourceCulture);
            }
        }
        
        public static string OrderMode_Auto {
            get {
                return ResourceManager.GetString("OrderMode_Auto", resourceCulture);
            }
        }
        
        public static string OrderMode_Auto_Hint {
            get {
                return ResourceManager.GetString("OrderMode_Auto_Hint", resourceCulture);
            }
        }
        
        public static string OrderMode_UserDefine {
            get {
                return ResourceManager.GetString("OrderMode_UserDefine", resourceCulture);
            }
        }
        
        public static string OrderMode_UserDefine_Hint {
            get {
                return ResourceManager.GetString("OrderMode_UserDefine_Hint", resourceCulture);
            }
        }
        
        public static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }
        
        public static string PRG_API_EDITOR_BASIC {
            get {
                return ResourceManager.GetString("PRG_API_EDITOR_BASIC", resourceCulture);
            }
        }
        
        public static string PRG_CFC_BTN_PULSE_FALLING_EDGE_NONACTIVE_TRIGGER {
            get {
                return ResourceManager.GetString("PRG_CFC_BTN_PULSE_FALLING_EDGE_NONACTIVE_TRIGGER", resourceCulture);
            }
        }
        
        public static string PRG_CFC_BTN_PULSE_FALLING_EDGE_TRIGGER {
            get {
                return ResourceManager.GetString("PRG_CFC_BTN_PULSE_FALLING_EDGE_TRIGGER", resourceCulture);
            }
        }
        
        public static string PRG_CFC_BTN_PULSE_NORMAL {
            get {
                return ResourceManager.GetString("PRG_CFC_BTN_PULSE_NORMAL", resourceCulture);
            }
        }
        
        public static string PRG_CFC_BTN_PULSE_RISING_EDGE_NONACTIVE_TRIGGER {
            get {
                return ResourceManager.GetString("PRG_CFC_BTN_PULSE_RISING_EDGE_NONACTIVE_TRIGGER", resourceCulture);
            }
        }
        
        public static string PRG_CFC_BTN_PULSE_RISING_EDGE_TRIGGER {
            get {
                return ResourceManager.GetString("PRG_CFC_BTN_PULSE_RISING_EDGE_TRIGGER", resourceCulture);
            }
        }
        
        public static string PRG_CFC_Disconnected {
            get {
                return ResourceManager.GetString("PRG_CFC_Disconnected", resourceCulture);
            }
        }
        
        public static string PRG_CFC_InVariable {
            get {
                return ResourceManager.GetString("PRG_CFC_InVariable", resourceCulture);
            }
        }
        
        public static string PRG_CFC_OutVariable {
            get {
                return ResourceManager.GetString("PRG_CFC_OutVariable", resourceCulture);
            }
        }
        
        public static string PRG_CFC_MENU_RISING_FALLING_SETTING {
            get {
                return ResourceManager.GetString("PRG_CFC_MENU_RISING_FALLING_SETTING", resourceCulture);
            }
        }
        
        public static string PRG_CFC_TOOLBAR_ADD_INPUTPIN {
            get {
                return ResourceManager.GetString("PRG_CFC_TOOLBAR_ADD_INPUTPIN", resourceCulture);
            }
        }
        
        public static string PRG_CFC_TOOLBAR_AUTO_ARRANGE {
            get {
                return ResourceManager.GetString("PRG_CFC_TOOLBAR_AUTO_ARRANGE", resourceCulture);
            }
        }
        
        public static string PRG_CFC_TOOLBAR_AUTO_ZOOM {
            get {
                return ResourceManager.GetString("PRG_CFC_TOOLBAR_AUTO_ZOOM", resourceCulture);
            }
        }
        
        public static string PRG_CFC_TOOLBAR_COMMENT {
            get {
                return ResourceManager.GetString("PRG_CFC_TOOLBAR_COMMENT", resourceCulture);
            }
        }
        
        public static string PRG_CFC_TOOLBAR_EN {
            get {
                return ResourceManager.GetString("PRG_CFC_TOOLBAR_EN", resourceCulture);
            }
        }
        
        public static string PRG_CFC_TOOLBAR_INPUTNODE {
            get {
                return ResourceManager.GetString("PRG_CFC_TOOLBAR_INPUTNODE", resourceCulture);
            }
        }
        
        public static string PRG_CFC_TOOLBAR_LABEL {
            get {
                return ResourceManager.GetString("PRG_CFC_TOOLBAR_LABEL", resourceCulture);
            }
        }
        
        public static string PRG_CFC_TOOLBAR_NEGATE {
            get {
                return ResourceManager.GetString("PRG_CFC_TOOLBAR_NEGATE", resourceCulture);
            }
        }
        
        public static string PRG_CFC_TOOLBAR_OPTION {
            get {
                return ResourceManager.GetString("PRG_CFC_TOOLBAR_OPTION", resourceCulture);
            }
        }
        
        public static string PRG_CFC_TOOLBAR_OUTPUTNODE {
            get {
                return ResourceManager.GetString("PRG_CFC_TOOLBAR_OUTPUTNODE", resourceCulture);
            }
        }
        
        public static string PRG_CFC_TOOLBAR_REMOVE_INPUTPIN {
            get {
                return ResourceManager.GetString("PRG_CFC_TOOLBAR_REMOVE_INPUTPIN", resourceCulture);
            }
        }
        
        public static string PRG_CFC_TOOLBAR_RISING_FALLING {
            get {
                return ResourceManager.GetString("PRG_CFC_TOOLBAR_RISING_FALLING", resourceCulture);
            }
        }
        
        public static string PRG_CFC_TOOLBAR_SET_RESET {
            get {
                return ResourceManager.GetString("PRG_CFC_TOOLBAR_SET_RESET", resourceCulture);
            }
        }
        
        public static string PRG_CFC_TOOLBAR_SHOWCOMMENT {
            get {
                return ResourceManager.GetString("PRG_CFC_TOOLBAR_SHOWCOMMENT", resourceCulture);
            }
        }
        
        public static string Retry {
            get {
                return ResourceManager.GetString("Retry", resourceCulture);
            }
        }
        
        public static string SelectAll {
            get {
                return ResourceManager.GetString("SelectAll", resourceCulture);
            }
        }
        
        public static string Tips_Address {
            get {
                return ResourceManager.GetString("Tips_Address", resourceCulture);
            }
        }
        
        public static string Tips_AddressComment {
            get {
                return ResourceManager.GetString("Tips_AddressComment", resourceCulture);
            }
        }
        
        public static string Tips_BlockComment {
            get {
                return ResourceManager.GetString("Tips_BlockComment", resourceCulture);
            }
        }
        
        public static string Tips_Class {
            get {
                return ResourceManager.GetString("Tips_Class", resourceCulture);
            }
        }
        
        public static string Tips_Identifier {
            get {
                return ResourceManager.GetString("Tips_Identifier", resourceCulture);
            }
        }
        
        public static string Tips_IdentifierComment {
            get {
                return ResourceManager.GetString("Tips_IdentifierComment", resourceCulture);
            }
        }
        
        public static string Tips_Label {
            get {
                return ResourceManager.GetString("Tips_Label", resourceCulture);
            }
        }
        
        public static string Tips_Type {
            get {
                return ResourceManager.GetString("Tips_Type", resourceCulture);
            }
        }
        
        public static string Undo {
            get {
                return ResourceManager.GetString("Undo", resourceCulture);
            }
        }
        
        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}

namespace SolsaVel.Language {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class IOLinkPortEventCode {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal IOLinkPortEventCode() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SolsaVel.Language.IOLinkPortEventCode", typeof(IOLinkPortEventCode).Assembly);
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
        
        public static string EventCode_8CA0 {
            get {
                return ResourceManager.GetString("EventCode_8CA0", resourceCulture);
            }
        }
        
        public static string EventCode_8CA1 {
            get {
                return ResourceManager.GetString("EventCode_8CA1", resourceCulture);
            }
        }
        
        public static string EventCode_8CA2 {
            get {
                return ResourceManager.GetString("EventCode_8CA2", resourceCulture);
            }
        }
        
        public static string EventCode_8CA3 {
            get {
                return ResourceManager.GetString("EventCode_8CA3", resourceCulture);
            }
        }
        
        public static string EventCode_8CA4 {
            get {
                return ResourceManager.GetString("EventCode_8CA4", resourceCulture);
            }
        }
        
        public static string EventCode_8CA5 {
            get {
                return ResourceManager.GetString("EventCode_8CA5", resourceCulture);
            }
        }
        
        public static string EventCode_8CA6 {
            get {
                return ResourceManager.GetString("EventCode_8CA6", resourceCulture);
            }
        }
        
        public static string EventCode_8CA7 {
            get {
                return ResourceManager.GetString("EventCode_8CA7", resourceCulture);
            }
        }
        
        public static string EventCode_8CA8 {
            get {
                return ResourceManager.GetString("EventCode_8CA8", resourceCulture);
            }
        }
        
        public static string EventCode_8CA9 {
            get {
                return ResourceManager.GetString("EventCode_8CA9", resourceCulture);
            }
        }
        
        public static string EventCode_8CAA {
            get {
                return ResourceManager.GetString("EventCode_8CAA", resourceCulture);
            }
        }
        
        public static string EventCode_8CAB {
            get {
                return ResourceManager.GetString("EventCode_8CAB", resourceCulture);
            }
        }
        
        public static string EventCode_8CAC {
            get {
                return ResourceManager.GetString("EventCode_8CAC", resourceCulture);
            }
        }
        
        public static string EventCode_8CAD {
            get {
                return ResourceManager.GetString("EventCode_8CAD", resourceCulture);
            }
        }
        
        public static string EventCode_8CAE {
            get {
                return ResourceManager.GetString("EventCode_8CAE", resourceCulture);
            }
        }
        
        public static string EventCode_FF21 {
            get {
                return ResourceManager.GetString("EventCode_FF21", resourceCulture);
            }
        }
        
        public static string EventCode_FF22 {
            get {
                return ResourceManager.GetString("EventCode_FF22", resourceCulture);
            }
        }
        
        public static string EventCode_FF23 {
            get {
                return ResourceManager.GetString("EventCode_FF23", resourceCulture);
            }
        }
        
        public static string EventCode_FF24 {
            get {
                return ResourceManager.GetString("EventCode_FF24", resourceCulture);
            }
        }
        
        public static string EventCode_FF25 {
            get {
                return ResourceManager.GetString("EventCode_FF25", resourceCulture);
            }
        }
    }
}

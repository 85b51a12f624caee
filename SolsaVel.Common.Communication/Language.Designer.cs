namespace SolsaVel.Common.Communication {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Language {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Language() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SolsaVel.Common.Communication.Language", typeof(Language).Assembly);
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
        
        public static string UnknownDevice {
            get {
                return ResourceManager.GetString("UnknownDevice", resourceCulture);
            }
        }
        
        public static string IOLinkScanConfirm {
            get {
                return ResourceManager.GetString("IOLinkScanConfirm", resourceCulture);
            }
        }
        
        public static string ScanFailConfirm {
            get {
                return ResourceManager.GetString("ScanFailConfirm", resourceCulture);
            }
        }
        
        public static string UploadFailConfirm {
            get {
                return ResourceManager.GetString("UploadFailConfirm", resourceCulture);
            }
        }
        public static string StationConflict {
            get {
                return ResourceManager.GetString("StationConflict", resourceCulture);
            }
        }
        
        public static string InternalError {
            get {
                return ResourceManager.GetString("InternalError", resourceCulture);
            }
        }
        
        public static string OnlineMode {
            get {
                return ResourceManager.GetString("OnlineMode", resourceCulture);
            }
        }
    }
}

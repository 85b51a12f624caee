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
        public static string DevicesWiringError {
            get {
                return ResourceManager.GetString("DevicesWiringError", resourceCulture);
            }
        }
        
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string ErrorOccur {
            get {
                return ResourceManager.GetString("ErrorOccur", resourceCulture);
            }
        }
        
        public static string NotFoundFirstSlave {
            get {
                return ResourceManager.GetString("NotFoundFirstSlave", resourceCulture);
            }
        }
        
        public static string ReplaceNetwork {
            get {
                return ResourceManager.GetString("ReplaceNetwork", resourceCulture);
            }
        }
        
        public static string ScanCancel {
            get {
                return ResourceManager.GetString("ScanCancel", resourceCulture);
            }
        }
        
        public static string ScanNoDevice {
            get {
                return ResourceManager.GetString("ScanNoDevice", resourceCulture);
            }
        }
        
        public static string SomeDeviceDoNotHaveEsi {
            get {
                return ResourceManager.GetString("SomeDeviceDoNotHaveEsi", resourceCulture);
            }
        }
        
        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        public static string WiringError {
            get {
                return ResourceManager.GetString("WiringError", resourceCulture);
            }
        }
        
        public static string WiringError2 {
            get {
                return ResourceManager.GetString("WiringError2", resourceCulture);
            }
        }
        
        public static string Application {
            get {
                return ResourceManager.GetString("Application", resourceCulture);
            }
        }
        
        public static string AsDataLengthError {
            get {
                return ResourceManager.GetString("AsDataLengthError", resourceCulture);
            }
        }
        
        public static string Device {
            get {
                return ResourceManager.GetString("Device", resourceCulture);
            }
        }
        
        public static string DigitalInputCannotBeChecked {
            get {
                return ResourceManager.GetString("DigitalInputCannotBeChecked", resourceCulture);
            }
        }
        
        public static string DigitalOutputCannotBeChecked {
            get {
                return ResourceManager.GetString("DigitalOutputCannotBeChecked", resourceCulture);
            }
        }
        
        public static string EventAppears {
            get {
                return ResourceManager.GetString("EventAppears", resourceCulture);
            }
        }
        
        public static string EventDisappears {
            get {
                return ResourceManager.GetString("EventDisappears", resourceCulture);
            }
        }
        
        public static string EventSingleShot {
            get {
                return ResourceManager.GetString("EventSingleShot", resourceCulture);
            }
        }
        
        public static string Inactive {
            get {
                return ResourceManager.GetString("Inactive", resourceCulture);
            }
        }
        
        public static string Master {
            get {
                return ResourceManager.GetString("Master", resourceCulture);
            }
        }
        
        public static string Notification {
            get {
                return ResourceManager.GetString("Notification", resourceCulture);
            }
        }
        
        public static string ProcessDataIdCompare {
            get {
                return ResourceManager.GetString("ProcessDataIdCompare", resourceCulture);
            }
        }
        
        public static string Reserved {
            get {
                return ResourceManager.GetString("Reserved", resourceCulture);
            }
        }
        
        public static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
    }
}

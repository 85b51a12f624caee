namespace SolsaVel.Language {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SolsaVel.Language.UserInterface", typeof(UserInterface).Assembly);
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
        
        public static string ErrorMessage {
            get {
                return ResourceManager.GetString("ErrorMessage", resourceCulture);
            }
        }

        public static string ChangeDdfVersionFail {
            get {
                return ResourceManager.GetString("ChangeDdfVersionFail", resourceCulture);
            }
        }
        
        public static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        public static string DateTime {
            get {
                return ResourceManager.GetString("DateTime", resourceCulture);
            }
        }
        
        public static string ErrorCode {
            get {
                return ResourceManager.GetString("ErrorCode", resourceCulture);
            }
        }
        
        public static string IpAddress {
            get {
                return ResourceManager.GetString("IpAddress", resourceCulture);
            }
        }
        
        public static string Module {
            get {
                return ResourceManager.GetString("Module", resourceCulture);
            }
        }
        
        public static string ModuleName {
            get {
                return ResourceManager.GetString("ModuleName", resourceCulture);
            }
        }
        
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        public static string ParamRestore {
            get {
                return ResourceManager.GetString("ParamRestore", resourceCulture);
            }
        }
        
        public static string Parameter {
            get {
                return ResourceManager.GetString("Parameter", resourceCulture);
            }
        }
        
        public static string Property {
            get {
                return ResourceManager.GetString("Property", resourceCulture);
            }
        }
        
        public static string Value {
            get {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }
        
        public static string AllParameter {
            get {
                return ResourceManager.GetString("AllParameter", resourceCulture);
            }
        }
        
        public static string DataExchange {
            get {
                return ResourceManager.GetString("DataExchange", resourceCulture);
            }
        }
        
        public static string DataType {
            get {
                return ResourceManager.GetString("DataType", resourceCulture);
            }
        }
        
        public static string Input {
            get {
                return ResourceManager.GetString("Input", resourceCulture);
            }
        }
        
        public static string Max {
            get {
                return ResourceManager.GetString("Max", resourceCulture);
            }
        }
        
        public static string Min {
            get {
                return ResourceManager.GetString("Min", resourceCulture);
            }
        }
        
        public static string Multicast {
            get {
                return ResourceManager.GetString("Multicast", resourceCulture);
            }
        }
        
        public static string Output {
            get {
                return ResourceManager.GetString("Output", resourceCulture);
            }
        }
        
        public static string TransferFormat {
            get {
                return ResourceManager.GetString("TransferFormat", resourceCulture);
            }
        }
        
        public static string TriggerMode {
            get {
                return ResourceManager.GetString("TriggerMode", resourceCulture);
            }
        }
        
        public static string AnalogInputChanneln {
            get {
                return ResourceManager.GetString("AnalogInputChanneln", resourceCulture);
            }
        }
        
        public static string AnalogOutputChanneln {
            get {
                return ResourceManager.GetString("AnalogOutputChanneln", resourceCulture);
            }
        }
        
        public static string BluetoothGateway {
            get {
                return ResourceManager.GetString("BluetoothGateway", resourceCulture);
            }
        }
        
        public static string CardnF2ADChannelmInput {
            get {
                return ResourceManager.GetString("CardnF2ADChannelmInput", resourceCulture);
            }
        }
        
        public static string CardnF2DAChannelmOutput {
            get {
                return ResourceManager.GetString("CardnF2DAChannelmOutput", resourceCulture);
            }
        }
        
        public static string DataPointLength {
            get {
                return ResourceManager.GetString("DataPointLength", resourceCulture);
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
        
        public static string FirmwareVersionTextWhenOffline {
            get {
                return ResourceManager.GetString("FirmwareVersionTextWhenOffline", resourceCulture);
            }
        }
        
        public static string HWC_PARAM_DEV_MAPPING {
            get {
                return ResourceManager.GetString("HWC_PARAM_DEV_MAPPING", resourceCulture);
            }
        }
        
        public static string HardwareVersionTextWhenOffline {
            get {
                return ResourceManager.GetString("HardwareVersionTextWhenOffline", resourceCulture);
            }
        }
        
        public static string LocalStartAddress {
            get {
                return ResourceManager.GetString("LocalStartAddress", resourceCulture);
            }
        }
        
        public static string MacAddressTextWhenOffline {
            get {
                return ResourceManager.GetString("MacAddressTextWhenOffline", resourceCulture);
            }
        }
        
        public static string RemoteNodeNo {
            get {
                return ResourceManager.GetString("RemoteNodeNo", resourceCulture);
            }
        }
        
        public static string RemoteNodeQuantity {
            get {
                return ResourceManager.GetString("RemoteNodeQuantity", resourceCulture);
            }
        }
        
        public static string SerialNumberTextWhenOffline {
            get {
                return ResourceManager.GetString("SerialNumberTextWhenOffline", resourceCulture);
            }
        }
        
        public static string ModuleCpu {
            get {
                return ResourceManager.GetString("ModuleCpu", resourceCulture);
            }
        }
        
        public static string Power {
            get {
                return ResourceManager.GetString("Power", resourceCulture);
            }
        }
        
        public static string RedundantRack {
            get {
                return ResourceManager.GetString("RedundantRack", resourceCulture);
            }
        }
        
        public static string Remote {
            get {
                return ResourceManager.GetString("Remote", resourceCulture);
            }
        }
        public static string Digital {
            get {
                return ResourceManager.GetString("Digital", resourceCulture);
            }
        }
        
        public static string Analog {
            get {
                return ResourceManager.GetString("Analog", resourceCulture);
            }
        }
        
        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        public static string RackNo {
            get {
                return ResourceManager.GetString("RackNo", resourceCulture);
            }
        }
        
        public static string SlotNo {
            get {
                return ResourceManager.GetString("SlotNo", resourceCulture);
            }
        }
        
        public static string ModuleNo {
            get {
                return ResourceManager.GetString("ModuleNo", resourceCulture);
            }
        }
        
        public static string GroupNo {
            get {
                return ResourceManager.GetString("GroupNo", resourceCulture);
            }
        }
        
        public static string Enable {
            get {
                return ResourceManager.GetString("Enable", resourceCulture);
            }
        }
        
        public static string InputDeviceRange {
            get {
                return ResourceManager.GetString("InputDeviceRange", resourceCulture);
            }
        }
        
        public static string OutputDeviceRange {
            get {
                return ResourceManager.GetString("OutputDeviceRange", resourceCulture);
            }
        }
        
        public static string Slot {
            get {
                return ResourceManager.GetString("Slot", resourceCulture);
            }
        }
        
    }
}

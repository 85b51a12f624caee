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
        
        public static string Network_UiNotConnectedToTopology {
            get {
                return ResourceManager.GetString("Network_UiNotConnectedToTopology", resourceCulture);
            }
        }

        public static string CIPConnectionUsed {
            get {
                return ResourceManager.GetString("CIPConnectionUsed", resourceCulture);
            }
        }

        public static string ChangeIpAddr {
            get {
                return ResourceManager.GetString("ChangeIpAddr", resourceCulture);
            }
        }

        public static string EipAdapterScan {
            get {
                return ResourceManager.GetString("EipAdapterScan", resourceCulture);
            }
        }

        public static string EipRtuIoScan {
            get {
                return ResourceManager.GetString("EipRtuIoScan", resourceCulture);
            }
        }

        public static string From {
            get {
                return ResourceManager.GetString("From", resourceCulture);
            }
        }

        public static string NewNetwork {
            get {
                return ResourceManager.GetString("NewNetwork", resourceCulture);
            }
        }

        public static string RemoteAddress {
            get {
                return ResourceManager.GetString("RemoteAddress", resourceCulture);
            }
        }

        public static string TCPConnectionUsed {
            get {
                return ResourceManager.GetString("TCPConnectionUsed", resourceCulture);
            }
        }

        public static string ErrorMessage {
            get {
                return ResourceManager.GetString("ErrorMessage", resourceCulture);
            }
        }

        public static string Length {
            get {
                return ResourceManager.GetString("Length", resourceCulture);
            }
        }

        public static string EipScannerColumn {
            get {
                return ResourceManager.GetString("EipScannerColumn", resourceCulture);
            }
        }

        public static string Arrow {
            get {
                return ResourceManager.GetString("Arrow", resourceCulture);
            }
        }

        public static string EipAdapterColumn {
            get {
                return ResourceManager.GetString("EipAdapterColumn", resourceCulture);
            }
        }

        public static string EipParameter {
            get {
                return ResourceManager.GetString("EipParameter", resourceCulture);
            }
        }

        public static string DeviceParameter {
            get {
                return ResourceManager.GetString("DeviceParameter", resourceCulture);
            }
        }

        public static string ParamBackup {
            get {
                return ResourceManager.GetString("ParamBackup", resourceCulture);
            }
        }

        public static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }

        public static string Rename {
            get {
                return ResourceManager.GetString("Rename", resourceCulture);
            }
        }

        public static string To {
            get {
                return ResourceManager.GetString("To", resourceCulture);
            }
        }

        public static string Network_UiConnectedToTopology {
            get {
                return ResourceManager.GetString("Network_UiConnectedToTopology", resourceCulture);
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
        
        public static string AddFunctionCardBox {
            get {
                return ResourceManager.GetString("AddFunctionCardBox", resourceCulture);
            }
        }
        
        public static string AddFunctionCardSlot {
            get {
                return ResourceManager.GetString("AddFunctionCardSlot", resourceCulture);
            }
        }
        
        public static string AddModule {
            get {
                return ResourceManager.GetString("AddModule", resourceCulture);
            }
        }
        
        public static string AddRack {
            get {
                return ResourceManager.GetString("AddRack", resourceCulture);
            }
        }
        
        public static string Device {
            get {
                return ResourceManager.GetString("Device", resourceCulture);
            }
        }
        
        public static string DeviceView {
            get {
                return ResourceManager.GetString("DeviceView", resourceCulture);
            }
        }
        
        public static string Diagnosis {
            get {
                return ResourceManager.GetString("Diagnosis", resourceCulture);
            }
        }
        
        public static string EditArea {
            get {
                return ResourceManager.GetString("EditArea", resourceCulture);
            }
        }
        
        public static string ExternalSoftwareDisplay {
            get {
                return ResourceManager.GetString("ExternalSoftwareDisplay", resourceCulture);
            }
        }
        
        public static string FunctionCard {
            get {
                return ResourceManager.GetString("FunctionCard", resourceCulture);
            }
        }
        
        public static string FunctionCardError1 {
            get {
                return ResourceManager.GetString("FunctionCardError1", resourceCulture);
            }
        }
        
        public static string FunctionCardError2 {
            get {
                return ResourceManager.GetString("FunctionCardError2", resourceCulture);
            }
        }
        
        public static string FunctionCardError3 {
            get {
                return ResourceManager.GetString("FunctionCardError3", resourceCulture);
            }
        }
        
        public static string ModuleTotalPowerCurrentConsumptionExternal {
            get {
                return ResourceManager.GetString("ModuleTotalPowerCurrentConsumptionExternal", resourceCulture);
            }
        }
        
        public static string ModuleTotalPowerCurrentConsumptionInternal {
            get {
                return ResourceManager.GetString("ModuleTotalPowerCurrentConsumptionInternal", resourceCulture);
            }
        }
        
        public static string ModuleTotalWidth {
            get {
                return ResourceManager.GetString("ModuleTotalWidth", resourceCulture);
            }
        }
        
        public static string OnlineDisplay {
            get {
                return ResourceManager.GetString("OnlineDisplay", resourceCulture);
            }
        }
        
        public static string PowerCurrentOutput {
            get {
                return ResourceManager.GetString("PowerCurrentOutput", resourceCulture);
            }
        }
        
        public static string ProductList {
            get {
                return ResourceManager.GetString("ProductList", resourceCulture);
            }
        }
        
        public static string RackInformation {
            get {
                return ResourceManager.GetString("RackInformation", resourceCulture);
            }
        }
        
        public static string ReplaceFunctionCardBox {
            get {
                return ResourceManager.GetString("ReplaceFunctionCardBox", resourceCulture);
            }
        }
        
        public static string ReplaceFunctionCardSlot {
            get {
                return ResourceManager.GetString("ReplaceFunctionCardSlot", resourceCulture);
            }
        }
        
        public static string ReplaceModule {
            get {
                return ResourceManager.GetString("ReplaceModule", resourceCulture);
            }
        }
        
        public static string ReplaceRack {
            get {
                return ResourceManager.GetString("ReplaceRack", resourceCulture);
            }
        }
        
        public static string Popup_RemoveDevice {
            get {
                return ResourceManager.GetString("Popup_RemoveDevice", resourceCulture);
            }
        }
        
        public static string Popup_General {
            get {
                return ResourceManager.GetString("Popup_General", resourceCulture);
            }
        }
        
        public static string Popup_HardwareConfiguration {
            get {
                return ResourceManager.GetString("Popup_HardwareConfiguration", resourceCulture);
            }
        }
        
        public static string Popup_OpenProjectDir {
            get {
                return ResourceManager.GetString("Popup_OpenProjectDir", resourceCulture);
            }
        }
        
        public static string Popup_RemoveAllDevices {
            get {
                return ResourceManager.GetString("Popup_RemoveAllDevices", resourceCulture);
            }
        }
        
        public static string Update {
            get {
                return ResourceManager.GetString("Update", resourceCulture);
            }
        }
        
        public static string PvToSv {
            get {
                return ResourceManager.GetString("PvToSv", resourceCulture);
            }
        }
        
        public static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        public static string Download {
            get {
                return ResourceManager.GetString("Download", resourceCulture);
            }
        }
        
        public static string Upload {
            get {
                return ResourceManager.GetString("Upload", resourceCulture);
            }
        }
        
        public static string Remark {
            get {
                return ResourceManager.GetString("Remark", resourceCulture);
            }
        }
        
        public static string Direction {
            get {
                return ResourceManager.GetString("Direction", resourceCulture);
            }
        }
        
        public static string Id {
            get {
                return ResourceManager.GetString("Id", resourceCulture);
            }
        }
        
        public static string LocalAddress {
            get {
                return ResourceManager.GetString("LocalAddress", resourceCulture);
            }
        }
        
        public static string Quantity {
            get {
                return ResourceManager.GetString("Quantity", resourceCulture);
            }
        }
        
        public static string RemoteDataPointAddress {
            get {
                return ResourceManager.GetString("RemoteDataPointAddress", resourceCulture);
            }
        }
        
        public static string RemoteDataPointType {
            get {
                return ResourceManager.GetString("RemoteDataPointType", resourceCulture);
            }
        }
        
        public static string RemoteStationAddress {
            get {
                return ResourceManager.GetString("RemoteStationAddress", resourceCulture);
            }
        }
        
        public static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        public static string Result {
            get {
                return ResourceManager.GetString("Result", resourceCulture);
            }
        }
        
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        public static string IsEnabled {
            get {
                return ResourceManager.GetString("IsEnabled", resourceCulture);
            }
        }
        
        public static string Index {
            get {
                return ResourceManager.GetString("Index", resourceCulture);
            }
        }
        
        public static string Flags {
            get {
                return ResourceManager.GetString("Flags", resourceCulture);
            }
        }
        
        public static string DefaultValue {
            get {
                return ResourceManager.GetString("DefaultValue", resourceCulture);
            }
        }
        
        public static string AddInitCommand {
            get {
                return ResourceManager.GetString("AddInitCommand", resourceCulture);
            }
        }
        
        public static string AddingModule {
            get {
                return ResourceManager.GetString("AddingModule", resourceCulture);
            }
        }
        
        public static string AdvancedOption {
            get {
                return ResourceManager.GetString("AdvancedOption", resourceCulture);
            }
        }
        
        public static string AllSlaves {
            get {
                return ResourceManager.GetString("AllSlaves", resourceCulture);
            }
        }
        
        public static string AllVendors {
            get {
                return ResourceManager.GetString("AllVendors", resourceCulture);
            }
        }
        
        public static string CoEObjectDictionary {
            get {
                return ResourceManager.GetString("CoEObjectDictionary", resourceCulture);
            }
        }
        
        public static string DistributedClocks {
            get {
                return ResourceManager.GetString("DistributedClocks", resourceCulture);
            }
        }
        
        public static string EditInitCommand {
            get {
                return ResourceManager.GetString("EditInitCommand", resourceCulture);
            }
        }
        
        public static string HWCONFIG {
            get {
                return ResourceManager.GetString("HWCONFIG", resourceCulture);
            }
        }
        
        public static string IOMapping {
            get {
                return ResourceManager.GetString("IOMapping", resourceCulture);
            }
        }
        
        public static string InsertEtherCatDevice {
            get {
                return ResourceManager.GetString("InsertEtherCatDevice", resourceCulture);
            }
        }
        
        public static string ModuleTab {
            get {
                return ResourceManager.GetString("ModuleTab", resourceCulture);
            }
        }
        
        public static string NotAvailable {
            get {
                return ResourceManager.GetString("NotAvailable", resourceCulture);
            }
        }
        
        public static string NotConnected {
            get {
                return ResourceManager.GetString("NotConnected", resourceCulture);
            }
        }
        
        public static string Popup_Delete {
            get {
                return ResourceManager.GetString("Popup_Delete", resourceCulture);
            }
        }
        
        public static string RemovingTheModule {
            get {
                return ResourceManager.GetString("RemovingTheModule", resourceCulture);
            }
        }
        
        public static string Scan {
            get {
                return ResourceManager.GetString("Scan", resourceCulture);
            }
        }
        
        public static string SlaveAddress {
            get {
                return ResourceManager.GetString("SlaveAddress", resourceCulture);
            }
        }
        
        public static string Vendor {
            get {
                return ResourceManager.GetString("Vendor", resourceCulture);
            }
        }
        
            public static string ASFFTP01 {
            get {
                return ResourceManager.GetString("ASFFTP01", resourceCulture);
            }
        }
        
        public static string AddIoLinkDevice {
            get {
                return ResourceManager.GetString("AddIoLinkDevice", resourceCulture);
            }
        }
        
        public static string DataExchangeSettingHasError {
            get {
                return ResourceManager.GetString("DataExchangeSettingHasError", resourceCulture);
            }
        }
        
        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        
        public static string MainGroupModuleIndex {
            get {
                return ResourceManager.GetString("MainGroupModuleIndex", resourceCulture);
            }
        }
        
        public static string RemoteGroupModuleIndex {
            get {
                return ResourceManager.GetString("RemoteGroupModuleIndex", resourceCulture);
            }
        }
        
        public static string ReplaceAllSameModule {
            get {
                return ResourceManager.GetString("ReplaceAllSameModule", resourceCulture);
            }
        }
        
        public static string LCWizard {
            get {
                return ResourceManager.GetString("LCWizard", resourceCulture);
            }
        }
        
        public static string Popup_CommunicationSoftware {
            get {
                return ResourceManager.GetString("Popup_CommunicationSoftware", resourceCulture);
            }
        }
        
        public static string Popup_DataExchange {
            get {
                return ResourceManager.GetString("Popup_DataExchange", resourceCulture);
            }
        }
        
        public static string Popup_Diagnosis {
            get {
                return ResourceManager.GetString("Popup_Diagnosis", resourceCulture);
            }
        }
        
        public static string Popup_Paste {
            get {
                return ResourceManager.GetString("Popup_Paste", resourceCulture);
            }
        }
        
        public static string Popup_Cut {
            get {
                return ResourceManager.GetString("Popup_Cut", resourceCulture);
            }
        }
        
        public static string Popup_Copy {
            get {
                return ResourceManager.GetString("Popup_Copy", resourceCulture);
            }
        }
        
        public static string Popup_Replace {
            get {
                return ResourceManager.GetString("Popup_Replace", resourceCulture);
            }
        }
        
        public static string Popup_SameType {
            get {
                return ResourceManager.GetString("Popup_SameType", resourceCulture);
            }
        }
        
        public static string Popup_AllTypes {
            get {
                return ResourceManager.GetString("Popup_AllTypes", resourceCulture);
            }
        }
        
        public static string Popup_Run {
            get {
                return ResourceManager.GetString("Popup_Run", resourceCulture);
            }
        }
        
        public static string Popup_Stop {
            get {
                return ResourceManager.GetString("Popup_Stop", resourceCulture);
            }
        }
        
        public static string Popup_ModuleState {
            get {
                return ResourceManager.GetString("Popup_ModuleState", resourceCulture);
            }
        }
        
        public static string PLCTag {
            get {
                return ResourceManager.GetString("PLCTag", resourceCulture);
            }
        }
        
        public static string DeviceRange {
            get {
                return ResourceManager.GetString("DeviceRange", resourceCulture);
            }
        }
        
        public static string TagName {
            get {
                return ResourceManager.GetString("TagName", resourceCulture);
            }
        }
        
        public static string TagComment {
            get {
                return ResourceManager.GetString("TagComment", resourceCulture);
            }
        }
        
        public static string RtuConfig {
            get {
                return ResourceManager.GetString("RtuConfig", resourceCulture);
            }
        }
        
        public static string RackWidth_Format {
            get {
                return ResourceManager.GetString("RackWidth_Format", resourceCulture);
            }
        }
        
        public static string Popup_Add {
            get {
                return ResourceManager.GetString("Popup_Add", resourceCulture);
            }
        }
        
        public static string Popup_ShowRackVersion {
            get {
                return ResourceManager.GetString("Popup_ShowRackVersion", resourceCulture);
            }
        }
        
        public static string Popup_InsertDevice {
            get {
                return ResourceManager.GetString("Popup_InsertDevice", resourceCulture);
            }
        }
        
        public static string Popup_AddGroup {
            get {
                return ResourceManager.GetString("Popup_AddGroup", resourceCulture);
            }
        }
        
        public static string Popup_RemoveGroup {
            get {
                return ResourceManager.GetString("Popup_RemoveGroup", resourceCulture);
            }
        }
        
        public static string Popup_RemoveNetwork {
            get {
                return ResourceManager.GetString("Popup_RemoveNetwork", resourceCulture);
            }
        }
        
        public static string PdoMapping {
            get {
                return ResourceManager.GetString("PdoMapping", resourceCulture);
            }
        }
        
        public static string Export {
            get {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }
        
        public static string ForTestingPurposesOnly {
            get {
                return ResourceManager.GetString("ForTestingPurposesOnly", resourceCulture);
            }
        }
        
        public static string Offline {
            get {
                return ResourceManager.GetString("Offline", resourceCulture);
            }
        }
        
        public static string Online {
            get {
                return ResourceManager.GetString("Online", resourceCulture);
            }
        }
        
        public static string PartListBoardErrorMessage {
            get {
                return ResourceManager.GetString("PartListBoardErrorMessage", resourceCulture);
            }
        }
        
        public static string PartListCableErrorMessage {
            get {
                return ResourceManager.GetString("PartListCableErrorMessage", resourceCulture);
            }
        }
        
        public static string PartSetting {
            get {
                return ResourceManager.GetString("PartSetting", resourceCulture);
            }
        }
        
        public static string Relay {
            get {
                return ResourceManager.GetString("Relay", resourceCulture);
            }
        }
        
        public static string Saving {
            get {
                return ResourceManager.GetString("Saving", resourceCulture);
            }
        }
        
        public static string Topology {
            get {
                return ResourceManager.GetString("Topology", resourceCulture);
            }
        }
        
        public static string TotalCable {
            get {
                return ResourceManager.GetString("TotalCable", resourceCulture);
            }
        }
        
        public static string Totalboard {
            get {
                return ResourceManager.GetString("Totalboard", resourceCulture);
            }
        }
        
        public static string Transistor {
            get {
                return ResourceManager.GetString("Transistor", resourceCulture);
            }
        }
        
        public static string EditStartupParameter {
            get {
                return ResourceManager.GetString("EditStartupParameter", resourceCulture);
            }
        }
        
        public static string AddStartupParameter {
            get {
                return ResourceManager.GetString("AddStartupParameter", resourceCulture);
            }
        }
    
        public static string ExtensionCommunicationCableDescription {
            get {
                return ResourceManager.GetString("ExtensionCommunicationCableDescription", resourceCulture);
            }
        }
    
        public static string ExtensionCommunicationCableName {
            get {
                return ResourceManager.GetString("ExtensionCommunicationCableName", resourceCulture);
            }
        }
    
        public static string FiberLine {
            get {
                return ResourceManager.GetString("FiberLine", resourceCulture);
            }
        }
    
        public static string PortId {
            get {
                return ResourceManager.GetString("PortId", resourceCulture);
            }
        }
    
        public static string SFPModule {
            get {
                return ResourceManager.GetString("SFPModule", resourceCulture);
            }
        }
    
        public static string UCCMC00001A {
            get {
                return ResourceManager.GetString("UCCMC00001A", resourceCulture);
            }
        }
    }
}

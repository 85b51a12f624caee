namespace SolsaVel.Language {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Message {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Message() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SolsaVel.Language.Message", typeof(Message).Assembly);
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
        
        public static string EsiMessage {
            get {
                return ResourceManager.GetString("EsiMessage", resourceCulture);
            }
        }
        
        public static string EsiStringOutRange {
            get {
                return ResourceManager.GetString("EsiStringOutRange", resourceCulture);
            }
        }
        
        public static string FileNotFound {
            get {
                return ResourceManager.GetString("FileNotFound", resourceCulture);
            }
        }
        
        public static string FileNotMatch {
            get {
                return ResourceManager.GetString("FileNotMatch", resourceCulture);
            }
        }
        
        public static string InvalidFileName {
            get {
                return ResourceManager.GetString("InvalidFileName", resourceCulture);
            }
        }
        
        public static string OutOfRange {
            get {
                return ResourceManager.GetString("OutOfRange", resourceCulture);
            }
        }
        
        public static string SetParamValueFail {
            get {
                return ResourceManager.GetString("SetParamValueFail", resourceCulture);
            }
        }
        
        public static string SizeOutOfRange {
            get {
                return ResourceManager.GetString("SizeOutOfRange", resourceCulture);
            }
        }
        
        public static string ERROR_CODE {
            get {
                return ResourceManager.GetString("ERROR_CODE", resourceCulture);
            }
        }
        
        public static string IpConflict {
            get {
                return ResourceManager.GetString("IpConflict", resourceCulture);
            }
        }
        
        public static string NoFilePath {
            get {
                return ResourceManager.GetString("NoFilePath", resourceCulture);
            }
        }
        
        public static string NoPassword {
            get {
                return ResourceManager.GetString("NoPassword", resourceCulture);
            }
        }
        
        public static string PasswordNotMatch {
            get {
                return ResourceManager.GetString("PasswordNotMatch", resourceCulture);
            }
        }
        
        public static string RestoreFileNotExist {
            get {
                return ResourceManager.GetString("RestoreFileNotExist", resourceCulture);
            }
        }
        
        public static string StationIdError {
            get {
                return ResourceManager.GetString("StationIdError", resourceCulture);
            }
        }
        
        public static string ThisDeviceNoBackup {
            get {
                return ResourceManager.GetString("ThisDeviceNoBackup", resourceCulture);
            }
        }
        
        public static string error0X0001 {
            get {
                return ResourceManager.GetString("error0X0001", resourceCulture);
            }
        }
        
        public static string error0X0002 {
            get {
                return ResourceManager.GetString("error0X0002", resourceCulture);
            }
        }
        
        public static string error0X0003 {
            get {
                return ResourceManager.GetString("error0X0003", resourceCulture);
            }
        }
        
        public static string error0X0004 {
            get {
                return ResourceManager.GetString("error0X0004", resourceCulture);
            }
        }
        
        public static string error0X0005 {
            get {
                return ResourceManager.GetString("error0X0005", resourceCulture);
            }
        }
        
        public static string error0X0006 {
            get {
                return ResourceManager.GetString("error0X0006", resourceCulture);
            }
        }
        
        public static string error0X0007 {
            get {
                return ResourceManager.GetString("error0X0007", resourceCulture);
            }
        }
        
        public static string error0X0008 {
            get {
                return ResourceManager.GetString("error0X0008", resourceCulture);
            }
        }
        
        public static string error0X0009 {
            get {
                return ResourceManager.GetString("error0X0009", resourceCulture);
            }
        }
        
        public static string error0X1000 {
            get {
                return ResourceManager.GetString("error0X1000", resourceCulture);
            }
        }
        
        public static string error0X1001 {
            get {
                return ResourceManager.GetString("error0X1001", resourceCulture);
            }
        }
        
        public static string error0X1002 {
            get {
                return ResourceManager.GetString("error0X1002", resourceCulture);
            }
        }
        
        public static string error0X1003 {
            get {
                return ResourceManager.GetString("error0X1003", resourceCulture);
            }
        }
        
        public static string error0X1004 {
            get {
                return ResourceManager.GetString("error0X1004", resourceCulture);
            }
        }
        
        public static string error0X1005 {
            get {
                return ResourceManager.GetString("error0X1005", resourceCulture);
            }
        }
        
        public static string error0X1006 {
            get {
                return ResourceManager.GetString("error0X1006", resourceCulture);
            }
        }
        
        public static string error0X1007 {
            get {
                return ResourceManager.GetString("error0X1007", resourceCulture);
            }
        }
        
        public static string error0X1008 {
            get {
                return ResourceManager.GetString("error0X1008", resourceCulture);
            }
        }
        
        public static string error0X1009 {
            get {
                return ResourceManager.GetString("error0X1009", resourceCulture);
            }
        }
        
        public static string error0X100A {
            get {
                return ResourceManager.GetString("error0X100A", resourceCulture);
            }
        }
        
        public static string error0X1010 {
            get {
                return ResourceManager.GetString("error0X1010", resourceCulture);
            }
        }
        
        public static string error0X1011 {
            get {
                return ResourceManager.GetString("error0X1011", resourceCulture);
            }
        }
        
        public static string error0X1100 {
            get {
                return ResourceManager.GetString("error0X1100", resourceCulture);
            }
        }
        
        public static string error0X1101 {
            get {
                return ResourceManager.GetString("error0X1101", resourceCulture);
            }
        }
        
        public static string error0X1102 {
            get {
                return ResourceManager.GetString("error0X1102", resourceCulture);
            }
        }
        
        public static string error0X1103 {
            get {
                return ResourceManager.GetString("error0X1103", resourceCulture);
            }
        }
        
        public static string error0X1104 {
            get {
                return ResourceManager.GetString("error0X1104", resourceCulture);
            }
        }
        
        public static string error0X1105 {
            get {
                return ResourceManager.GetString("error0X1105", resourceCulture);
            }
        }
        
        public static string error0X1106 {
            get {
                return ResourceManager.GetString("error0X1106", resourceCulture);
            }
        }
        
        public static string error0X1107 {
            get {
                return ResourceManager.GetString("error0X1107", resourceCulture);
            }
        }
        
        public static string error0X1201 {
            get {
                return ResourceManager.GetString("error0X1201", resourceCulture);
            }
        }
        
        public static string error0X2000 {
            get {
                return ResourceManager.GetString("error0X2000", resourceCulture);
            }
        }
        
        public static string error0X2001 {
            get {
                return ResourceManager.GetString("error0X2001", resourceCulture);
            }
        }
        
        public static string error0X2002 {
            get {
                return ResourceManager.GetString("error0X2002", resourceCulture);
            }
        }
        
        public static string error0X2003 {
            get {
                return ResourceManager.GetString("error0X2003", resourceCulture);
            }
        }
        
        public static string error0X2004 {
            get {
                return ResourceManager.GetString("error0X2004", resourceCulture);
            }
        }
        
        public static string error0X2005 {
            get {
                return ResourceManager.GetString("error0X2005", resourceCulture);
            }
        }
        
        public static string error0X2006 {
            get {
                return ResourceManager.GetString("error0X2006", resourceCulture);
            }
        }
        
        public static string error0XC701 {
            get {
                return ResourceManager.GetString("error0XC701", resourceCulture);
            }
        }
        
        public static string error0XC702 {
            get {
                return ResourceManager.GetString("error0XC702", resourceCulture);
            }
        }
        
        public static string error0XC703 {
            get {
                return ResourceManager.GetString("error0XC703", resourceCulture);
            }
        }
        
        public static string error0XC704 {
            get {
                return ResourceManager.GetString("error0XC704", resourceCulture);
            }
        }
        
        public static string error0XC705 {
            get {
                return ResourceManager.GetString("error0XC705", resourceCulture);
            }
        }
        
        public static string error0XC706 {
            get {
                return ResourceManager.GetString("error0XC706", resourceCulture);
            }
        }
        
        public static string error0XC708 {
            get {
                return ResourceManager.GetString("error0XC708", resourceCulture);
            }
        }
        
        public static string error0XC70A {
            get {
                return ResourceManager.GetString("error0XC70A", resourceCulture);
            }
        }
        
        public static string error0XC70B {
            get {
                return ResourceManager.GetString("error0XC70B", resourceCulture);
            }
        }
        
        public static string CannotFindEIPTagFromIsp {
            get {
                return ResourceManager.GetString("CannotFindEIPTagFromIsp", resourceCulture);
            }
        }
        
        public static string DataTypeWrong {
            get {
                return ResourceManager.GetString("DataTypeWrong", resourceCulture);
            }
        }
        
        public static string InputDataTypeError {
            get {
                return ResourceManager.GetString("InputDataTypeError", resourceCulture);
            }
        }
        
        public static string InputValue {
            get {
                return ResourceManager.GetString("InputValue", resourceCulture);
            }
        }
        
        public static string NotSupportChangedValue {
            get {
                return ResourceManager.GetString("NotSupportChangedValue", resourceCulture);
            }
        }
        
        public static string ECAT_ExceedMaxSize {
            get {
                return ResourceManager.GetString("ECAT_ExceedMaxSize", resourceCulture);
            }
        }
        
        public static string ECAT_NoData {
            get {
                return ResourceManager.GetString("ECAT_NoData", resourceCulture);
            }
        }
        
        public static string NoPlcID {
            get {
                return ResourceManager.GetString("NoPlcID", resourceCulture);
            }
        }
        
        public static string ValueExceedsTheRange {
            get {
                return ResourceManager.GetString("ValueExceedsTheRange", resourceCulture);
            }
        }
        
        public static string AsCpuOlderFirmwareBugPreventionMessage1 {
            get {
                return ResourceManager.GetString("AsCpuOlderFirmwareBugPreventionMessage1", resourceCulture);
            }
        }
        
        public static string AtLeastUsername {
            get {
                return ResourceManager.GetString("AtLeastUsername", resourceCulture);
            }
        }
        
        public static string CannotFindCertificate {
            get {
                return ResourceManager.GetString("CannotFindCertificate", resourceCulture);
            }
        }
        
        public static string DataExchangeFull {
            get {
                return ResourceManager.GetString("DataExchangeFull", resourceCulture);
            }
        }
        
        public static string Dnp3DataExchangeHasDuplicateRemoteNodeNumber {
            get {
                return ResourceManager.GetString("Dnp3DataExchangeHasDuplicateRemoteNodeNumber", resourceCulture);
            }
        }
        
        public static string Dnp3NoXDataPointSetOverlapsFollowing {
            get {
                return ResourceManager.GetString("Dnp3NoXDataPointSetOverlapsFollowing", resourceCulture);
            }
        }
        
        public static string FileNameDuplicate {
            get {
                return ResourceManager.GetString("FileNameDuplicate", resourceCulture);
            }
        }
        
        public static string Host1And2CanNotOnTheSameSubnet {
            get {
                return ResourceManager.GetString("Host1And2CanNotOnTheSameSubnet", resourceCulture);
            }
        }
        
        public static string HostNMaskIsInvalid {
            get {
                return ResourceManager.GetString("HostNMaskIsInvalid", resourceCulture);
            }
        }
        
        public static string InvalidSubnetMask {
            get {
                return ResourceManager.GetString("InvalidSubnetMask", resourceCulture);
            }
        }
        
        public static string IoddVersionSupported {
            get {
                return ResourceManager.GetString("IoddVersionSupported", resourceCulture);
            }
        }
        
        public static string LoadDataExchangeFailed {
            get {
                return ResourceManager.GetString("LoadDataExchangeFailed", resourceCulture);
            }
        }
        
        public static string LoadDataExchangeModeFailed {
            get {
                return ResourceManager.GetString("LoadDataExchangeModeFailed", resourceCulture);
            }
        }
        
        public static string OverMaxDataExchangeCount {
            get {
                return ResourceManager.GetString("OverMaxDataExchangeCount", resourceCulture);
            }
        }
        
        public static string PortIsInUse {
            get {
                return ResourceManager.GetString("PortIsInUse", resourceCulture);
            }
        }
        
        public static string SlaveAddressMustSameWithFuncCard_Format {
            get {
                return ResourceManager.GetString("SlaveAddressMustSameWithFuncCard_Format", resourceCulture);
            }
        }
        
        public static string UsernameDuplicate {
            get {
                return ResourceManager.GetString("UsernameDuplicate", resourceCulture);
            }
        }
        
        public static string ValueRange {
            get {
                return ResourceManager.GetString("ValueRange", resourceCulture);
            }
        }
        
        public static string XxxIsOutOfRange_Format {
            get {
                return ResourceManager.GetString("XxxIsOutOfRange_Format", resourceCulture);
            }
        }
        
        public static string FunctionCardMismatched {
            get {
                return ResourceManager.GetString("FunctionCardMismatched", resourceCulture);
            }
        }
        
        public static string FilePathDoesNotExist {
            get {
                return ResourceManager.GetString("FilePathDoesNotExist", resourceCulture);
            }
        }
        
        public static string PasswordDecryptError {
            get {
                return ResourceManager.GetString("PasswordDecryptError", resourceCulture);
            }
        }
        
        public static string PasswordEncryptError {
            get {
                return ResourceManager.GetString("PasswordEncryptError", resourceCulture);
            }
        }
        
        public static string AreYouSureToReDownload {
            get {
                return ResourceManager.GetString("AreYouSureToReDownload", resourceCulture);
            }
        }
        
        public static string OnlineUnstable {
            get {
                return ResourceManager.GetString("OnlineUnstable", resourceCulture);
            }
        }
        
        public static string AhRedundancyInfomation {
            get {
                return ResourceManager.GetString("AhRedundancyInfomation", resourceCulture);
            }
        }
        
        public static string AreYouSureToStartAhRedundancy {
            get {
                return ResourceManager.GetString("AreYouSureToStartAhRedundancy", resourceCulture);
            }
        }
        
        public static string AreYouSureToStartAhRemoteRun {
            get {
                return ResourceManager.GetString("AreYouSureToStartAhRemoteRun", resourceCulture);
            }
        }
        
        public static string CannotModifyDueToOverlapWithOtherSections {
            get {
                return ResourceManager.GetString("CannotModifyDueToOverlapWithOtherSections", resourceCulture);
            }
        }
        
        public static string ComStationChangedWarning {
            get {
                return ResourceManager.GetString("ComStationChangedWarning", resourceCulture);
            }
        }
        
        public static string DeviceNumberIsInvalid {
            get {
                return ResourceManager.GetString("DeviceNumberIsInvalid", resourceCulture);
            }
        }
        
        public static string LengthIsOutOfRange {
            get {
                return ResourceManager.GetString("LengthIsOutOfRange", resourceCulture);
            }
        }
        
        public static string ParamMappingExceedsLimit {
            get {
                return ResourceManager.GetString("ParamMappingExceedsLimit", resourceCulture);
            }
        }
        
        public static string ParameterCannotEmpty {
            get {
                return ResourceManager.GetString("ParameterCannotEmpty", resourceCulture);
            }
        }
        
        public static string ParameterInvalidChar {
            get {
                return ResourceManager.GetString("ParameterInvalidChar", resourceCulture);
            }
        }
        
        public static string PlcLabelCannotEmpty {
            get {
                return ResourceManager.GetString("PlcLabelCannotEmpty", resourceCulture);
            }
        }
        
        public static string RangeWithDescription {
            get {
                return ResourceManager.GetString("RangeWithDescription", resourceCulture);
            }
        }
        
        public static string FailedToLoadFile {
            get {
                return ResourceManager.GetString("FailedToLoadFile", resourceCulture);
            }
        }
        
        public static string FailedToSaveFile {
            get {
                return ResourceManager.GetString("FailedToSaveFile", resourceCulture);
            }
        }
        
        public static string FailedToCreateFile {
            get {
                return ResourceManager.GetString("FailedToCreateFile", resourceCulture);
            }
        }
        
        public static string FileFail {
            get {
                return ResourceManager.GetString("FileFail", resourceCulture);
            }
        }
        
        public static string WrongCpuValue {
            get {
                return ResourceManager.GetString("WrongCpuValue", resourceCulture);
            }
        }
        
        public static string WrongFileFormat {
            get {
                return ResourceManager.GetString("WrongFileFormat", resourceCulture);
            }
        }
        
        public static string AddModuleToMainRackInRedundantModeError {
            get {
                return ResourceManager.GetString("AddModuleToMainRackInRedundantModeError", resourceCulture);
            }
        }
        
        public static string AddModuleToSlotFail {
            get {
                return ResourceManager.GetString("AddModuleToSlotFail", resourceCulture);
            }
        }
        
        public static string AddRackErrorInRedundantMode {
            get {
                return ResourceManager.GetString("AddRackErrorInRedundantMode", resourceCulture);
            }
        }
        
        public static string CannotFindDdfParam {
            get {
                return ResourceManager.GetString("CannotFindDdfParam", resourceCulture);
            }
        }
        
        public static string CpuGroup {
            get {
                return ResourceManager.GetString("CpuGroup", resourceCulture);
            }
        }
        
        public static string CpuParameterRestoredToDefault_CannotLoadFile {
            get {
                return ResourceManager.GetString("CpuParameterRestoredToDefault_CannotLoadFile", resourceCulture);
            }
        }
        
        public static string DeviceNotBeAdded {
            get {
                return ResourceManager.GetString("DeviceNotBeAdded", resourceCulture);
            }
        }
        
        public static string FailRecoveryOfflineSetting {
            get {
                return ResourceManager.GetString("FailRecoveryOfflineSetting", resourceCulture);
            }
        }
        
        public static string FailedToLoadAhRack {
            get {
                return ResourceManager.GetString("FailedToLoadAhRack", resourceCulture);
            }
        }
        
        public static string FailedToLoadCpuParameters {
            get {
                return ResourceManager.GetString("FailedToLoadCpuParameters", resourceCulture);
            }
        }
        
        public static string FailedToLoadModule {
            get {
                return ResourceManager.GetString("FailedToLoadModule", resourceCulture);
            }
        }
        
        public static string FailedToLoadOldHwProjectFiles {
            get {
                return ResourceManager.GetString("FailedToLoadOldHwProjectFiles", resourceCulture);
            }
        }
        
        public static string FailedToLoadPowerModule {
            get {
                return ResourceManager.GetString("FailedToLoadPowerModule", resourceCulture);
            }
        }
        
        public static string GroupName {
            get {
                return ResourceManager.GetString("GroupName", resourceCulture);
            }
        }
        
        public static string LimitRackEmcModuleQuantity {
            get {
                return ResourceManager.GetString("LimitRackEmcModuleQuantity", resourceCulture);
            }
        }
        
        public static string LimitRackNioModuleQuantity {
            get {
                return ResourceManager.GetString("LimitRackNioModuleQuantity", resourceCulture);
            }
        }
        
        public static string LoadMasterDataExchangeFailed {
            get {
                return ResourceManager.GetString("LoadMasterDataExchangeFailed", resourceCulture);
            }
        }
        
        public static string LoadModuleDataExchangeFailed {
            get {
                return ResourceManager.GetString("LoadModuleDataExchangeFailed", resourceCulture);
            }
        }
        
        public static string LoadPowerDataFailed {
            get {
                return ResourceManager.GetString("LoadPowerDataFailed", resourceCulture);
            }
        }
        
        public static string LostSomeFunctionBecauseFirmwareVersionIsOlderThanDdfVersion {
            get {
                return ResourceManager.GetString("LostSomeFunctionBecauseFirmwareVersionIsOlderThanDdfVersion", resourceCulture);
            }
        }
        
        public static string MainPortNotMappingIoddFile {
            get {
                return ResourceManager.GetString("MainPortNotMappingIoddFile", resourceCulture);
            }
        }
        
        public static string ModuleCanOnlyBePlacedInTheMainGroup {
            get {
                return ResourceManager.GetString("ModuleCanOnlyBePlacedInTheMainGroup", resourceCulture);
            }
        }
        
        public static string ModuleCanOnlyBePlacedInTheMainGroupWithDeviceName {
            get {
                return ResourceManager.GetString("ModuleCanOnlyBePlacedInTheMainGroupWithDeviceName", resourceCulture);
            }
        }
        
        public static string ModuleCanOnlyBePlacedInTheRemoteGroup {
            get {
                return ResourceManager.GetString("ModuleCanOnlyBePlacedInTheRemoteGroup", resourceCulture);
            }
        }
        
        public static string ModuleCanOnlyBePlacedInTheRemoteGroupWithDeviceName {
            get {
                return ResourceManager.GetString("ModuleCanOnlyBePlacedInTheRemoteGroupWithDeviceName", resourceCulture);
            }
        }
        
        public static string MoveModuleFail {
            get {
                return ResourceManager.GetString("MoveModuleFail", resourceCulture);
            }
        }
        
        public static string NotSupportDevice {
            get {
                return ResourceManager.GetString("NotSupportDevice", resourceCulture);
            }
        }
        
        public static string OverMaxLogTableCount {
            get {
                return ResourceManager.GetString("OverMaxLogTableCount", resourceCulture);
            }
        }
        
        public static string PasteCutModuleFail {
            get {
                return ResourceManager.GetString("PasteCutModuleFail", resourceCulture);
            }
        }
        
        public static string RTUPortNotMappingIoddFile {
            get {
                return ResourceManager.GetString("RTUPortNotMappingIoddFile", resourceCulture);
            }
        }
        
        public static string Rack {
            get {
                return ResourceManager.GetString("Rack", resourceCulture);
            }
        }
        
        public static string RealVersion_Format {
            get {
                return ResourceManager.GetString("RealVersion_Format", resourceCulture);
            }
        }
        
        public static string RemoveModuleFail {
            get {
                return ResourceManager.GetString("RemoveModuleFail", resourceCulture);
            }
        }
        
        public static string ReplaceRackSlotLessThen {
            get {
                return ResourceManager.GetString("ReplaceRackSlotLessThen", resourceCulture);
            }
        }
        
        public static string ReplaceRackSure {
            get {
                return ResourceManager.GetString("ReplaceRackSure", resourceCulture);
            }
        }
        
        public static string SlotIsNotAvailable {
            get {
                return ResourceManager.GetString("SlotIsNotAvailable", resourceCulture);
            }
        }
        
        public static string TheLeftSideNumberOfModulesIsOutOfLimit {
            get {
                return ResourceManager.GetString("TheLeftSideNumberOfModulesIsOutOfLimit", resourceCulture);
            }
        }
        
        public static string TheRightSideNumberOfModulesIsOutOfLimit {
            get {
                return ResourceManager.GetString("TheRightSideNumberOfModulesIsOutOfLimit", resourceCulture);
            }
        }
        
        public static string UnknownDeviceInfo {
            get {
                return ResourceManager.GetString("UnknownDeviceInfo", resourceCulture);
            }
        }
        
        public static string UnknownDeviceNameInfo {
            get {
                return ResourceManager.GetString("UnknownDeviceNameInfo", resourceCulture);
            }
        }
        
        public static string UnknownDeviceType {
            get {
                return ResourceManager.GetString("UnknownDeviceType", resourceCulture);
            }
        }
        
        public static string UnsupportedVersion {
            get {
                return ResourceManager.GetString("UnsupportedVersion", resourceCulture);
            }
        }
        
        public static string PasswordRequired {
            get {
                return ResourceManager.GetString("PasswordRequired", resourceCulture);
            }
        }
        
        public static string ImplementTagResult {
            get {
                return ResourceManager.GetString("ImplementTagResult", resourceCulture);
            }
        }
        
        public static string ModuleParameterNotScannedBecauseFirmwareIsTooOld {
            get {
                return ResourceManager.GetString("ModuleParameterNotScannedBecauseFirmwareIsTooOld", resourceCulture);
            }
        }
        
        public static string CannotFindAnyAdapter {
            get {
                return ResourceManager.GetString("CannotFindAnyAdapter", resourceCulture);
            }
        }
        
        public static string CannotFindEipUserDefineName {
            get {
                return ResourceManager.GetString("CannotFindEipUserDefineName", resourceCulture);
            }
        }
        
        public static string CannotUploadModuleParameterFromEipRtu_Format {
            get {
                return ResourceManager.GetString("CannotUploadModuleParameterFromEipRtu_Format", resourceCulture);
            }
        }
        
        public static string DataExchangeNotSupportEipTag {
            get {
                return ResourceManager.GetString("DataExchangeNotSupportEipTag", resourceCulture);
            }
        }
        
        public static string DonotSetSameNetworkBusName {
            get {
                return ResourceManager.GetString("DonotSetSameNetworkBusName", resourceCulture);
            }
        }
        
        public static string EIP_Scan_AdapterNotSpecified {
            get {
                return ResourceManager.GetString("EIP_Scan_AdapterNotSpecified", resourceCulture);
            }
        }
        
        public static string EIP_Scan_CannotFindAdapter {
            get {
                return ResourceManager.GetString("EIP_Scan_CannotFindAdapter", resourceCulture);
            }
        }
        
        public static string EIP_SlaveNameTooLong {
            get {
                return ResourceManager.GetString("EIP_SlaveNameTooLong", resourceCulture);
            }
        }
        
        public static string EipCannotFindCorrespondConnection {
            get {
                return ResourceManager.GetString("EipCannotFindCorrespondConnection", resourceCulture);
            }
        }
        
        public static string EipEdsFileNotFound {
            get {
                return ResourceManager.GetString("EipEdsFileNotFound", resourceCulture);
            }
        }
        
        public static string EipEnterWordMoreThanMaxLength {
            get {
                return ResourceManager.GetString("EipEnterWordMoreThanMaxLength", resourceCulture);
            }
        }
        
        public static string EipLocalAddressTypeNotSupport {
            get {
                return ResourceManager.GetString("EipLocalAddressTypeNotSupport", resourceCulture);
            }
        }
        
        public static string EipSameIpAddr {
            get {
                return ResourceManager.GetString("EipSameIpAddr", resourceCulture);
            }
        }
        
        public static string EipSameModuleName {
            get {
                return ResourceManager.GetString("EipSameModuleName", resourceCulture);
            }
        }
        
        public static string Eip_Download_PpsOverLimitWarning {
            get {
                return ResourceManager.GetString("Eip_Download_PpsOverLimitWarning", resourceCulture);
            }
        }
        
        public static string Eip_UploadWarning_ScmParam {
            get {
                return ResourceManager.GetString("Eip_UploadWarning_ScmParam", resourceCulture);
            }
        }
        
        public static string ErrorNoConnectionManager {
            get {
                return ResourceManager.GetString("ErrorNoConnectionManager", resourceCulture);
            }
        }
        
        public static string ErrorNoIspTagWithTagConnectionOnly {
            get {
                return ResourceManager.GetString("ErrorNoIspTagWithTagConnectionOnly", resourceCulture);
            }
        }
        
        public static string ErrorPortConnectToSameNetworkForSameModule {
            get {
                return ResourceManager.GetString("ErrorPortConnectToSameNetworkForSameModule", resourceCulture);
            }
        }
        
        public static string ErrorSameIpExistInNetwork {
            get {
                return ResourceManager.GetString("ErrorSameIpExistInNetwork", resourceCulture);
            }
        }
        
        public static string InvalidCommunicationSetting {
            get {
                return ResourceManager.GetString("InvalidCommunicationSetting", resourceCulture);
            }
        }
        
        public static string IpAddressInvalid {
            get {
                return ResourceManager.GetString("IpAddressInvalid", resourceCulture);
            }
        }
        
        public static string LCNotFoundDevice {
            get {
                return ResourceManager.GetString("LCNotFoundDevice", resourceCulture);
            }
        }
        
        public static string LCVersionNotFound {
            get {
                return ResourceManager.GetString("LCVersionNotFound", resourceCulture);
            }
        }
        
        public static string NetworkSettingError {
            get {
                return ResourceManager.GetString("NetworkSettingError", resourceCulture);
            }
        }
        
        public static string SetIpAddrFailed {
            get {
                return ResourceManager.GetString("SetIpAddrFailed", resourceCulture);
            }
        }
        
        public static string SetModuleUserDefinedNameFailed {
            get {
                return ResourceManager.GetString("SetModuleUserDefinedNameFailed", resourceCulture);
            }
        }
        
        public static string SetNetworkBusNameFailed {
            get {
                return ResourceManager.GetString("SetNetworkBusNameFailed", resourceCulture);
            }
        }
        public static string FailedToAddModule {
            get {
                return ResourceManager.GetString("FailedToAddModule", resourceCulture);
            }
        }
        
        public static string CancelDownload {
            get {
                return ResourceManager.GetString("CancelDownload", resourceCulture);
            }
        }
        
        public static string CancelUpload {
            get {
                return ResourceManager.GetString("CancelUpload", resourceCulture);
            }
        }
        
        public static string CannotFindCoEObjectDictionary {
            get {
                return ResourceManager.GetString("CannotFindCoEObjectDictionary", resourceCulture);
            }
        }
        
        public static string CannotFindSlave {
            get {
                return ResourceManager.GetString("CannotFindSlave", resourceCulture);
            }
        }
        
        public static string CannotFindSlaveAddress {
            get {
                return ResourceManager.GetString("CannotFindSlaveAddress", resourceCulture);
            }
        }
        
        public static string CannotRestoreECATAndRetryCommunication {
            get {
                return ResourceManager.GetString("CannotRestoreECATAndRetryCommunication", resourceCulture);
            }
        }
        
        public static string DownloadCoEObjectDictionaryFailed {
            get {
                return ResourceManager.GetString("DownloadCoEObjectDictionaryFailed", resourceCulture);
            }
        }
        
        public static string DownloadCompleted {
            get {
                return ResourceManager.GetString("DownloadCompleted", resourceCulture);
            }
        }
        
        public static string DownloadFailed {
            get {
                return ResourceManager.GetString("DownloadFailed", resourceCulture);
            }
        }
        
        public static string DownloadingCoeObjectDictionary {
            get {
                return ResourceManager.GetString("DownloadingCoeObjectDictionary", resourceCulture);
            }
        }
        
        public static string ECAT_CannotExportProject {
            get {
                return ResourceManager.GetString("ECAT_CannotExportProject", resourceCulture);
            }
        }
        
        public static string ECAT_CannotResolveUploadData {
            get {
                return ResourceManager.GetString("ECAT_CannotResolveUploadData", resourceCulture);
            }
        }
        
        public static string ECAT_CannotResolveUploadData_Format {
            get {
                return ResourceManager.GetString("ECAT_CannotResolveUploadData_Format", resourceCulture);
            }
        }
        
        public static string ECAT_CompressEniFailed_Format {
            get {
                return ResourceManager.GetString("ECAT_CompressEniFailed_Format", resourceCulture);
            }
        }
        
        public static string ECAT_CompressProjectFailed_Format {
            get {
                return ResourceManager.GetString("ECAT_CompressProjectFailed_Format", resourceCulture);
            }
        }
        
        public static string ECAT_DecompressProjectFailed {
            get {
                return ResourceManager.GetString("ECAT_DecompressProjectFailed", resourceCulture);
            }
        }
        
        public static string ECAT_DecompressProjectFailed_Format {
            get {
                return ResourceManager.GetString("ECAT_DecompressProjectFailed_Format", resourceCulture);
            }
        }
        
        public static string ECAT_DownloadSizeTooLarge {
            get {
                return ResourceManager.GetString("ECAT_DownloadSizeTooLarge", resourceCulture);
            }
        }
        
        public static string ECAT_Eni_CannotCreateEbiDir {
            get {
                return ResourceManager.GetString("ECAT_Eni_CannotCreateEbiDir", resourceCulture);
            }
        }
        
        public static string ECAT_Eni_OutputEbiFailed_Format {
            get {
                return ResourceManager.GetString("ECAT_Eni_OutputEbiFailed_Format", resourceCulture);
            }
        }
        
        public static string ECAT_Eni_ReinstallEsi {
            get {
                return ResourceManager.GetString("ECAT_Eni_ReinstallEsi", resourceCulture);
            }
        }
        
        public static string ECAT_UploadProjectUnknownFormat {
            get {
                return ResourceManager.GetString("ECAT_UploadProjectUnknownFormat", resourceCulture);
            }
        }
        
        public static string ESIIdentifications {
            get {
                return ResourceManager.GetString("ESIIdentifications", resourceCulture);
            }
        }
        
        public static string EcatUnknownMasterDevice {
            get {
                return ResourceManager.GetString("EcatUnknownMasterDevice", resourceCulture);
            }
        }
        
        public static string FileNotExist {
            get {
                return ResourceManager.GetString("FileNotExist", resourceCulture);
            }
        }
        
        public static string GetTypeOfCoEObjectDictionaryFailed {
            get {
                return ResourceManager.GetString("GetTypeOfCoEObjectDictionaryFailed", resourceCulture);
            }
        }
        
        public static string GetValueOfCoEObjectDictionaryFailed {
            get {
                return ResourceManager.GetString("GetValueOfCoEObjectDictionaryFailed", resourceCulture);
            }
        }
        
        public static string NoAnyItemToDownload {
            get {
                return ResourceManager.GetString("NoAnyItemToDownload", resourceCulture);
            }
        }
        
        public static string NotSupportDisableSlaves {
            get {
                return ResourceManager.GetString("NotSupportDisableSlaves", resourceCulture);
            }
        }
        
        public static string NotSupportDownloadEmptyProject {
            get {
                return ResourceManager.GetString("NotSupportDownloadEmptyProject", resourceCulture);
            }
        }
        
        public static string SetCoEObjectDictionaryValueFailed {
            get {
                return ResourceManager.GetString("SetCoEObjectDictionaryValueFailed", resourceCulture);
            }
        }
        
        public static string UploadCompleted {
            get {
                return ResourceManager.GetString("UploadCompleted", resourceCulture);
            }
        }
        
        public static string UploadFailed {
            get {
                return ResourceManager.GetString("UploadFailed", resourceCulture);
            }
        }
        
        public static string UploadValueOfCoEObjectDictionaryFailed {
            get {
                return ResourceManager.GetString("UploadValueOfCoEObjectDictionaryFailed", resourceCulture);
            }
        }
        
        public static string UploadingCoeObjectDictionary {
            get {
                return ResourceManager.GetString("UploadingCoeObjectDictionary", resourceCulture);
            }
        }
        
        public static string NoItem {
            get {
                return ResourceManager.GetString("NoItem", resourceCulture);
            }
        }
        public static string SearchingDevices {
            get {
                return ResourceManager.GetString("SearchingDevices", resourceCulture);
            }
        }
        public static string UnableToFindAnyModule {
            get {
                return ResourceManager.GetString("UnableToFindAnyModule", resourceCulture);
            }
        }
        public static string SetDefaultConfirm {
            get {
                return ResourceManager.GetString("SetDefaultConfirm", resourceCulture);
            }
        }
        public static string PleaseUpdateCOMMGR {
            get {
                return ResourceManager.GetString("PleaseUpdateCOMMGR", resourceCulture);
            }
        }
        public static string OpenCommgrFailed {
            get {
                return ResourceManager.GetString("OpenCommgrFailed", resourceCulture);
            }
        }
        public static string ConfirmLanguageChange {
            get {
                return ResourceManager.GetString("ConfirmLanguageChange", resourceCulture);
            }
        }
        public static string PleaseWait {
            get {
                return ResourceManager.GetString("PleaseWait", resourceCulture);
            }
        }
    }
}

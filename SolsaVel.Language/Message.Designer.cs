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
        
        public static string AlreadyConnectedToEipBus {
            get {
                return ResourceManager.GetString("AlreadyConnectedToEipBus", resourceCulture);
            }
        }

        public static string CONNECT_FAIL {
            get {
                return ResourceManager.GetString("CONNECT_FAIL", resourceCulture);
            }
        }

        public static string EIPTheoreticalRateSuggest {
            get {
                return ResourceManager.GetString("EIPTheoreticalRateSuggest", resourceCulture);
            }
        }

        public static string RemoveEipNodeConfirm {
            get {
                return ResourceManager.GetString("RemoveEipNodeConfirm", resourceCulture);
            }
        }

        public static string ALL_DONE {
            get {
                return ResourceManager.GetString("ALL_DONE", resourceCulture);
            }
        }

        public static string AhCpu5X1CannotBeOdd {
            get {
                return ResourceManager.GetString("AhCpu5X1CannotBeOdd", resourceCulture);
            }
        }

        public static string AsRtuIpChanged {
            get {
                return ResourceManager.GetString("AsRtuIpChanged", resourceCulture);
            }
        }

        public static string CompatibleEdsFileIsUsed {
            get {
                return ResourceManager.GetString("CompatibleEdsFileIsUsed", resourceCulture);
            }
        }

        public static string ConfirmToRemoveSlaves {
            get {
                return ResourceManager.GetString("ConfirmToRemoveSlaves", resourceCulture);
            }
        }

        public static string Device {
            get {
                return ResourceManager.GetString("Device", resourceCulture);
            }
        }

        public static string DeviceParameter {
            get {
                return ResourceManager.GetString("DeviceParameter", resourceCulture);
            }
        }

        public static string DonotChangeMasterNodeIpAddr {
            get {
                return ResourceManager.GetString("DonotChangeMasterNodeIpAddr", resourceCulture);
            }
        }

        public static string DonotChangeScannerName {
            get {
                return ResourceManager.GetString("DonotChangeScannerName", resourceCulture);
            }
        }

        public static string DownloadHwGeneralFail {
            get {
                return ResourceManager.GetString("DownloadHwGeneralFail", resourceCulture);
            }
        }

        public static string DownloadingEipDataExchange {
            get {
                return ResourceManager.GetString("DownloadingEipDataExchange", resourceCulture);
            }
        }

        public static string EIP_Download_NoTasksToPerform {
            get {
                return ResourceManager.GetString("EIP_Download_NoTasksToPerform", resourceCulture);
            }
        }

        public static string EipDuplicateIpAddr {
            get {
                return ResourceManager.GetString("EipDuplicateIpAddr", resourceCulture);
            }
        }

        public static string EipSameSpeIpAddr {
            get {
                return ResourceManager.GetString("EipSameSpeIpAddr", resourceCulture);
            }
        }

        public static string Eip_CanRtuAndEipRtuCannotCoexist {
            get {
                return ResourceManager.GetString("Eip_CanRtuAndEipRtuCannotCoexist", resourceCulture);
            }
        }

        public static string Eip_CannotDownloadParameters_Format {
            get {
                return ResourceManager.GetString("Eip_CannotDownloadParameters_Format", resourceCulture);
            }
        }

        public static string Eip_ScanningRtuModules {
            get {
                return ResourceManager.GetString("Eip_ScanningRtuModules", resourceCulture);
            }
        }

        public static string Eip_ScanningRtuModules_Failed {
            get {
                return ResourceManager.GetString("Eip_ScanningRtuModules_Failed", resourceCulture);
            }
        }

        public static string EnterNewIPAddr {
            get {
                return ResourceManager.GetString("EnterNewIPAddr", resourceCulture);
            }
        }

        public static string EnterNewName {
            get {
                return ResourceManager.GetString("EnterNewName", resourceCulture);
            }
        }

        public static string ExternalSoftRequiresCommgrSetting {
            get {
                return ResourceManager.GetString("ExternalSoftRequiresCommgrSetting", resourceCulture);
            }
        }

        public static string NO_COMMUNICATION_MANAGER {
            get {
                return ResourceManager.GetString("NO_COMMUNICATION_MANAGER", resourceCulture);
            }
        }

        public static string OnlineNoMatchAskEipDownload {
            get {
                return ResourceManager.GetString("OnlineNoMatchAskEipDownload", resourceCulture);
            }
        }

        public static string ReDownloadSuccess {
            get {
                return ResourceManager.GetString("ReDownloadSuccess", resourceCulture);
            }
        }

        public static string RemoveEipBusorConnectionConfirm {
            get {
                return ResourceManager.GetString("RemoveEipBusorConnectionConfirm", resourceCulture);
            }
        }

        public static string SAME_IP {
            get {
                return ResourceManager.GetString("SAME_IP", resourceCulture);
            }
        }

        public static string SelectEthernetDriverToCommunication {
            get {
                return ResourceManager.GetString("SelectEthernetDriverToCommunication", resourceCulture);
            }
        }

        public static string UpdateFailed {
            get {
                return ResourceManager.GetString("UpdateFailed", resourceCulture);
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
        public static string AsPs02aNeedExtraPowerSupply {
            get {
                return ResourceManager.GetString("AsPs02aNeedExtraPowerSupply", resourceCulture);
            }
        }
        
        public static string NameDuplicate {
            get {
                return ResourceManager.GetString("NameDuplicate", resourceCulture);
            }
        }
        
        public static string PowerConsumptionOverLimit_AS_Series {
            get {
                return ResourceManager.GetString("PowerConsumptionOverLimit_AS_Series", resourceCulture);
            }
        }
        
        public static string PowerConsumptionOverSupply {
            get {
                return ResourceManager.GetString("PowerConsumptionOverSupply", resourceCulture);
            }
        }
        
        public static string Input {
            get {
                return ResourceManager.GetString("Input", resourceCulture);
            }
        }
        
        public static string Output {
            get {
                return ResourceManager.GetString("Output", resourceCulture);
            }
        }
        
        public static string DownloadingHWconfiguration {
            get {
                return ResourceManager.GetString("DownloadingHWconfiguration", resourceCulture);
            }
        }
        
        public static string OnlineNoMatchAskDownload {
            get {
                return ResourceManager.GetString("OnlineNoMatchAskDownload", resourceCulture);
            }
        }
        
        public static string ConfirmIFDUpload {
            get {
                return ResourceManager.GetString("ConfirmIFDUpload", resourceCulture);
            }
        }
        

        public static string CannotRestoreECAT {
            get {
                return ResourceManager.GetString("CannotRestoreECAT", resourceCulture);
            }
        }

        public static string ECAT_ESI_Adds_Failed_Format {
            get {
                return ResourceManager.GetString("ECAT_ESI_Adds_Failed_Format", resourceCulture);
            }
        }

        public static string ECAT_PDO_REMOVE_WARNING {
            get {
                return ResourceManager.GetString("ECAT_PDO_REMOVE_WARNING", resourceCulture);
            }
        }

        public static string Network_TryRestoreCoEFromProject_Format {
            get {
                return ResourceManager.GetString("Network_TryRestoreCoEFromProject_Format", resourceCulture);
            }
        }

        public static string Network_TryRestoreEoEFromProject_Format {
            get {
                return ResourceManager.GetString("Network_TryRestoreEoEFromProject_Format", resourceCulture);
            }
        }
        public static string AreYouSureToCancelHotConnectGroup {
            get {
                return ResourceManager.GetString("AreYouSureToCancelHotConnectGroup", resourceCulture);
            }
        }
        
        public static string AutoFillSymbol {
            get {
                return ResourceManager.GetString("AutoFillSymbol", resourceCulture);
            }
        }
        
        public static string BOP_NameShouldNotBeEmpty {
            get {
                return ResourceManager.GetString("BOP_NameShouldNotBeEmpty", resourceCulture);
            }
        }
        
        public static string CheckedDownloadItemsError {
            get {
                return ResourceManager.GetString("CheckedDownloadItemsError", resourceCulture);
            }
        }
        
        public static string CheckedUploadItemsError {
            get {
                return ResourceManager.GetString("CheckedUploadItemsError", resourceCulture);
            }
        }
        
        public static string ClearAllSymbol {
            get {
                return ResourceManager.GetString("ClearAllSymbol", resourceCulture);
            }
        }
        
        public static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        
        public static string ConfirmToRemoveEcatSlaves {
            get {
                return ResourceManager.GetString("ConfirmToRemoveEcatSlaves", resourceCulture);
            }
        }
        
        public static string ECAT_InvalidBitLength {
            get {
                return ResourceManager.GetString("ECAT_InvalidBitLength", resourceCulture);
            }
        }
        
        public static string ESIModuleIdentifications {
            get {
                return ResourceManager.GetString("ESIModuleIdentifications", resourceCulture);
            }
        }
        
        public static string EcatCandidatesEmpty {
            get {
                return ResourceManager.GetString("EcatCandidatesEmpty", resourceCulture);
            }
        }
        
        public static string EcatDisableSlave {
            get {
                return ResourceManager.GetString("EcatDisableSlave", resourceCulture);
            }
        }
        
        public static string EcatDisableSlaveWhileDownload {
            get {
                return ResourceManager.GetString("EcatDisableSlaveWhileDownload", resourceCulture);
            }
        }
        
        public static string PleaseCheckAnyActionItem {
            get {
                return ResourceManager.GetString("PleaseCheckAnyActionItem", resourceCulture);
            }
        }
        
        public static string RemoveModule {
            get {
                return ResourceManager.GetString("RemoveModule", resourceCulture);
            }
        }
        
        public static string ReplaceModuleConfrim {
            get {
                return ResourceManager.GetString("ReplaceModuleConfrim", resourceCulture);
            }
        }
        
            public static string AreYouSureToContinue {
            get {
                return ResourceManager.GetString("AreYouSureToContinue", resourceCulture);
            }
        }
        
        public static string AsSeriesIoScanConfirm {
            get {
                return ResourceManager.GetString("AsSeriesIoScanConfirm", resourceCulture);
            }
        }
        
        public static string ChangeSuccess {
            get {
                return ResourceManager.GetString("ChangeSuccess", resourceCulture);
            }
        }
        
        public static string CleanDeviceView {
            get {
                return ResourceManager.GetString("CleanDeviceView", resourceCulture);
            }
        }
        
        public static string ConfirmUpload {
            get {
                return ResourceManager.GetString("ConfirmUpload", resourceCulture);
            }
        }
        
        public static string DownloadWhenManualFlags {
            get {
                return ResourceManager.GetString("DownloadWhenManualFlags", resourceCulture);
            }
        }
        
        public static string DownloadingIOLinkConfiguration {
            get {
                return ResourceManager.GetString("DownloadingIOLinkConfiguration", resourceCulture);
            }
        }
        
        public static string HasBeenResetToDefault {
            get {
                return ResourceManager.GetString("HasBeenResetToDefault", resourceCulture);
            }
        }
        
        public static string IODDRWCancel {
            get {
                return ResourceManager.GetString("IODDRWCancel", resourceCulture);
            }
        }
        
        public static string IOLinkParameterValueIsUnknown {
            get {
                return ResourceManager.GetString("IOLinkParameterValueIsUnknown", resourceCulture);
            }
        }
        
        public static string InputOutputDeviceRearrangeCompleted {
            get {
                return ResourceManager.GetString("InputOutputDeviceRearrangeCompleted", resourceCulture);
            }
        }
        
        public static string NewFileDeviceViewConfirm {
            get {
                return ResourceManager.GetString("NewFileDeviceViewConfirm", resourceCulture);
            }
        }
        
        public static string OnlineWhenManualFlags {
            get {
                return ResourceManager.GetString("OnlineWhenManualFlags", resourceCulture);
            }
        }
        
        public static string OpcuaTrustListIsEmpty {
            get {
                return ResourceManager.GetString("OpcuaTrustListIsEmpty", resourceCulture);
            }
        }
        
        public static string ParameterKept {
            get {
                return ResourceManager.GetString("ParameterKept", resourceCulture);
            }
        }
        
        public static string ReadAllParameter {
            get {
                return ResourceManager.GetString("ReadAllParameter", resourceCulture);
            }
        }
        
        public static string RemoveStationConfirm {
            get {
                return ResourceManager.GetString("RemoveStationConfirm", resourceCulture);
            }
        }
        
        public static string RemoveModuleConfirm {
            get {
                return ResourceManager.GetString("RemoveModuleConfirm", resourceCulture);
            }
        }
        
        public static string ResetInProgress {
            get {
                return ResourceManager.GetString("ResetInProgress", resourceCulture);
            }
        }
        
        public static string ResetIoddParameterToDefault {
            get {
                return ResourceManager.GetString("ResetIoddParameterToDefault", resourceCulture);
            }
        }
        
        public static string ResetOpcuaCertificate {
            get {
                return ResourceManager.GetString("ResetOpcuaCertificate", resourceCulture);
            }
        }
        
        public static string ResetToFactory {
            get {
                return ResourceManager.GetString("ResetToFactory", resourceCulture);
            }
        }
        
        public static string ScanWhenManualFlagsConfirm {
            get {
                return ResourceManager.GetString("ScanWhenManualFlagsConfirm", resourceCulture);
            }
        }
        
        public static string SetCpuRun {
            get {
                return ResourceManager.GetString("SetCpuRun", resourceCulture);
            }
        }
        
        public static string SetCpuRunFail {
            get {
                return ResourceManager.GetString("SetCpuRunFail", resourceCulture);
            }
        }
        
        public static string SetCpuStop {
            get {
                return ResourceManager.GetString("SetCpuStop", resourceCulture);
            }
        }
        
        public static string SetCpuStopFail {
            get {
                return ResourceManager.GetString("SetCpuStopFail", resourceCulture);
            }
        }
        
        public static string SimulatorNotSupport {
            get {
                return ResourceManager.GetString("SimulatorNotSupport", resourceCulture);
            }
        }
        
        public static string TheAddressWillBeRearrange {
            get {
                return ResourceManager.GetString("TheAddressWillBeRearrange", resourceCulture);
            }
        }
        
        public static string WaitMinute {
            get {
                return ResourceManager.GetString("WaitMinute", resourceCulture);
            }
        }
        
        public static string WaitOffline {
            get {
                return ResourceManager.GetString("WaitOffline", resourceCulture);
            }
        }
        
        public static string WaitOnline {
            get {
                return ResourceManager.GetString("WaitOnline", resourceCulture);
            }
        }
        
        public static string WaitReadFirmwareVersion {
            get {
                return ResourceManager.GetString("WaitReadFirmwareVersion", resourceCulture);
            }
        }
        
        public static string WaitReadModuleLayout {
            get {
                return ResourceManager.GetString("WaitReadModuleLayout", resourceCulture);
            }
        }
        
        public static string WriteAllParameter {
            get {
                return ResourceManager.GetString("WriteAllParameter", resourceCulture);
            }
        }
        
        public static string AtLeastTransition {
            get {
                return ResourceManager.GetString("AtLeastTransition", resourceCulture);
            }
        }
        
        public static string COMMENT {
            get {
                return ResourceManager.GetString("COMMENT", resourceCulture);
            }
        }
        
        public static string DuplicateIndex {
            get {
                return ResourceManager.GetString("DuplicateIndex", resourceCulture);
            }
        }
        
        public static string EXPORT_IO_MAPPING_FILE {
            get {
                return ResourceManager.GetString("EXPORT_IO_MAPPING_FILE", resourceCulture);
            }
        }
        
        public static string ErrorSymbol {
            get {
                return ResourceManager.GetString("ErrorSymbol", resourceCulture);
            }
        }
        
        public static string ErrorSymbolForIOMapping {
            get {
                return ResourceManager.GetString("ErrorSymbolForIOMapping", resourceCulture);
            }
        }
        
        public static string FILE_FORMAT_ERROR {
            get {
                return ResourceManager.GetString("FILE_FORMAT_ERROR", resourceCulture);
            }
        }
        
        public static string FILE_OPEN_EXCEPTION {
            get {
                return ResourceManager.GetString("FILE_OPEN_EXCEPTION", resourceCulture);
            }
        }
        
        public static string IMPORT_IO_MAPPING_FILE {
            get {
                return ResourceManager.GetString("IMPORT_IO_MAPPING_FILE", resourceCulture);
            }
        }
        
        public static string KEY_DUPLICATE {
            get {
                return ResourceManager.GetString("KEY_DUPLICATE", resourceCulture);
            }
        }
        
        public static string KEY_NAME_MISMATCH {
            get {
                return ResourceManager.GetString("KEY_NAME_MISMATCH", resourceCulture);
            }
        }
        
        public static string NAME {
            get {
                return ResourceManager.GetString("NAME", resourceCulture);
            }
        }
        
        public static string SYMBOL {
            get {
                return ResourceManager.GetString("SYMBOL", resourceCulture);
            }
        }
        
        public static string SYMBOL_DUPLICATE {
            get {
                return ResourceManager.GetString("SYMBOL_DUPLICATE", resourceCulture);
            }
        }
        
        public static string SYMBOL_FORMAT_ERROR {
            get {
                return ResourceManager.GetString("SYMBOL_FORMAT_ERROR", resourceCulture);
            }
        }
        
        public static string UnknownError {
            get {
                return ResourceManager.GetString("UnknownError", resourceCulture);
            }
        }
        
        public static string EdsHasNotImported {
            get {
                return ResourceManager.GetString("EdsHasNotImported", resourceCulture);
            }
        }
        
        public static string SetAllTag {
            get {
                return ResourceManager.GetString("SetAllTag", resourceCulture);
            }
        }
        
        public static string ClearAllTag {
            get {
                return ResourceManager.GetString("ClearAllTag", resourceCulture);
            }
        }
        
        public static string MessageTurnOffOnlineModeFirstToSwitchTab {
            get {
                return ResourceManager.GetString("MessageTurnOffOnlineModeFirstToSwitchTab", resourceCulture);
            }
        }
        
        public static string AhRackRightNoAvailableSlot {
            get {
                return ResourceManager.GetString("AhRackRightNoAvailableSlot", resourceCulture);
            }
        }
        
        public static string AhScanDefaultModuleParameter {
            get {
                return ResourceManager.GetString("AhScanDefaultModuleParameter", resourceCulture);
            }
        }
        
        public static string Dnp3DataPointSetOverlapsFollowing {
            get {
                return ResourceManager.GetString("Dnp3DataPointSetOverlapsFollowing", resourceCulture);
            }
        }
        
        public static string FwTooOldCannotGetLowPortStatus {
            get {
                return ResourceManager.GetString("FwTooOldCannotGetLowPortStatus", resourceCulture);
            }
        }
        
        public static string RackVersion {
            get {
                return ResourceManager.GetString("RackVersion", resourceCulture);
            }
        }
        
        public static string SetRunFail {
            get {
                return ResourceManager.GetString("SetRunFail", resourceCulture);
            }
        }
        
        public static string SetStopFail {
            get {
                return ResourceManager.GetString("SetStopFail", resourceCulture);
            }
        }
        
        public static string SlotAreadyHasModule {
            get {
                return ResourceManager.GetString("SlotAreadyHasModule", resourceCulture);
            }
        }
        
        public static string ConfirmToRemoveNetwork {
            get {
                return ResourceManager.GetString("ConfirmToRemoveNetwork", resourceCulture);
            }
        }
        
        public static string AddingStation {
            get {
                return ResourceManager.GetString("AddingStation", resourceCulture);
            }
        }
        
        public static string BoardCountError {
            get {
                return ResourceManager.GetString("BoardCountError", resourceCulture);
            }
        }
        
        public static string CableCountError {
            get {
                return ResourceManager.GetString("CableCountError", resourceCulture);
            }
        }
        
        public static string CheckClosePurchasingList {
            get {
                return ResourceManager.GetString("CheckClosePurchasingList", resourceCulture);
            }
        }
        
        public static string CheckSaveProject {
            get {
                return ResourceManager.GetString("CheckSaveProject", resourceCulture);
            }
        }
        
        public static string CloseOtherBuilder {
            get {
                return ResourceManager.GetString("CloseOtherBuilder", resourceCulture);
            }
        }
        
        public static string DirectoryDoesNotExist {
            get {
                return ResourceManager.GetString("DirectoryDoesNotExist", resourceCulture);
            }
        }
        
        public static string EdsFileIsMissing {
            get {
                return ResourceManager.GetString("EdsFileIsMissing", resourceCulture);
            }
        }
        
        public static string ExternalBundledSoftwareNotInstalled {
            get {
                return ResourceManager.GetString("ExternalBundledSoftwareNotInstalled", resourceCulture);
            }
        }
        
        public static string ExternalSoftwareNotInstalled {
            get {
                return ResourceManager.GetString("ExternalSoftwareNotInstalled", resourceCulture);
            }
        }
        
        public static string FloatingError {
            get {
                return ResourceManager.GetString("FloatingError", resourceCulture);
            }
        }
        
        public static string ForceDeviceClosingCheck {
            get {
                return ResourceManager.GetString("ForceDeviceClosingCheck", resourceCulture);
            }
        }
        
        public static string IoddHasBeenReload {
            get {
                return ResourceManager.GetString("IoddHasBeenReload", resourceCulture);
            }
        }
        
        public static string IsNeedPromptMessageForEnableDataExchange {
            get {
                return ResourceManager.GetString("IsNeedPromptMessageForEnableDataExchange", resourceCulture);
            }
        }
        
        public static string LoadProjectFail {
            get {
                return ResourceManager.GetString("LoadProjectFail", resourceCulture);
            }
        }
        
        public static string MessageTurnOffExternalSoftwareToCloseTab {
            get {
                return ResourceManager.GetString("MessageTurnOffExternalSoftwareToCloseTab", resourceCulture);
            }
        }
        
        public static string MessageTurnOffExternalSoftwareToSwitchTab {
            get {
                return ResourceManager.GetString("MessageTurnOffExternalSoftwareToSwitchTab", resourceCulture);
            }
        }
        
        public static string MessageTurnOffOnlineModeFirstToCloseTab {
            get {
                return ResourceManager.GetString("MessageTurnOffOnlineModeFirstToCloseTab", resourceCulture);
            }
        }
        
        public static string MultipleHwRunningAlarm {
            get {
                return ResourceManager.GetString("MultipleHwRunningAlarm", resourceCulture);
            }
        }
        
        public static string NeverSaveProject {
            get {
                return ResourceManager.GetString("NeverSaveProject", resourceCulture);
            }
        }
        
        public static string NeverSaveProjectBeforeOpenSoftware {
            get {
                return ResourceManager.GetString("NeverSaveProjectBeforeOpenSoftware", resourceCulture);
            }
        }
        
        public static string NotFoundProductManual {
            get {
                return ResourceManager.GetString("NotFoundProductManual", resourceCulture);
            }
        }
        
        public static string OnlineCannotClose {
            get {
                return ResourceManager.GetString("OnlineCannotClose", resourceCulture);
            }
        }
        
        public static string OperationNotSupportedByCommgrSimulator {
            get {
                return ResourceManager.GetString("OperationNotSupportedByCommgrSimulator", resourceCulture);
            }
        }
        
        public static string ProjectBeenModifedByOldSoftwareWarning {
            get {
                return ResourceManager.GetString("ProjectBeenModifedByOldSoftwareWarning", resourceCulture);
            }
        }
        
        public static string ProjectDirectory {
            get {
                return ResourceManager.GetString("ProjectDirectory", resourceCulture);
            }
        }
        
        public static string ProjectWillNotLoad {
            get {
                return ResourceManager.GetString("ProjectWillNotLoad", resourceCulture);
            }
        }
        
        public static string RemoveAllStationConfirm {
            get {
                return ResourceManager.GetString("RemoveAllStationConfirm", resourceCulture);
            }
        }
        
        public static string SaveBeforeOpenSoftware {
            get {
                return ResourceManager.GetString("SaveBeforeOpenSoftware", resourceCulture);
            }
        }
        
        public static string SaveSuccess {
            get {
                return ResourceManager.GetString("SaveSuccess", resourceCulture);
            }
        }
        
        public static string ScanningStation {
            get {
                return ResourceManager.GetString("ScanningStation", resourceCulture);
            }
        }
        
        public static string SelectEthernetDriver {
            get {
                return ResourceManager.GetString("SelectEthernetDriver", resourceCulture);
            }
        }
        
        public static string TestVersionLoad {
            get {
                return ResourceManager.GetString("TestVersionLoad", resourceCulture);
            }
        }
        
        public static string TestVersionSave {
            get {
                return ResourceManager.GetString("TestVersionSave", resourceCulture);
            }
        }
        
        public static string TryRemittingEds {
            get {
                return ResourceManager.GetString("TryRemittingEds", resourceCulture);
            }
        }
        
        public static string UpdatingInformation {
            get {
                return ResourceManager.GetString("UpdatingInformation", resourceCulture);
            }
        }
        
        public static string WaitOtherHwLoad {
            get {
                return ResourceManager.GetString("WaitOtherHwLoad", resourceCulture);
            }
        }
        
        public static string WrongConfiguration {
            get {
                return ResourceManager.GetString("WrongConfiguration", resourceCulture);
            }
        }
        
        public static string WrongDataExchangeSetting_FixFirst {
            get {
                return ResourceManager.GetString("WrongDataExchangeSetting_FixFirst", resourceCulture);
            }
        }
    
        public static string AddressStartsFrom {
            get {
                return ResourceManager.GetString("AddressStartsFrom", resourceCulture);
            }
        }
    
        public static string CompileDeviceRangeFailed {
            get {
                return ResourceManager.GetString("CompileDeviceRangeFailed", resourceCulture);
            }
        }
    
        public static string ConfirmReallocateRegister {
            get {
                return ResourceManager.GetString("ConfirmReallocateRegister", resourceCulture);
            }
        }
    
        public static string ConfirmReallocateRtuRegister {
            get {
                return ResourceManager.GetString("ConfirmReallocateRtuRegister", resourceCulture);
            }
        }
    
        public static string DeviceRangeOverflow {
            get {
                return ResourceManager.GetString("DeviceRangeOverflow", resourceCulture);
            }
        }
    
        public static string DeviceRangeSettingConflict {
            get {
                return ResourceManager.GetString("DeviceRangeSettingConflict", resourceCulture);
            }
        }
    
        public static string DigitalIoPointsShouldBeSmallerThanValue {
            get {
                return ResourceManager.GetString("DigitalIoPointsShouldBeSmallerThanValue", resourceCulture);
            }
        }
    
        public static string Eip_AsEipRtuGoesBeyondLimit {
            get {
                return ResourceManager.GetString("Eip_AsEipRtuGoesBeyondLimit", resourceCulture);
            }
        }
    
        public static string EtherNetPortBasicSettingIpConflict {
            get {
                return ResourceManager.GetString("EtherNetPortBasicSettingIpConflict", resourceCulture);
            }
        }
    
        public static string ExceedsTheDeviceRange {
            get {
                return ResourceManager.GetString("ExceedsTheDeviceRange", resourceCulture);
            }
        }
    
        public static string InvalidModuleInstallRestriction {
            get {
                return ResourceManager.GetString("InvalidModuleInstallRestriction", resourceCulture);
            }
        }
    
        public static string OverlapEipAhRtu {
            get {
                return ResourceManager.GetString("OverlapEipAhRtu", resourceCulture);
            }
        }
    
        public static string OverlapEipAsRtu {
            get {
                return ResourceManager.GetString("OverlapEipAsRtu", resourceCulture);
            }
        }
    
        public static string PleaseModifyTheDeviceAddress {
            get {
                return ResourceManager.GetString("PleaseModifyTheDeviceAddress", resourceCulture);
            }
        }
    
        public static string Register {
            get {
                return ResourceManager.GetString("Register", resourceCulture);
            }
        }
    
        public static string RemindUseTag {
            get {
                return ResourceManager.GetString("RemindUseTag", resourceCulture);
            }
        }
    
        public static string TagCharCheck {
            get {
                return ResourceManager.GetString("TagCharCheck", resourceCulture);
            }
        }
    
        public static string TagCommentTooLong {
            get {
                return ResourceManager.GetString("TagCommentTooLong", resourceCulture);
            }
        }
    
        public static string TagFirstNumberCheck {
            get {
                return ResourceManager.GetString("TagFirstNumberCheck", resourceCulture);
            }
        }
    
        public static string TagLastUnderlineCheck {
            get {
                return ResourceManager.GetString("TagLastUnderlineCheck", resourceCulture);
            }
        }
    
        public static string TagLengthCheck {
            get {
                return ResourceManager.GetString("TagLengthCheck", resourceCulture);
            }
        }
    
        public static string TagNameDuplicate {
            get {
                return ResourceManager.GetString("TagNameDuplicate", resourceCulture);
            }
        }
    
        public static string TagNameIllegal {
            get {
                return ResourceManager.GetString("TagNameIllegal", resourceCulture);
            }
        }
    
        public static string TagNameTooLong {
            get {
                return ResourceManager.GetString("TagNameTooLong", resourceCulture);
            }
        }
    
        public static string TagProgrammingCheck {
            get {
                return ResourceManager.GetString("TagProgrammingCheck", resourceCulture);
            }
        }
    
        public static string TagRegisterCheck {
            get {
                return ResourceManager.GetString("TagRegisterCheck", resourceCulture);
            }
        }
    
        public static string TagTwoUnderlineCheck {
            get {
                return ResourceManager.GetString("TagTwoUnderlineCheck", resourceCulture);
            }
        }
    
        public static string TheNumberOfAnalogModuleIsOutOfLimit {
            get {
                return ResourceManager.GetString("TheNumberOfAnalogModuleIsOutOfLimit", resourceCulture);
            }
        }
    
        public static string TheNumberOfNetworkModuleIsOutOfLimit {
            get {
                return ResourceManager.GetString("TheNumberOfNetworkModuleIsOutOfLimit", resourceCulture);
            }
        }
    
        public static string TheNumberOfPulseModuleIsOutOfLimit {
            get {
                return ResourceManager.GetString("TheNumberOfPulseModuleIsOutOfLimit", resourceCulture);
            }
        }
    
        public static string TheTotalNumberOfModulesIsOutOfLimit {
            get {
                return ResourceManager.GetString("TheTotalNumberOfModulesIsOutOfLimit", resourceCulture);
            }
        }
    
        public static string TypeAndRange {
            get {
                return ResourceManager.GetString("TypeAndRange", resourceCulture);
            }
        }
    
        public static string TypeRegister {
            get {
                return ResourceManager.GetString("TypeRegister", resourceCulture);
            }
        }
    
        public static string UnknownDeviceFound {
            get {
                return ResourceManager.GetString("UnknownDeviceFound", resourceCulture);
            }
        }
    
        public static string TopologyNotInOrderAskReorder {
            get {
                return ResourceManager.GetString("TopologyNotInOrderAskReorder", resourceCulture);
            }
        }
    }
}

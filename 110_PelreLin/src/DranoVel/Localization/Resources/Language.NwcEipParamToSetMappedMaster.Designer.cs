namespace PelreLin.DranoVel.Localization.Resources {
    public partial class Language {

        public static string NWC_EIP_PARAM_VALUE_FAULT_NONE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_FAULT_NONE", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_FAULT_RECOVERABLEFAULT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_FAULT_RECOVERABLEFAULT", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_FAULT_RECOVERABLEUNRECOVERABLEFAULT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_FAULT_RECOVERABLEUNRECOVERABLEFAULT", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_FAULT_UNRECOVERABLEFAULT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_FAULT_UNRECOVERABLEFAULT", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_HARDWAREFAULT_HARDWAREFAULT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_HARDWAREFAULT_HARDWAREFAULT", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_HARDWAREFAULT_NODETECTED {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_HARDWAREFAULT_NODETECTED", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_INTERNALSTATUS_FIRMWAREUPDATE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_INTERNALSTATUS_FIRMWAREUPDATE", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_INTERNALSTATUS_IDLEMODE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_INTERNALSTATUS_IDLEMODE", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_INTERNALSTATUS_IOFAULT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_INTERNALSTATUS_IOFAULT", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_INTERNALSTATUS_MAJORFAULT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_INTERNALSTATUS_MAJORFAULT", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_INTERNALSTATUS_NOIO {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_INTERNALSTATUS_NOIO", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_INTERNALSTATUS_NONVOLATILECONFIGURATIONBAD {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_INTERNALSTATUS_NONVOLATILECONFIGURATIONBAD", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_INTERNALSTATUS_RUNMODE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_INTERNALSTATUS_RUNMODE", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_INTERNALSTATUS_SELFTESTING {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_INTERNALSTATUS_SELFTESTING", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_LINKSTATUS_ACTIVE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_LINKSTATUS_ACTIVE", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_LINKSTATUS_INACTIVE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_LINKSTATUS_INACTIVE", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_NEGOTISTIONSTATUS_FAILED {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_NEGOTISTIONSTATUS_FAILED", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_NEGOTISTIONSTATUS_FORCED {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_NEGOTISTIONSTATUS_FORCED", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_NEGOTISTIONSTATUS_INPROGRESS {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_NEGOTISTIONSTATUS_INPROGRESS", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_NEGOTISTIONSTATUS_SPEEDDETECTED {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_NEGOTISTIONSTATUS_SPEEDDETECTED", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_NEGOTISTIONSTATUS_SUCCESS {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_NEGOTISTIONSTATUS_SUCCESS", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_NETWORKSTATUS_NORMAL {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_NETWORKSTATUS_NORMAL", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_NETWORKSTATUS_PARTIALNETWORKFAULT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_NETWORKSTATUS_PARTIALNETWORKFAULT", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_NETWORKSTATUS_RAPIDFAULTRESTORECYCLE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_NETWORKSTATUS_RAPIDFAULTRESTORECYCLE", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_NETWORKSTATUS_RINGFAULT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_NETWORKSTATUS_RINGFAULT", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_NETWORKSTATUS_UNEXPECTEDLOOPDETECTED {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_NETWORKSTATUS_UNEXPECTEDLOOPDETECTED", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_NETWORKTOPOLOGY_LINEAR {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_NETWORKTOPOLOGY_LINEAR", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_NETWORKTOPOLOGY_RING {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_NETWORKTOPOLOGY_RING", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_OWNED_NO {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_OWNED_NO", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_OWNED_OWNED {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_OWNED_OWNED", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_ACTIVERINGSUPERVISOR {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_ACTIVERINGSUPERVISOR", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_BACKUPSUPERVISOR {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_BACKUPSUPERVISOR", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_NONDLRTOPOLOGY {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_NONDLRTOPOLOGY", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_NOTSUPPORTED {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_NOTSUPPORTED", resourceCulture);
            }
        }
        
        public static string NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_RINGNODE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_RINGNODE", resourceCulture);
            }
        }
        
        public static string NWC_EIP_UPLOAD_FAILED {
            get {
                return ResourceManager.GetString("NWC_EIP_UPLOAD_FAILED", resourceCulture);
            }
        }
        
        public static string NWC_EXPORT_DEVICES {
            get {
                return ResourceManager.GetString("NWC_EXPORT_DEVICES", resourceCulture);
            }
        }
        
        public static string NWC_ExportENI {
            get {
                return ResourceManager.GetString("NWC_ExportENI", resourceCulture);
            }
        }
        
        public static string NWC_FCCARD_SYNC_MSG {
            get {
                return ResourceManager.GetString("NWC_FCCARD_SYNC_MSG", resourceCulture);
            }
        }
        
        public static string NWC_FieldbusType {
            get {
                return ResourceManager.GetString("NWC_FieldbusType", resourceCulture);
            }
        }
        
        public static string NWC_FilterNetwork {
            get {
                return ResourceManager.GetString("NWC_FilterNetwork", resourceCulture);
            }
        }
        
        public static string NWC_GENERAL {
            get {
                return ResourceManager.GetString("NWC_GENERAL", resourceCulture);
            }
        }
        
        public static string NWC_Group {
            get {
                return ResourceManager.GetString("NWC_Group", resourceCulture);
            }
        }
        
        public static string NWC_HIGHLIGHT_CONNECTION {
            get {
                return ResourceManager.GetString("NWC_HIGHLIGHT_CONNECTION", resourceCulture);
            }
        }
        
        public static string NWC_ImportSelector {
            get {
                return ResourceManager.GetString("NWC_ImportSelector", resourceCulture);
            }
        }
        
        public static string NWC_ImportSelector_Tip {
            get {
                return ResourceManager.GetString("NWC_ImportSelector_Tip", resourceCulture);
            }
        }
        
        public static string NWC_INFO_MANNUAL_UPLOAD {
            get {
                return ResourceManager.GetString("NWC_INFO_MANNUAL_UPLOAD", resourceCulture);
            }
        }
        
        public static string NWC_INFO_MANNUAL_UPLOAD_AND_MANNUAL_CONNECT_NW_LINE {
            get {
                return ResourceManager.GetString("NWC_INFO_MANNUAL_UPLOAD_AND_MANNUAL_CONNECT_NW_LINE", resourceCulture);
            }
        }
        
        public static string NWC_INFO_MERGE_DEVICE_MERGE_FAIL {
            get {
                return ResourceManager.GetString("NWC_INFO_MERGE_DEVICE_MERGE_FAIL", resourceCulture);
            }
        }
        
        public static string NWC_INFO_MERGE_DEVICE_MERGE_OPTION {
            get {
                return ResourceManager.GetString("NWC_INFO_MERGE_DEVICE_MERGE_OPTION", resourceCulture);
            }
        }
        
        public static string NWC_INFO_MERGE_DEVICE_MERGE_SUCCESSFUL {
            get {
                return ResourceManager.GetString("NWC_INFO_MERGE_DEVICE_MERGE_SUCCESSFUL", resourceCulture);
            }
        }
        
        public static string NWC_INFO_MERGE_DEVICE_START_MERGE {
            get {
                return ResourceManager.GetString("NWC_INFO_MERGE_DEVICE_START_MERGE", resourceCulture);
            }
        }
        
        public static string NWC_INPUTVALUE_HINT {
            get {
                return ResourceManager.GetString("NWC_INPUTVALUE_HINT", resourceCulture);
            }
        }
        
        public static string NWC_InterfaceType {
            get {
                return ResourceManager.GetString("NWC_InterfaceType", resourceCulture);
            }
        }
        
        public static string NWC_INVALID_NETWORKINFO {
            get {
                return ResourceManager.GetString("NWC_INVALID_NETWORKINFO", resourceCulture);
            }
        }
        
        public static string NWC_IP {
            get {
                return ResourceManager.GetString("NWC_IP", resourceCulture);
            }
        }
        
        public static string NWC_LACK_DEVICE_EDS_FILE {
            get {
                return ResourceManager.GetString("NWC_LACK_DEVICE_EDS_FILE", resourceCulture);
            }
        }
        
        public static string NWC_LACK_EDSIT {
            get {
                return ResourceManager.GetString("NWC_LACK_EDSIT", resourceCulture);
            }
        }
        
        public static string NWC_Line {
            get {
                return ResourceManager.GetString("NWC_Line", resourceCulture);
            }
        }
        
        public static string NWC_LineTable_ApplyAllDesc {
            get {
                return ResourceManager.GetString("NWC_LineTable_ApplyAllDesc", resourceCulture);
            }
        }
        
        public static string NWC_LoadFile_HasQIPButLoseDDF {
            get {
                return ResourceManager.GetString("NWC_LoadFile_HasQIPButLoseDDF", resourceCulture);
            }
        }
        
        public static string NWC_LOADFILEERROR_CHECKMSG {
            get {
                return ResourceManager.GetString("NWC_LOADFILEERROR_CHECKMSG", resourceCulture);
            }
        }
        
        public static string NWC_LOADFILEFAIL {
            get {
                return ResourceManager.GetString("NWC_LOADFILEFAIL", resourceCulture);
            }
        }
        
        public static string NWC_MappedParameters {
            get {
                return ResourceManager.GetString("NWC_MappedParameters", resourceCulture);
            }
        }
        
        public static string NWC_Mapping {
            get {
                return ResourceManager.GetString("NWC_Mapping", resourceCulture);
            }
        }
        
        public static string NWC_MENU_NEWDEVICE {
            get {
                return ResourceManager.GetString("NWC_MENU_NEWDEVICE", resourceCulture);
            }
        }
        
        public static string NWC_MENU_UPLOADAFTERSCAN {
            get {
                return ResourceManager.GetString("NWC_MENU_UPLOADAFTERSCAN", resourceCulture);
            }
        }
        
        public static string NWC_MODBUS_EVEN {
            get {
                return ResourceManager.GetString("NWC_MODBUS_EVEN", resourceCulture);
            }
        }
        
        public static string NWC_MODBUS_NONE {
            get {
                return ResourceManager.GetString("NWC_MODBUS_NONE", resourceCulture);
            }
        }
        
        public static string NWC_MODBUS_ODD {
            get {
                return ResourceManager.GetString("NWC_MODBUS_ODD", resourceCulture);
            }
        }
        
        public static string NWC_MODBUS_PROTOCAL_NOTMATCH {
            get {
                return ResourceManager.GetString("NWC_MODBUS_PROTOCAL_NOTMATCH", resourceCulture);
            }
        }
        
        public static string NWC_MODBUSCom_A7E1 {
            get {
                return ResourceManager.GetString("NWC_MODBUSCom_A7E1", resourceCulture);
            }
        }
        
        public static string NWC_MODBUSCom_A7E2 {
            get {
                return ResourceManager.GetString("NWC_MODBUSCom_A7E2", resourceCulture);
            }
        }
        
        public static string NWC_MODBUSCom_A7N1 {
            get {
                return ResourceManager.GetString("NWC_MODBUSCom_A7N1", resourceCulture);
            }
        }
        
        public static string NWC_MODBUSCom_A7N2 {
            get {
                return ResourceManager.GetString("NWC_MODBUSCom_A7N2", resourceCulture);
            }
        }
        
        public static string NWC_MODBUSCom_A7O1 {
            get {
                return ResourceManager.GetString("NWC_MODBUSCom_A7O1", resourceCulture);
            }
        }
        
        public static string NWC_MODBUSCom_A7O2 {
            get {
                return ResourceManager.GetString("NWC_MODBUSCom_A7O2", resourceCulture);
            }
        }
        
        public static string NWC_MODBUSCom_A8E1 {
            get {
                return ResourceManager.GetString("NWC_MODBUSCom_A8E1", resourceCulture);
            }
        }
        
        public static string NWC_MODBUSCom_A8E2 {
            get {
                return ResourceManager.GetString("NWC_MODBUSCom_A8E2", resourceCulture);
            }
        }
        
        public static string NWC_MODBUSCom_A8N1 {
            get {
                return ResourceManager.GetString("NWC_MODBUSCom_A8N1", resourceCulture);
            }
        }
        
        public static string NWC_MODBUSCom_A8N2 {
            get {
                return ResourceManager.GetString("NWC_MODBUSCom_A8N2", resourceCulture);
            }
        }
        
        public static string NWC_MODBUSCom_A8O1 {
            get {
                return ResourceManager.GetString("NWC_MODBUSCom_A8O1", resourceCulture);
            }
        }
        
        public static string NWC_MODBUSCom_A8O2 {
            get {
                return ResourceManager.GetString("NWC_MODBUSCom_A8O2", resourceCulture);
            }
        }
        
        public static string NWC_MODBUSCom_R8E1 {
            get {
                return ResourceManager.GetString("NWC_MODBUSCom_R8E1", resourceCulture);
            }
        }
        
        public static string NWC_MODBUSCom_R8E2 {
            get {
                return ResourceManager.GetString("NWC_MODBUSCom_R8E2", resourceCulture);
            }
        }
        
        public static string NWC_MODBUSCom_R8N1 {
            get {
                return ResourceManager.GetString("NWC_MODBUSCom_R8N1", resourceCulture);
            }
        }
        
        public static string NWC_MODBUSCom_R8N2 {
            get {
                return ResourceManager.GetString("NWC_MODBUSCom_R8N2", resourceCulture);
            }
        }
        
        public static string NWC_MODBUSCom_R8O1 {
            get {
                return ResourceManager.GetString("NWC_MODBUSCom_R8O1", resourceCulture);
            }
        }
        
        public static string NWC_MODBUSCom_R8O2 {
            get {
                return ResourceManager.GetString("NWC_MODBUSCom_R8O2", resourceCulture);
            }
        }
        
        public static string NWC_MoveDownPDO {
            get {
                return ResourceManager.GetString("NWC_MoveDownPDO", resourceCulture);
            }
        }
        
        public static string NWC_MoveUpPDO {
            get {
                return ResourceManager.GetString("NWC_MoveUpPDO", resourceCulture);
            }
        }
        
        public static string NWC_MSG_Already_Open_DataExchangeTable {
            get {
                return ResourceManager.GetString("NWC_MSG_Already_Open_DataExchangeTable", resourceCulture);
            }
        }
        
        public static string NWC_MSG_MORETHAN_MAX_NETWORKS {
            get {
                return ResourceManager.GetString("NWC_MSG_MORETHAN_MAX_NETWORKS", resourceCulture);
            }
        }
        
        public static string NWC_MSG_Open_DataExchangeTable {
            get {
                return ResourceManager.GetString("NWC_MSG_Open_DataExchangeTable", resourceCulture);
            }
        }
        
        public static string NWC_NETWORK {
            get {
                return ResourceManager.GetString("NWC_NETWORK", resourceCulture);
            }
        }
        
        public static string NWC_NETWORK_AUTO_SCAN {
            get {
                return ResourceManager.GetString("NWC_NETWORK_AUTO_SCAN", resourceCulture);
            }
        }
        
        public static string NWC_NETWORK_EDIT {
            get {
                return ResourceManager.GetString("NWC_NETWORK_EDIT", resourceCulture);
            }
        }
        
        public static string NWC_NETWORK_SCAN_FROM_PC {
            get {
                return ResourceManager.GetString("NWC_NETWORK_SCAN_FROM_PC", resourceCulture);
            }
        }
        
        public static string NWC_NETWORK_SELECT_MASTER {
            get {
                return ResourceManager.GetString("NWC_NETWORK_SELECT_MASTER", resourceCulture);
            }
        }
        
        public static string NWC_NETWORK_SELECT_PROTOCOL {
            get {
                return ResourceManager.GetString("NWC_NETWORK_SELECT_PROTOCOL", resourceCulture);
            }
        }
        
        public static string NWC_NETWORK_SELECT_SLAVE {
            get {
                return ResourceManager.GetString("NWC_NETWORK_SELECT_SLAVE", resourceCulture);
            }
        }
        
        public static string NWC_NetworkConfiguration_Connected {
            get {
                return ResourceManager.GetString("NWC_NetworkConfiguration_Connected", resourceCulture);
            }
        }
        
        public static string NWC_NetworkConfiguration_Root {
            get {
                return ResourceManager.GetString("NWC_NetworkConfiguration_Root", resourceCulture);
            }
        }
        
        public static string NWC_NetworkConfiguration_Topology {
            get {
                return ResourceManager.GetString("NWC_NetworkConfiguration_Topology", resourceCulture);
            }
        }
        
        public static string NWC_NetworkConfiguration_Unconnected {
            get {
                return ResourceManager.GetString("NWC_NetworkConfiguration_Unconnected", resourceCulture);
            }
        }
        
        public static string NWC_NetworkName {
            get {
                return ResourceManager.GetString("NWC_NetworkName", resourceCulture);
            }
        }
        
        public static string NWC_NetworkPara {
            get {
                return ResourceManager.GetString("NWC_NetworkPara", resourceCulture);
            }
        }
        
        public static string NWC_NetworkVar {
            get {
                return ResourceManager.GetString("NWC_NetworkVar", resourceCulture);
            }
        }
        
        public static string NWC_Node {
            get {
                return ResourceManager.GetString("NWC_Node", resourceCulture);
            }
        }
        
        public static string NWC_NWCheck {
            get {
                return ResourceManager.GetString("NWC_NWCheck", resourceCulture);
            }
        }
        
        public static string NWC_NWINFO_DUPLICATE {
            get {
                return ResourceManager.GetString("NWC_NWINFO_DUPLICATE", resourceCulture);
            }
        }
        
        public static string NWC_NWScan {
            get {
                return ResourceManager.GetString("NWC_NWScan", resourceCulture);
            }
        }
        
        public static string NWC_NWView {
            get {
                return ResourceManager.GetString("NWC_NWView", resourceCulture);
            }
        }
        
        public static string NWC_Other_Devices {
            get {
                return ResourceManager.GetString("NWC_Other_Devices", resourceCulture);
            }
        }
        
        public static string NWC_PARAMETER_READONLY {
            get {
                return ResourceManager.GetString("NWC_PARAMETER_READONLY", resourceCulture);
            }
        }
        
        public static string NWC_ParametersFromEDSFile {
            get {
                return ResourceManager.GetString("NWC_ParametersFromEDSFile", resourceCulture);
            }
        }
        
        public static string NWC_PDOBitlength {
            get {
                return ResourceManager.GetString("NWC_PDOBitlength", resourceCulture);
            }
        }
        
        public static string NWC_PDODataType {
            get {
                return ResourceManager.GetString("NWC_PDODataType", resourceCulture);
            }
        }
        
        public static string NWC_PDOEventTime {
            get {
                return ResourceManager.GetString("NWC_PDOEventTime", resourceCulture);
            }
        }
        
        public static string NWC_PDOIndex {
            get {
                return ResourceManager.GetString("NWC_PDOIndex", resourceCulture);
            }
        }
        
        public static string NWC_PDOIndexSubindex {
            get {
                return ResourceManager.GetString("NWC_PDOIndexSubindex", resourceCulture);
            }
        }
        
        public static string NWC_PDOInhibitTime {
            get {
                return ResourceManager.GetString("NWC_PDOInhibitTime", resourceCulture);
            }
        }
        
        public static string NWC_PDOObjectName {
            get {
                return ResourceManager.GetString("NWC_PDOObjectName", resourceCulture);
            }
        }
        
        public static string NWC_PDOSubindex {
            get {
                return ResourceManager.GetString("NWC_PDOSubindex", resourceCulture);
            }
        }
        
        public static string NWC_PDOTransmissionType {
            get {
                return ResourceManager.GetString("NWC_PDOTransmissionType", resourceCulture);
            }
        }
        
        public static string NWC_PLC_DOUBLE_EIP_PORT_SWITCH_TO_SINGLE_EIP_PORT {
            get {
                return ResourceManager.GetString("NWC_PLC_DOUBLE_EIP_PORT_SWITCH_TO_SINGLE_EIP_PORT", resourceCulture);
            }
        }
        
        public static string NWC_PORT_NAME {
            get {
                return ResourceManager.GetString("NWC_PORT_NAME", resourceCulture);
            }
        }
        
        public static string NWC_PORTID {
            get {
                return ResourceManager.GetString("NWC_PORTID", resourceCulture);
            }
        }
        
        public static string NWC_PortsInfo {
            get {
                return ResourceManager.GetString("NWC_PortsInfo", resourceCulture);
            }
        }
        
        public static string NWC_Protocol {
            get {
                return ResourceManager.GetString("NWC_Protocol", resourceCulture);
            }
        }
        
        public static string NWC_QC_SELECT_ONEPORT_WARN {
            get {
                return ResourceManager.GetString("NWC_QC_SELECT_ONEPORT_WARN", resourceCulture);
            }
        }
        
        public static string NWC_QUICKCONN_MIN {
            get {
                return ResourceManager.GetString("NWC_QUICKCONN_MIN", resourceCulture);
            }
        }
        
        public static string NWC_QUICKCONN_SELECTCONTROLLER {
            get {
                return ResourceManager.GetString("NWC_QUICKCONN_SELECTCONTROLLER", resourceCulture);
            }
        }
        
        public static string NWC_QUICKCONN_SELECTFIELDBUS {
            get {
                return ResourceManager.GetString("NWC_QUICKCONN_SELECTFIELDBUS", resourceCulture);
            }
        }
        
        public static string NWC_QuickConnection {
            get {
                return ResourceManager.GetString("NWC_QuickConnection", resourceCulture);
            }
        }
        
        public static string NWC_RackID {
            get {
                return ResourceManager.GetString("NWC_RackID", resourceCulture);
            }
        }
        
        public static string NWC_ReceivePDO {
            get {
                return ResourceManager.GetString("NWC_ReceivePDO", resourceCulture);
            }
        }
        
        public static string NWC_RESTORE_AFTERUPLOAD_ERROR {
            get {
                return ResourceManager.GetString("NWC_RESTORE_AFTERUPLOAD_ERROR", resourceCulture);
            }
        }
        
        public static string NWC_RESTORE_DATAEX_ERROR {
            get {
                return ResourceManager.GetString("NWC_RESTORE_DATAEX_ERROR", resourceCulture);
            }
        }
        
        public static string NWC_RTU_DIFF_WARN {
            get {
                return ResourceManager.GetString("NWC_RTU_DIFF_WARN", resourceCulture);
            }
        }
        
        public static string NWC_RTU_HINT {
            get {
                return ResourceManager.GetString("NWC_RTU_HINT", resourceCulture);
            }
        }
        
        public static string NWC_Scan {
            get {
                return ResourceManager.GetString("NWC_Scan", resourceCulture);
            }
        }
        
        public static string NWC_Scan_Address {
            get {
                return ResourceManager.GetString("NWC_Scan_Address", resourceCulture);
            }
        }
        
        public static string NWC_SCAN_DUPLICATE {
            get {
                return ResourceManager.GetString("NWC_SCAN_DUPLICATE", resourceCulture);
            }
        }
        
        public static string NWC_Scan_EdsNotFound {
            get {
                return ResourceManager.GetString("NWC_Scan_EdsNotFound", resourceCulture);
            }
        }
        
        public static string NWC_SCAN_Failed {
            get {
                return ResourceManager.GetString("NWC_SCAN_Failed", resourceCulture);
            }
        }
        
        public static string NWC_SCAN_MULTI_SCM {
            get {
                return ResourceManager.GetString("NWC_SCAN_MULTI_SCM", resourceCulture);
            }
        }
        
        public static string NWC_SCAN_NOTSUPPORTED {
            get {
                return ResourceManager.GetString("NWC_SCAN_NOTSUPPORTED", resourceCulture);
            }
        }
        
        public static string NWC_Scan_PartNumber {
            get {
                return ResourceManager.GetString("NWC_Scan_PartNumber", resourceCulture);
            }
        }
        
        public static string NWC_SCAN_REPLACE_EDS_INFORM {
            get {
                return ResourceManager.GetString("NWC_SCAN_REPLACE_EDS_INFORM", resourceCulture);
            }
        }
        
        public static string NWC_SCAN_SCUSSFUL {
            get {
                return ResourceManager.GetString("NWC_SCAN_SCUSSFUL", resourceCulture);
            }
        }
        
        public static string NWC_Scan_SerialNumber {
            get {
                return ResourceManager.GetString("NWC_Scan_SerialNumber", resourceCulture);
            }
        }
        
        public static string NWC_Scan_Series {
            get {
                return ResourceManager.GetString("NWC_Scan_Series", resourceCulture);
            }
        }
        
        public static string NWC_SCAN_SETUPDATA_ERROR {
            get {
                return ResourceManager.GetString("NWC_SCAN_SETUPDATA_ERROR", resourceCulture);
            }
        }
        
        public static string NWC_SCAN_TIMEOUT {
            get {
                return ResourceManager.GetString("NWC_SCAN_TIMEOUT", resourceCulture);
            }
        }
        
        public static string NWC_SCAN_WAITMSG {
            get {
                return ResourceManager.GetString("NWC_SCAN_WAITMSG", resourceCulture);
            }
        }
        
        public static string NWC_SCAN_WARNNING {
            get {
                return ResourceManager.GetString("NWC_SCAN_WARNNING", resourceCulture);
            }
        }
        
        public static string NWC_SCMInfo {
            get {
                return ResourceManager.GetString("NWC_SCMInfo", resourceCulture);
            }
        }
        
        public static string NWC_SDO {
            get {
                return ResourceManager.GetString("NWC_SDO", resourceCulture);
            }
        }
        
        public static string NWC_SELECT_EIP_MASTER_CONNECT_TITLE {
            get {
                return ResourceManager.GetString("NWC_SELECT_EIP_MASTER_CONNECT_TITLE", resourceCulture);
            }
        }
        
        public static string NWC_SELECT_EIP_MASTER_DEVICE {
            get {
                return ResourceManager.GetString("NWC_SELECT_EIP_MASTER_DEVICE", resourceCulture);
            }
        }
        
        public static string NWC_SelectAll {
            get {
                return ResourceManager.GetString("NWC_SelectAll", resourceCulture);
            }
        }
        
        public static string NWC_SelectedConn {
            get {
                return ResourceManager.GetString("NWC_SelectedConn", resourceCulture);
            }
        }
        
        public static string NWC_SelectedConns {
            get {
                return ResourceManager.GetString("NWC_SelectedConns", resourceCulture);
            }
        }
        
        public static string NWC_SelectedItems {
            get {
                return ResourceManager.GetString("NWC_SelectedItems", resourceCulture);
            }
        }
        
        public static string NWC_SET_DEVICE_NO_EIP_MASTER {
            get {
                return ResourceManager.GetString("NWC_SET_DEVICE_NO_EIP_MASTER", resourceCulture);
            }
        }
        
        public static string NWC_SET_MAPPED_MASTER {
            get {
                return ResourceManager.GetString("NWC_SET_MAPPED_MASTER", resourceCulture);
            }
        }
    }
}

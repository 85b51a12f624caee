namespace PelreLin.DranoVel.Localization.Resources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Language {

        /// <summary>
        ///   Searches for a localized string similar to Out of stop vel range.
        /// </summary>
        public static string MOT_PT_ERROR_OUT_OF_STOPVEL_RANGE {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_OUT_OF_STOPVEL_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Pair axes use the same axis.
        /// </summary>
        public static string MOT_PT_ERROR_PAIR_AXIS_USE_THE_SAME_AXIS {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_PAIR_AXIS_USE_THE_SAME_AXIS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Position table is empty or invalid.
        /// </summary>
        public static string MOT_PT_ERROR_POSITION_TABLE_IS_INVALID {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_POSITION_TABLE_IS_INVALID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to StopVel is over objVel.
        /// </summary>
        public static string MOT_PT_ERROR_STOPVEL_IS_OVER_OBJVEL {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_STOPVEL_IS_OVER_OBJVEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Tangential speed out of range.
        /// </summary>
        public static string MOT_PT_ERROR_TANGENTIAL_SPEED_OUT_OF_RANGE {
            get {
                return ResourceManager.GetString("MOT_PT_ERROR_TANGENTIAL_SPEED_OUT_OF_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Real axis.
        /// </summary>
        public static string MOT_RealAxis {
            get {
                return ResourceManager.GetString("MOT_RealAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Real encoder.
        /// </summary>
        public static string MOT_RealEncoder {
            get {
                return ResourceManager.GetString("MOT_RealEncoder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Servo Setting.
        /// </summary>
        public static string MOT_SERVO_SETTING {
            get {
                return ResourceManager.GetString("MOT_SERVO_SETTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Specified step number is not a valid number.
        /// </summary>
        public static string MOT_StepPosition_NotValidStepNumber {
            get {
                return ResourceManager.GetString("MOT_StepPosition_NotValidStepNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Two axes wizard.
        /// </summary>
        public static string MOT_Two_Axes_Wizard {
            get {
                return ResourceManager.GetString("MOT_Two_Axes_Wizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Virtual axis.
        /// </summary>
        public static string MOT_VirtualAxis {
            get {
                return ResourceManager.GetString("MOT_VirtualAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to WARNING.
        /// </summary>
        public static string MOT_WARNING {
            get {
                return ResourceManager.GetString("MOT_WARNING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Detect.
        /// </summary>
        public static string QUAMEVIK_TASK_UI_ITEM_DETECT {
            get {
                return ResourceManager.GetString("QUAMEVIK_TASK_UI_ITEM_DETECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Do not detect.
        /// </summary>
        public static string QUAMEVIK_TASK_UI_ITEM_DO_NOT_DETECT {
            get {
                return ResourceManager.GetString("QUAMEVIK_TASK_UI_ITEM_DO_NOT_DETECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Execution by instructions.
        /// </summary>
        public static string QUAMEVIK_TASK_UI_ITEM_EXECUTION_BY_INSTRUCTIONS {
            get {
                return ResourceManager.GetString("QUAMEVIK_TASK_UI_ITEM_EXECUTION_BY_INSTRUCTIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Detection.
        /// </summary>
        public static string QUAMEVIK_TASK_UI_TITLE_DETECTION {
            get {
                return ResourceManager.GetString("QUAMEVIK_TASK_UI_TITLE_DETECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Period.
        /// </summary>
        public static string QUAMEVIK_TASK_UI_TITLE_PERIOD {
            get {
                return ResourceManager.GetString("QUAMEVIK_TASK_UI_TITLE_PERIOD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Priority.
        /// </summary>
        public static string QUAMEVIK_TASK_UI_TITLE_PRIORITY {
            get {
                return ResourceManager.GetString("QUAMEVIK_TASK_UI_TITLE_PRIORITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to WatchDog timeout.
        /// </summary>
        public static string QUAMEVIK_TASK_UI_TITLE_WATCHDOG_TIMEOUT {
            get {
                return ResourceManager.GetString("QUAMEVIK_TASK_UI_TITLE_WATCHDOG_TIMEOUT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Please set the drive to CANopen Master if you need to open CAN data communication.
        /// </summary>
        public static string NW_CANopen_SET_MASTER_FOR_OPEN_DATA_EXCHANGE {
            get {
                return ResourceManager.GetString("NW_CANopen_SET_MASTER_FOR_OPEN_DATA_EXCHANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to To exchange data with FC-CAN card, please set the data communication rate of drives to 2M, times over 800 and node ID over 0x40..
        /// </summary>
        public static string NW_FUNCTION_CARD_FOPC02_CONNECT_WARNING_MESSAGE {
            get {
                return ResourceManager.GetString("NW_FUNCTION_CARD_FOPC02_CONNECT_WARNING_MESSAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Access Type.
        /// </summary>
        public static string NWC_AccessType {
            get {
                return ResourceManager.GetString("NWC_AccessType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Add vendor Device.
        /// </summary>
        public static string NWC_ADD_PRIDETOR {
            get {
                return ResourceManager.GetString("NWC_ADD_PRIDETOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Add Fieldbus Device.
        /// </summary>
        public static string NWC_ADD_FIELDBUS_DEVICE {
            get {
                return ResourceManager.GetString("NWC_ADD_FIELDBUS_DEVICE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Add and Upload.
        /// </summary>
        public static string NWC_AddAndUpload {
            get {
                return ResourceManager.GetString("NWC_AddAndUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to New node ID or station ID: {0} already exists in the current network or system configuration.
        /// </summary>
        public static string NWC_ADDDEV_ERROR {
            get {
                return ResourceManager.GetString("NWC_ADDDEV_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Add new device by searching and uploading.
        /// </summary>
        public static string NWC_ADDDEVICE {
            get {
                return ResourceManager.GetString("NWC_ADDDEVICE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Please select at least one device to create a coordinated axis object, and only one virtual axis device is allowed to be selected..
        /// </summary>
        public static string NWC_ADDINTERVALSHAPE_ERROR {
            get {
                return ResourceManager.GetString("NWC_ADDINTERVALSHAPE_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Add Mapping.
        /// </summary>
        public static string NWC_AddMapping {
            get {
                return ResourceManager.GetString("NWC_AddMapping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Add PDO.
        /// </summary>
        public static string NWC_AddPDO {
            get {
                return ResourceManager.GetString("NWC_AddPDO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to All Devices.
        /// </summary>
        public static string NWC_All_Devices {
            get {
                return ResourceManager.GetString("NWC_All_Devices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Add Device.
        /// </summary>
        public static string NWC_BASICDESIGNER_DEV_ADD_DEV {
            get {
                return ResourceManager.GetString("NWC_BASICDESIGNER_DEV_ADD_DEV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Load PriteRix.
        /// </summary>
        public static string NWC_BASICDESIGNER_DEV_IMPORT_PRITERIX {
            get {
                return ResourceManager.GetString("NWC_BASICDESIGNER_DEV_IMPORT_PRITERIX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Load Excel.
        /// </summary>
        public static string NWC_BASICDESIGNER_DEV_IMPORT_EXCEL {
            get {
                return ResourceManager.GetString("NWC_BASICDESIGNER_DEV_IMPORT_EXCEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Show network.
        /// </summary>
        public static string NWC_BASICDESIGNER_DEV_SHOW_DEV {
            get {
                return ResourceManager.GetString("NWC_BASICDESIGNER_DEV_SHOW_DEV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Add Device Request.
        /// </summary>
        public static string NWC_BASICDESIGNER_EXE_REQ_ADD_DEVICE {
            get {
                return ResourceManager.GetString("NWC_BASICDESIGNER_EXE_REQ_ADD_DEVICE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Requests a device addition to the selected network from the [Network Designer] module. This command will open the [Add Device] window, and then search and download the device&apos;s module design file to PDC..
        /// </summary>
        public static string NWC_BASICDESIGNER_EXE_REQ_ADD_DEVICE_DESC {
            get {
                return ResourceManager.GetString("NWC_BASICDESIGNER_EXE_REQ_ADD_DEVICE_DESC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Import Selection Request.
        /// </summary>
        public static string NWC_BASICDESIGNER_EXE_REQ_IMPORT_SELECTION {
            get {
                return ResourceManager.GetString("NWC_BASICDESIGNER_EXE_REQ_IMPORT_SELECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Selects a device from the [Network Designer] module to import. The imported device will be added to the current device list..
        /// </summary>
        public static string NWC_BASICDESIGNER_EXE_REQ_IMPORT_SELECTION_DESC {
            get {
                return ResourceManager.GetString("NWC_BASICDESIGNER_EXE_REQ_IMPORT_SELECTION_DESC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Create Network.
        /// </summary>
        public static string NWC_BASICDESIGNER_NW_CREATE {
            get {
                return ResourceManager.GetString("NWC_BASICDESIGNER_NW_CREATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Display Network.
        /// </summary>
        public static string NWC_BASICDESIGNER_NW_DISPLAY {
            get {
                return ResourceManager.GetString("NWC_BASICDESIGNER_NW_DISPLAY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Import Planner.
        /// </summary>
        public static string NWC_BASICDESIGNER_PRJ_IMP_PLANNER {
            get {
                return ResourceManager.GetString("NWC_BASICDESIGNER_PRJ_IMP_PLANNER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Import Selector.
        /// </summary>
        public static string NWC_BASICDESIGNER_PRJ_IMP_SELECTOR {
            get {
                return ResourceManager.GetString("NWC_BASICDESIGNER_PRJ_IMP_SELECTOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Add a new device to the selected network from the [Network Designer] module. After the upload device search is completed, the device&apos;s module design file will be downloaded to PDC, and the Network Designer.
        /// </summary>
        public static string NWC_BASICDESIGNER_TEACHRES_ADD_NEW_DEVICE {
            get {
                return ResourceManager.GetString("NWC_BASICDESIGNER_TEACHRES_ADD_NEW_DEVICE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to When using the [Add New Device] Request command, after the upload device search is completed, the device&apos;s module design file will be downloaded to PDC, and the Network Designer module will be opened. .
        /// </summary>
        public static string NWC_BASICDESIGNER_TEACHRES_DETECT_DEV_UPLOAD {
            get {
                return ResourceManager.GetString("NWC_BASICDESIGNER_TEACHRES_DETECT_DEV_UPLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Custom.
        /// </summary>
        public static string NWC_BaudRate_Custom {
            get {
                return ResourceManager.GetString("NWC_BaudRate_Custom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Can be a master.
        /// </summary>
        public static string NWC_CanBeMaster {
            get {
                return ResourceManager.GetString("NWC_CanBeMaster", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Add Heartbeat.
        /// </summary>
        public static string NWC_CANopen_ADD_HEARTBEAT {
            get {
                return ResourceManager.GetString("NWC_CANopen_ADD_HEARTBEAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Baud Rate.
        /// </summary>
        public static string NWC_Canopen_BaudRate {
            get {
                return ResourceManager.GetString("NWC_Canopen_BaudRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to COB-ID.
        /// </summary>
        public static string NWC_Canopen_COBID {
            get {
                return ResourceManager.GetString("NWC_Canopen_COBID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Command.
        /// </summary>
        public static string NWC_Canopen_Command {
            get {
                return ResourceManager.GetString("NWC_Canopen_Command", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Current Work Mode.
        /// </summary>
        public static string NWC_Canopen_Current_WorkMode {
            get {
                return ResourceManager.GetString("NWC_Canopen_Current_WorkMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Data.
        /// </summary>
        public static string NWC_Canopen_Data {
            get {
                return ResourceManager.GetString("NWC_Canopen_Data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Data Length.
        /// </summary>
        public static string NWC_Canopen_DataLength {
            get {
                return ResourceManager.GetString("NWC_Canopen_DataLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Default Value.
        /// </summary>
        public static string NWC_Canopen_DefaultValue {
            get {
                return ResourceManager.GetString("NWC_Canopen_DefaultValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to vendor special mode.
        /// </summary>
        public static string NWC_CANOPEN_DELTA_SPECIAL_MODE {
            get {
                return ResourceManager.GetString("NWC_CANOPEN_DELTA_SPECIAL_MODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Device Compatibility.
        /// </summary>
        public static string NWC_CANopen_Device_Compatibility {
            get {
                return ResourceManager.GetString("NWC_CANopen_Device_Compatibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Device Name.
        /// </summary>
        public static string NWC_Canopen_DeviceName {
            get {
                return ResourceManager.GetString("NWC_Canopen_DeviceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Device Type.
        /// </summary>
        public static string NWC_Canopen_DeviceType {
            get {
                return ResourceManager.GetString("NWC_Canopen_DeviceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Data don&apos;t changed, Please Check..
        /// </summary>
        public static string NWC_CANopen_DOWNLOAD_DATANOCHANGE {
            get {
                return ResourceManager.GetString("NWC_CANopen_DOWNLOAD_DATANOCHANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Download parameters failed.
        /// </summary>
        public static string NWC_CANopen_DOWNLOAD_FAILED {
            get {
                return ResourceManager.GetString("NWC_CANopen_DOWNLOAD_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Download successfully.
        /// </summary>
        public static string NWC_CANopen_DOWNLOAD_SUCCESSFUL {
            get {
                return ResourceManager.GetString("NWC_CANopen_DOWNLOAD_SUCCESSFUL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Editing PDO.
        /// </summary>
        public static string NWC_CANopen_EDITING_PDO {
            get {
                return ResourceManager.GetString("NWC_CANopen_EDITING_PDO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Emergency.
        /// </summary>
        public static string NWC_Canopen_Emergency {
            get {
                return ResourceManager.GetString("NWC_Canopen_Emergency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to HEX format examples: 00 FF;
        ///Decimal format examples: 0;255.
        /// </summary>
        public static string NWC_Canopen_FormatSample {
            get {
                return ResourceManager.GetString("NWC_Canopen_FormatSample", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Guard Time.
        /// </summary>
        public static string NWC_Canopen_GuardTime {
            get {
                return ResourceManager.GetString("NWC_Canopen_GuardTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Heartbeat.
        /// </summary>
        public static string NWC_Canopen_Heartbeat {
            get {
                return ResourceManager.GetString("NWC_Canopen_Heartbeat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Heartbeat Time.
        /// </summary>
        public static string NWC_Canopen_HeartbeatTime {
            get {
                return ResourceManager.GetString("NWC_Canopen_HeartbeatTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Heart Time should greater than 0.
        /// </summary>
        public static string NWC_Canopen_HeartbeatTimeWarming {
            get {
                return ResourceManager.GetString("NWC_Canopen_HeartbeatTimeWarming", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Index.
        /// </summary>
        public static string NWC_CANopen_INDEX {
            get {
                return ResourceManager.GetString("NWC_CANopen_INDEX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Index and SubIndex.
        /// </summary>
        public static string NWC_CANopen_INDEX_AND_SUBINDEX {
            get {
                return ResourceManager.GetString("NWC_CANopen_INDEX_AND_SUBINDEX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to SDO Configuration.
        /// </summary>
        public static string NWC_CANopen_INIT_SDO {
            get {
                return ResourceManager.GetString("NWC_CANopen_INIT_SDO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Lifetime Factor.
        /// </summary>
        public static string NWC_Canopen_LifeTimeFactor {
            get {
                return ResourceManager.GetString("NWC_Canopen_LifeTimeFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Master Property.
        /// </summary>
        public static string NWC_CANopen_MASTER_PROPERTY {
            get {
                return ResourceManager.GetString("NWC_CANopen_MASTER_PROPERTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Master Consumer Timeout.
        /// </summary>
        public static string NWC_Canopen_MasterConsumerTimeout {
            get {
                return ResourceManager.GetString("NWC_Canopen_MasterConsumerTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Master Heartbeat.
        /// </summary>
        public static string NWC_Canopen_MasterHeartBeat {
            get {
                return ResourceManager.GetString("NWC_Canopen_MasterHeartBeat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Master Mode.
        /// </summary>
        public static string NWC_Canopen_MasterMode {
            get {
                return ResourceManager.GetString("NWC_Canopen_MasterMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Maximum Value.
        /// </summary>
        public static string NWC_Canopen_MaximumValue {
            get {
                return ResourceManager.GetString("NWC_Canopen_MaximumValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Minimum Value.
        /// </summary>
        public static string NWC_Canopen_MinimumValue {
            get {
                return ResourceManager.GetString("NWC_Canopen_MinimumValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Please ensure the drive operating mode is set to remote mode, then retry download..
        /// </summary>
        public static string NWC_CANOPEN_MODE_ERROR {
            get {
                return ResourceManager.GetString("NWC_CANOPEN_MODE_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Please ensure the drive is in Remote Operation Mode, and then try again..
        /// </summary>
        public static string NWC_CANOPEN_MODE_ERROR1 {
            get {
                return ResourceManager.GetString("NWC_CANOPEN_MODE_ERROR1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Current local working mode is not matched with drive remote operation modes, please ensure the drive is in Remote Operation Mode, and then try again.
        /// </summary>
        public static string NWC_CANOPEN_MODENOTMATCH {
            get {
                return ResourceManager.GetString("NWC_CANOPEN_MODENOTMATCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Monitoring node status is provided when using CAN Open data communication. If there is no active communication or some configuration errors, this function may cause error information to be continuously prompted..
        /// </summary>
        public static string NWC_CANopen_MONITORNODES_DESCRIPTION {
            get {
                return ResourceManager.GetString("NWC_CANopen_MONITORNODES_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Master Slave.
        /// </summary>
        public static string NWC_Canopen_MS {
            get {
                return ResourceManager.GetString("NWC_Canopen_MS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Name.
        /// </summary>
        public static string NWC_Canopen_Name {
            get {
                return ResourceManager.GetString("NWC_Canopen_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Node Guarding.
        /// </summary>
        public static string NWC_Canopen_NodeGuarding {
            get {
                return ResourceManager.GetString("NWC_Canopen_NodeGuarding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to ID.
        /// </summary>
        public static string NWC_Canopen_NodeID {
            get {
                return ResourceManager.GetString("NWC_Canopen_NodeID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Node Information.
        /// </summary>
        public static string NWC_Canopen_NodeInformation {
            get {
                return ResourceManager.GetString("NWC_Canopen_NodeInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Parameter Edit.
        /// </summary>
        public static string NWC_CANopen_PARAMETER_EDIT {
            get {
                return ResourceManager.GetString("NWC_CANopen_PARAMETER_EDIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Asynchronous slave node, need to connect to drive.
        /// </summary>
        public static string NWC_CANopen_PDO_254ASYNC_DESC {
            get {
                return ResourceManager.GetString("NWC_CANopen_PDO_254ASYNC_DESC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Asynchronous, period update, default as scanning rate..
        /// </summary>
        public static string NWC_CANopen_PDO_255ASYNC_DESC {
            get {
                return ResourceManager.GetString("NWC_CANopen_PDO_255ASYNC_DESC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to A synchronization event triggers the send and update of the data.
        /// </summary>
        public static string NWC_CANopen_PDO_ACYCLIC_SYNC_DESC {
            get {
                return ResourceManager.GetString("NWC_CANopen_PDO_ACYCLIC_SYNC_DESC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Cyclic synchronization PDO is updated before a synchronization event occurs, and then triggers sending and updates once synchronization event occurs.
        /// </summary>
        public static string NWC_CANopen_PDO_CYCLIC_SYNC_FIRST_DESC {
            get {
                return ResourceManager.GetString("NWC_CANopen_PDO_CYCLIC_SYNC_FIRST_DESC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Cyclic synchronization, the PDO is updated before the master updates and sends data request, and then a synchronization event triggers a new time of data transmission..
        /// </summary>
        public static string NWC_CANopen_PDO_CYCLIC_SYNC_SECOND_DESC {
            get {
                return ResourceManager.GetString("NWC_CANopen_PDO_CYCLIC_SYNC_SECOND_DESC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Synchronous Acyclic, the PDO is updated when the master node issues a request, and then the synchronization event triggers sending of the config.
        /// </summary>
        public static string NWC_CANopen_PDO_CYCLIC_SYNC_THIRD_DESC {
            get {
                return ResourceManager.GetString("NWC_CANopen_PDO_CYCLIC_SYNC_THIRD_DESC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Trigger Mode.
        /// </summary>
        public static string NWC_CANopen_PDO_TRANSMISSIONTYPE {
            get {
                return ResourceManager.GetString("NWC_CANopen_PDO_TRANSMISSIONTYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Producing Time.
        /// </summary>
        public static string NWC_CANopen_PRODUCING_TIME {
            get {
                return ResourceManager.GetString("NWC_CANopen_PRODUCING_TIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Product Code.
        /// </summary>
        public static string NWC_Canopen_ProductCode {
            get {
                return ResourceManager.GetString("NWC_Canopen_ProductCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Product Version.
        /// </summary>
        public static string NWC_Canopen_ProductVersion {
            get {
                return ResourceManager.GetString("NWC_Canopen_ProductVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Slave protocol of PDO mart into the master station with error. PDO information in the master station is different from the protocol from the slave node, please upload the node&apos;s module design file for PDO updating..
        /// </summary>
        public static string NWC_CANOPEN_PROTOCAL_NOTMATCH {
            get {
                return ResourceManager.GetString("NWC_CANOPEN_PROTOCAL_NOTMATCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Working mode changes need to be re-powered online..
        /// </summary>
        public static string NWC_Canopen_Re_PowerOn {
            get {
                return ResourceManager.GetString("NWC_Canopen_Re_PowerOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Read parameter complete.
        /// </summary>
        public static string NWC_CANopen_READ_PARAMETER_COMPLETE {
            get {
                return ResourceManager.GetString("NWC_CANopen_READ_PARAMETER_COMPLETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Read parameters failed.
        /// </summary>
        public static string NWC_CANopen_READ_PARAMETER_FAILED {
            get {
                return ResourceManager.GetString("NWC_CANopen_READ_PARAMETER_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Read successfully.
        /// </summary>
        public static string NWC_CANopen_READ_PARAMETER_SUCCESSFUL {
            get {
                return ResourceManager.GetString("NWC_CANopen_READ_PARAMETER_SUCCESSFUL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Please ensure the drive operating mode is set to remote mode, then retry..
        /// </summary>
        public static string NWC_CANOPEN_REMOTE_MODE {
            get {
                return ResourceManager.GetString("NWC_CANOPEN_REMOTE_MODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Response.
        /// </summary>
        public static string NWC_CANopen_RESPONSE {
            get {
                return ResourceManager.GetString("NWC_CANopen_RESPONSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Scan successfully.
        /// </summary>
        public static string NWC_CANopen_SCAN_Successfully {
            get {
                return ResourceManager.GetString("NWC_CANopen_SCAN_Successfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Data  Sent.
        /// </summary>
        public static string NWC_CANopen_SDO_REQUEST {
            get {
                return ResourceManager.GetString("NWC_CANopen_SDO_REQUEST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Data  Received.
        /// </summary>
        public static string NWC_CANopen_SDO_RESPONSE {
            get {
                return ResourceManager.GetString("NWC_CANopen_SDO_RESPONSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to SDO Max Support.
        /// </summary>
        public static string NWC_CANOPEN_SDOMAX {
            get {
                return ResourceManager.GetString("NWC_CANOPEN_SDOMAX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Message Received.
        /// </summary>
        public static string NWC_Canopen_SDOReceive {
            get {
                return ResourceManager.GetString("NWC_Canopen_SDOReceive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Message Sent.
        /// </summary>
        public static string NWC_Canopen_SDOSend {
            get {
                return ResourceManager.GetString("NWC_Canopen_SDOSend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Send SDO Message.
        /// </summary>
        public static string NWC_CANopen_SEND_SDO {
            get {
                return ResourceManager.GetString("NWC_CANopen_SEND_SDO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Send Data.
        /// </summary>
        public static string NWC_Canopen_SendData {
            get {
                return ResourceManager.GetString("NWC_Canopen_SendData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Set Work Mode.
        /// </summary>
        public static string NWC_Canopen_Set_WorkMode {
            get {
                return ResourceManager.GetString("NWC_Canopen_Set_WorkMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to CANopen working mode is set as follow: when IDA is in 301 slave mode, convert the master station into 301 working mode to download PDO mapping table..
        /// </summary>
        public static string NWC_CANopen_SLAVE_MODE_NOT_SUPPORT_DOWNLOAD {
            get {
                return ResourceManager.GetString("NWC_CANopen_SLAVE_MODE_NOT_SUPPORT_DOWNLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to CANopen working mode is set as follow: when IDA is in 301 slave mode, convert the master station into 301 working mode to upload PDO mapping table..
        /// </summary>
        public static string NWC_CANopen_SLAVE_MODE_NOT_SUPPORT_UPLOAD {
            get {
                return ResourceManager.GetString("NWC_CANopen_SLAVE_MODE_NOT_SUPPORT_UPLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Slave Property.
        /// </summary>
        public static string NWC_CANopen_SLAVE_PROPERTY {
            get {
                return ResourceManager.GetString("NWC_CANopen_SLAVE_PROPERTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Slave Heartbeat Producer Time.
        /// </summary>
        public static string NWC_Canopen_SlaveHeartbeatProducerTime {
            get {
                return ResourceManager.GetString("NWC_Canopen_SlaveHeartbeatProducerTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Status.
        /// </summary>
        public static string NWC_CANopen_STATUS {
            get {
                return ResourceManager.GetString("NWC_CANopen_STATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to SYNC Cycle.
        /// </summary>
        public static string NWC_Canopen_SYNCCycle {
            get {
                return ResourceManager.GetString("NWC_Canopen_SYNCCycle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to SYNC Object.
        /// </summary>
        public static string NWC_Canopen_SYNCObject {
            get {
                return ResourceManager.GetString("NWC_Canopen_SYNCObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Timeout Notice.
        /// </summary>
        public static string NWC_Canopen_TimeoutNotice {
            get {
                return ResourceManager.GetString("NWC_Canopen_TimeoutNotice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to UnCheck All.
        /// </summary>
        public static string NWC_Canopen_UncheckAll {
            get {
                return ResourceManager.GetString("NWC_Canopen_UncheckAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Upload parameters failed.
        /// </summary>
        public static string NWC_CANopen_UPLOAD_FAILED {
            get {
                return ResourceManager.GetString("NWC_CANopen_UPLOAD_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Sample: 5B 01 can be received.
        /// </summary>
        public static string NWC_CANopen_VALUE_EXAMPLE {
            get {
                return ResourceManager.GetString("NWC_CANopen_VALUE_EXAMPLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Vendor Code.
        /// </summary>
        public static string NWC_Canopen_VendorCode {
            get {
                return ResourceManager.GetString("NWC_Canopen_VendorCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Found compatibility, but network configuration has been set to compatible..
        /// </summary>
        public static string NWC_CANopen_Warning_Compatibility {
            get {
                return ResourceManager.GetString("NWC_CANopen_Warning_Compatibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Watchdog Time.
        /// </summary>
        public static string NWC_CANopen_WATCH_TIME {
            get {
                return ResourceManager.GetString("NWC_CANopen_WATCH_TIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Work Mode.
        /// </summary>
        public static string NWC_Canopen_WorkMode {
            get {
                return ResourceManager.GetString("NWC_Canopen_WorkMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to CAN Open Work Mode Of Manual Setting: According to the manual, as standard DS301 when drive is slave.
        /// </summary>
        public static string NWC_CANOPEN_WORKMODE_DS301 {
            get {
                return ResourceManager.GetString("NWC_CANOPEN_WORKMODE_DS301", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Master.
        /// </summary>
        public static string NWC_Canopen_WorkMode_Master {
            get {
                return ResourceManager.GetString("NWC_Canopen_WorkMode_Master", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Slave.
        /// </summary>
        public static string NWC_Canopen_WorkMode_Slave {
            get {
                return ResourceManager.GetString("NWC_Canopen_WorkMode_Slave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Write complete.
        ///CAN0: Write failed.
        ///CAN1: Write failed.
        ///CAN2: Write successfully.
        ///CAN3: Write successfully.
        ///CAN4: Write failed.
        ///CAN5: Write successfully..
        /// </summary>
        public static string NWC_CANopen_WRITE_PARAMETER_COMPLETE {
            get {
                return ResourceManager.GetString("NWC_CANopen_WRITE_PARAMETER_COMPLETE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Write parameters failed.
        /// </summary>
        public static string NWC_CANopen_WRITE_PARAMETER_FAILED {
            get {
                return ResourceManager.GetString("NWC_CANopen_WRITE_PARAMETER_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Write successfully.
        /// </summary>
        public static string NWC_CANopen_WRITE_PARAMETER_SUCCESSFUL {
            get {
                return ResourceManager.GetString("NWC_CANopen_WRITE_PARAMETER_SUCCESSFUL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to The check result does not meet the requirements! .
        /// </summary>
        public static string NWC_CHECK_ERRORHINT {
            get {
                return ResourceManager.GetString("NWC_CHECK_ERRORHINT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Check Result.
        /// </summary>
        public static string NWC_CHECKRESULT {
            get {
                return ResourceManager.GetString("NWC_CHECKRESULT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to No valid ethernet driver is detected. Please make sure there is a valid ARP item in the arp table..
        /// </summary>
        public static string NWC_COMMGR_NO_ETHERNET_DRIVER_WARNING {
            get {
                return ResourceManager.GetString("NWC_COMMGR_NO_ETHERNET_DRIVER_WARNING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Network communication parameters are not consistent, there may be communication errors..
        /// </summary>
        public static string NWC_COMMUNICATION_PARAMETERS_ARE_INCONSISTENT {
            get {
                return ResourceManager.GetString("NWC_COMMUNICATION_PARAMETERS_ARE_INCONSISTENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Connect Network Parameter.
        /// </summary>
        public static string NWC_CONNECTION_NETWORKPARA {
            get {
                return ResourceManager.GetString("NWC_CONNECTION_NETWORKPARA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Connect Vertical Line Error.
        /// </summary>
        public static string NWC_CONNECTVERTICALLINE_ERROR {
            get {
                return ResourceManager.GetString("NWC_CONNECTVERTICALLINE_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Convert you input to Number failed!.
        /// </summary>
        public static string NWC_CONVERT_STRING_TO_NUMBER_ERROR {
            get {
                return ResourceManager.GetString("NWC_CONVERT_STRING_TO_NUMBER_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Create Data Exchange table failed, please try again!.
        /// </summary>
        public static string NWC_CREATE_DATAEX_ERROR {
            get {
                return ResourceManager.GetString("NWC_CREATE_DATAEX_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Create Device Error, Device description file(.DDF) lost!.
        /// </summary>
        public static string NWC_CREATEDEV_ERROR_LOSSDDF {
            get {
                return ResourceManager.GetString("NWC_CREATEDEV_ERROR_LOSSDDF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Create Device Error, Device information is null!.
        /// </summary>
        public static string NWC_CREATEDEV_ERROR_NULL {
            get {
                return ResourceManager.GetString("NWC_CREATEDEV_ERROR_NULL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Create Network.
        /// </summary>
        public static string NWC_CreateNW {
            get {
                return ResourceManager.GetString("NWC_CreateNW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Data Exchange.
        /// </summary>
        public static string NWC_Data_Exchange {
            get {
                return ResourceManager.GetString("NWC_Data_Exchange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Please set data communication rate of drives to 2M or below..
        /// </summary>
        public static string NWC_DATAEX_CAN_ONLINE_MSG_E0 {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CAN_ONLINE_MSG_E0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Please set the data communication time of the drive  units of the data communication time unit to which DATAex..
        /// </summary>
        public static string NWC_DATAEX_CAN_ONLINE_MSG_E1 {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CAN_ONLINE_MSG_E1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Please set the drive&apos;s data communication times as units the data communication times unit to which DATAex can convert.
        /// </summary>
        public static string NWC_DATAEX_CAN_ONLINE_MSG_E2 {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CAN_ONLINE_MSG_E2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Please set drives node ID over 0x40..
        /// </summary>
        public static string NWC_DATAEX_CAN_ONLINE_MSG_E3 {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CAN_ONLINE_MSG_E3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to CANOpen must set master source to xAO and secondary source to xAI (x=1, 2) when you use CANopen protocol and open data communication..
        /// </summary>
        public static string NWC_DATAEX_CAN_ONLINE_MSG_E4 {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CAN_ONLINE_MSG_E4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Please set drive axis source is CAN NODE B instead of QECR when you use card FC-CAN..
        /// </summary>
        public static string NWC_DATAEX_CAN_ONLINE_MSG_E5 {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CAN_ONLINE_MSG_E5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Please set parameter [P1-183] for PR as follows when you use CanOpen with protocol: DS401..
        /// </summary>
        public static string NWC_DATAEX_CAN_ONLINE_MSG_E6 {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CAN_ONLINE_MSG_E6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Please set the same data communication rate for master and slaves..
        /// </summary>
        public static string NWC_DATAEX_CAN_ONLINE_MSG_E7 {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CAN_ONLINE_MSG_E7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Please set the same data communication time for master and slaves..
        /// </summary>
        public static string NWC_DATAEX_CAN_ONLINE_MSG_E8 {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CAN_ONLINE_MSG_E8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Open data communication does not support these network modules..
        /// </summary>
        public static string NWC_DATAEX_CAN_ONLINE_NOT_SUPPORT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CAN_ONLINE_NOT_SUPPORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Disable.
        /// </summary>
        public static string NWC_DATAEX_CANOPEN_MSG_DISABLE_TAG {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CANOPEN_MSG_DISABLE_TAG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Please enable data exchange  table first  and then try again..
        /// </summary>
        public static string NWC_DATAEX_CANOPEN_MSG_ENABLE_DATA_EXCHANGE_TABLE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CANOPEN_MSG_ENABLE_DATA_EXCHANGE_TABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to PDO mapping variables entry is too much (maximum can be set to 32)..
        /// </summary>
        public static string NWC_DATAEX_CANOPEN_MSG_TOO_MUCH_MAPPING {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CANOPEN_MSG_TOO_MUCH_MAPPING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Access Type.
        /// </summary>
        public static string NWC_DATAEX_CANOPEN_UI_ACCESSTYPE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CANOPEN_UI_ACCESSTYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Searches for a localized string similar to Add Mapping.
        /// </summary>
        public static string NWC_DATAEX_CANOPEN_UI_ADD_MAPPING {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CANOPEN_UI_ADD_MAPPING", resourceCulture);
            }
        }
    }
}

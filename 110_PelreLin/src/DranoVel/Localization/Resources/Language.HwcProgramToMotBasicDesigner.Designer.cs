namespace PelreLin.DranoVel.Localization.Resources {
    public partial class Language {

        public static string HWC_PROGRAM_CLEAN {
            get {
                return ResourceManager.GetString("HWC_PROGRAM_CLEAN", resourceCulture);
            }
        }

        public static string HWC_PropertyWindow {
            get {
                return ResourceManager.GetString("HWC_PropertyWindow", resourceCulture);
            }
        }

        public static string HWC_Purchase_List {
            get {
                return ResourceManager.GetString("HWC_Purchase_List", resourceCulture);
            }
        }

        public static string HWC_PurchasingList {
            get {
                return ResourceManager.GetString("HWC_PurchasingList", resourceCulture);
            }
        }

        public static string HWC_REMOTE_MODULE_IS_NOT_SAME_AS_CURRENT {
            get {
                return ResourceManager.GetString("HWC_REMOTE_MODULE_IS_NOT_SAME_AS_CURRENT", resourceCulture);
            }
        }

        public static string HWC_REMOTE_NET_SEL_DESCRIPTION {
            get {
                return ResourceManager.GetString("HWC_REMOTE_NET_SEL_DESCRIPTION", resourceCulture);
            }
        }

        public static string HWC_RemoteIO {
            get {
                return ResourceManager.GetString("HWC_RemoteIO", resourceCulture);
            }
        }

        public static string HWC_RESET_REGISTER_ADDRESS {
            get {
                return ResourceManager.GetString("HWC_RESET_REGISTER_ADDRESS", resourceCulture);
            }
        }

        public static string HWC_RESOURCE_BIT_RANGE {
            get {
                return ResourceManager.GetString("HWC_RESOURCE_BIT_RANGE", resourceCulture);
            }
        }

        public static string HWC_Restart {
            get {
                return ResourceManager.GetString("HWC_Restart", resourceCulture);
            }
        }

        public static string HWC_Retain_Area {
            get {
                return ResourceManager.GetString("HWC_Retain_Area", resourceCulture);
            }
        }

        public static string HWC_RIO {
            get {
                return ResourceManager.GetString("HWC_RIO", resourceCulture);
            }
        }

        public static string HWC_RIO_Network {
            get {
                return ResourceManager.GetString("HWC_RIO_Network", resourceCulture);
            }
        }

        public static string HWC_RIODevHWConfig {
            get {
                return ResourceManager.GetString("HWC_RIODevHWConfig", resourceCulture);
            }
        }

        public static string HWC_RIODevive {
            get {
                return ResourceManager.GetString("HWC_RIODevive", resourceCulture);
            }
        }

        public static string HWC_RobotController {
            get {
                return ResourceManager.GetString("HWC_RobotController", resourceCulture);
            }
        }

        public static string HWC_RTC_COMPUTER {
            get {
                return ResourceManager.GetString("HWC_RTC_COMPUTER", resourceCulture);
            }
        }

        public static string HWC_RTC_CUSTOM {
            get {
                return ResourceManager.GetString("HWC_RTC_CUSTOM", resourceCulture);
            }
        }

        public static string HWC_SET_RTC {
            get {
                return ResourceManager.GetString("HWC_SET_RTC", resourceCulture);
            }
        }

        public static string HWC_SHOW_DETAIL_INFO {
            get {
                return ResourceManager.GetString("HWC_SHOW_DETAIL_INFO", resourceCulture);
            }
        }

        public static string HWC_Shutdown {
            get {
                return ResourceManager.GetString("HWC_Shutdown", resourceCulture);
            }
        }

        public static string HWC_SLOT {
            get {
                return ResourceManager.GetString("HWC_SLOT", resourceCulture);
            }
        }

        public static string HWC_SUB_CORE {
            get {
                return ResourceManager.GetString("HWC_SUB_CORE", resourceCulture);
            }
        }

        public static string HWC_TBL_AVAILABLE_REGISTER_RANGE {
            get {
                return ResourceManager.GetString("HWC_TBL_AVAILABLE_REGISTER_RANGE", resourceCulture);
            }
        }

        public static string HWC_TBL_AXIS_NO {
            get {
                return ResourceManager.GetString("HWC_TBL_AXIS_NO", resourceCulture);
            }
        }

        public static string HWC_TBL_AXIS_NUMBER {
            get {
                return ResourceManager.GetString("HWC_TBL_AXIS_NUMBER", resourceCulture);
            }
        }

        public static string HWC_TBL_AXIS_POSITION {
            get {
                return ResourceManager.GetString("HWC_TBL_AXIS_POSITION", resourceCulture);
            }
        }

        public static string HWC_TBL_COMMENT {
            get {
                return ResourceManager.GetString("HWC_TBL_COMMENT", resourceCulture);
            }
        }

        public static string HWC_TBL_CPU_GROUP {
            get {
                return ResourceManager.GetString("HWC_TBL_CPU_GROUP", resourceCulture);
            }
        }

        public static string HWC_TBL_DDF_VERSION {
            get {
                return ResourceManager.GetString("HWC_TBL_DDF_VERSION", resourceCulture);
            }
        }

        public static string HWC_TBL_DESCRIPTION {
            get {
                return ResourceManager.GetString("HWC_TBL_DESCRIPTION", resourceCulture);
            }
        }

        public static string HWC_TBL_EXTENSION_NO {
            get {
                return ResourceManager.GetString("HWC_TBL_EXTENSION_NO", resourceCulture);
            }
        }

        public static string HWC_TBL_FIRMWARE_CHANGED {
            get {
                return ResourceManager.GetString("HWC_TBL_FIRMWARE_CHANGED", resourceCulture);
            }
        }

        public static string HWC_TBL_INPUT_DEVICE_RANGE {
            get {
                return ResourceManager.GetString("HWC_TBL_INPUT_DEVICE_RANGE", resourceCulture);
            }
        }

        public static string HWC_TBL_IO_MAPPING {
            get {
                return ResourceManager.GetString("HWC_TBL_IO_MAPPING", resourceCulture);
            }
        }

        public static string HWC_TBL_LEFT {
            get {
                return ResourceManager.GetString("HWC_TBL_LEFT", resourceCulture);
            }
        }

        public static string HWC_TBL_LEFT_SLOT {
            get {
                return ResourceManager.GetString("HWC_TBL_LEFT_SLOT", resourceCulture);
            }
        }

        public static string HWC_TBL_MODULE_NAME {
            get {
                return ResourceManager.GetString("HWC_TBL_MODULE_NAME", resourceCulture);
            }
        }

        public static string HWC_TBL_MODULE_SETTING_TABLE {
            get {
                return ResourceManager.GetString("HWC_TBL_MODULE_SETTING_TABLE", resourceCulture);
            }
        }

        public static string HWC_TBL_NO_FUNC_CARD_SELECTED {
            get {
                return ResourceManager.GetString("HWC_TBL_NO_FUNC_CARD_SELECTED", resourceCulture);
            }
        }

        public static string HWC_TBL_OCCUPIED_TWENTY_REGITSER_D {
            get {
                return ResourceManager.GetString("HWC_TBL_OCCUPIED_TWENTY_REGITSER_D", resourceCulture);
            }
        }

        public static string HWC_TBL_OUTPUT_DEVICE_RANGE {
            get {
                return ResourceManager.GetString("HWC_TBL_OUTPUT_DEVICE_RANGE", resourceCulture);
            }
        }

        public static string HWC_TBL_PLC_VARIABLE {
            get {
                return ResourceManager.GetString("HWC_TBL_PLC_VARIABLE", resourceCulture);
            }
        }

        public static string HWC_TBL_POWER_CONSUMPTION {
            get {
                return ResourceManager.GetString("HWC_TBL_POWER_CONSUMPTION", resourceCulture);
            }
        }

        public static string HWC_TBL_REC_SLOT {
            get {
                return ResourceManager.GetString("HWC_TBL_REC_SLOT", resourceCulture);
            }
        }

        public static string HWC_TBL_REGISTER_NUMBER {
            get {
                return ResourceManager.GetString("HWC_TBL_REGISTER_NUMBER", resourceCulture);
            }
        }

        public static string HWC_TBL_REGISTER_RANGE {
            get {
                return ResourceManager.GetString("HWC_TBL_REGISTER_RANGE", resourceCulture);
            }
        }

        public static string HWC_TBL_REMOTE_GROUP {
            get {
                return ResourceManager.GetString("HWC_TBL_REMOTE_GROUP", resourceCulture);
            }
        }

        public static string HWC_TBL_RIGHT {
            get {
                return ResourceManager.GetString("HWC_TBL_RIGHT", resourceCulture);
            }
        }

        public static string HWC_TBL_RIGHT_SLOT {
            get {
                return ResourceManager.GetString("HWC_TBL_RIGHT_SLOT", resourceCulture);
            }
        }

        public static string HWC_TBL_SELECT_MODEL {
            get {
                return ResourceManager.GetString("HWC_TBL_SELECT_MODEL", resourceCulture);
            }
        }

        public static string HWC_TBL_SHOW_REG_RANGE_SETTING {
            get {
                return ResourceManager.GetString("HWC_TBL_SHOW_REG_RANGE_SETTING", resourceCulture);
            }
        }

        public static string HWC_TBL_SLOT_NO {
            get {
                return ResourceManager.GetString("HWC_TBL_SLOT_NO", resourceCulture);
            }
        }

        public static string HWC_TBL_TYPE {
            get {
                return ResourceManager.GetString("HWC_TBL_TYPE", resourceCulture);
            }
        }

        public static string HWC_TEMP_MODULE_SOFTWARE {
            get {
                return ResourceManager.GetString("HWC_TEMP_MODULE_SOFTWARE", resourceCulture);
            }
        }

        public static string HWC_TEMP_MODULE_SOFTWARE_NTCWIZARD {
            get {
                return ResourceManager.GetString("HWC_TEMP_MODULE_SOFTWARE_NTCWIZARD", resourceCulture);
            }
        }

        public static string HWC_TEMP_MODULE_SOFTWARE_TEMPMONITORWIZARD {
            get {
                return ResourceManager.GetString("HWC_TEMP_MODULE_SOFTWARE_TEMPMONITORWIZARD", resourceCulture);
            }
        }

        public static string HWC_TEMPERATURE_MODULES {
            get {
                return ResourceManager.GetString("HWC_TEMPERATURE_MODULES", resourceCulture);
            }
        }

        public static string HWC_TEMPERATURE_REOPEN {
            get {
                return ResourceManager.GetString("HWC_TEMPERATURE_REOPEN", resourceCulture);
            }
        }

        public static string HWC_TOTAL_SLOTNUMBER {
            get {
                return ResourceManager.GetString("HWC_TOTAL_SLOTNUMBER", resourceCulture);
            }
        }

        public static string HWC_TU_CONFIG_REOPEN {
            get {
                return ResourceManager.GetString("HWC_TU_CONFIG_REOPEN", resourceCulture);
            }
        }

        public static string HWC_UNIT_CURRENT_MA {
            get {
                return ResourceManager.GetString("HWC_UNIT_CURRENT_MA", resourceCulture);
            }
        }

        public static string HWC_UNIT_WIDTH_MM {
            get {
                return ResourceManager.GetString("HWC_UNIT_WIDTH_MM", resourceCulture);
            }
        }

        public static string HWC_USED_SLOTNUMBER {
            get {
                return ResourceManager.GetString("HWC_USED_SLOTNUMBER", resourceCulture);
            }
        }

        public static string HWC_WEIGHT_SOFTWARE {
            get {
                return ResourceManager.GetString("HWC_WEIGHT_SOFTWARE", resourceCulture);
            }
        }

        public static string HWC_WRITE {
            get {
                return ResourceManager.GetString("HWC_WRITE", resourceCulture);
            }
        }

        public static string LIB_Error_Object_Name_Duplicated {
            get {
                return ResourceManager.GetString("LIB_Error_Object_Name_Duplicated", resourceCulture);
            }
        }

        public static string LIB_Error_Object_Name_Invalid {
            get {
                return ResourceManager.GetString("LIB_Error_Object_Name_Invalid", resourceCulture);
            }
        }

        public static string LIB_Install {
            get {
                return ResourceManager.GetString("LIB_Install", resourceCulture);
            }
        }

        public static string LIB_Installed_Libraries {
            get {
                return ResourceManager.GetString("LIB_Installed_Libraries", resourceCulture);
            }
        }

        public static string LIB_Library_Name {
            get {
                return ResourceManager.GetString("LIB_Library_Name", resourceCulture);
            }
        }

        public static string LIB_Property_Company {
            get {
                return ResourceManager.GetString("LIB_Property_Company", resourceCulture);
            }
        }

        public static string LIB_Property_NameSpace {
            get {
                return ResourceManager.GetString("LIB_Property_NameSpace", resourceCulture);
            }
        }

        public static string LIB_Property_UpdateLibHelp {
            get {
                return ResourceManager.GetString("LIB_Property_UpdateLibHelp", resourceCulture);
            }
        }

        public static string LIB_Uninstall {
            get {
                return ResourceManager.GetString("LIB_Uninstall", resourceCulture);
            }
        }

        public static string LIC_LicenseName {
            get {
                return ResourceManager.GetString("LIC_LicenseName", resourceCulture);
            }
        }

        public static string LIC_LicenseOrganization {
            get {
                return ResourceManager.GetString("LIC_LicenseOrganization", resourceCulture);
            }
        }

        public static string LIC_LicenseProductID {
            get {
                return ResourceManager.GetString("LIC_LicenseProductID", resourceCulture);
            }
        }

        public static string LIC_LicenseTip {
            get {
                return ResourceManager.GetString("LIC_LicenseTip", resourceCulture);
            }
        }

        public static string LOG_VIEWER_BOARD_NUMBER {
            get {
                return ResourceManager.GetString("LOG_VIEWER_BOARD_NUMBER", resourceCulture);
            }
        }

        public static string LOG_VIEWER_DATE_TIME {
            get {
                return ResourceManager.GetString("LOG_VIEWER_DATE_TIME", resourceCulture);
            }
        }

        public static string LOG_VIEWER_DESCRIPTION {
            get {
                return ResourceManager.GetString("LOG_VIEWER_DESCRIPTION", resourceCulture);
            }
        }

        public static string LOG_VIEWER_DETAIL {
            get {
                return ResourceManager.GetString("LOG_VIEWER_DETAIL", resourceCulture);
            }
        }

        public static string LOG_VIEWER_ERROR_CODE {
            get {
                return ResourceManager.GetString("LOG_VIEWER_ERROR_CODE", resourceCulture);
            }
        }

        public static string LOG_VIEWER_ERROR_LOG_TITLE {
            get {
                return ResourceManager.GetString("LOG_VIEWER_ERROR_LOG_TITLE", resourceCulture);
            }
        }

        public static string LOG_VIEWER_MODULE {
            get {
                return ResourceManager.GetString("LOG_VIEWER_MODULE", resourceCulture);
            }
        }

        public static string LOG_VIEWER_OPEN_LOG_FILE {
            get {
                return ResourceManager.GetString("LOG_VIEWER_OPEN_LOG_FILE", resourceCulture);
            }
        }

        public static string LOG_VIEWER_SLOT_NUMBER {
            get {
                return ResourceManager.GetString("LOG_VIEWER_SLOT_NUMBER", resourceCulture);
            }
        }

        public static string LOG_VIEWER_STATUS {
            get {
                return ResourceManager.GetString("LOG_VIEWER_STATUS", resourceCulture);
            }
        }

        public static string LOG_VIEWER_STATUS_LOG_TITLE {
            get {
                return ResourceManager.GetString("LOG_VIEWER_STATUS_LOG_TITLE", resourceCulture);
            }
        }

        public static string MG_DATAEX_WARN {
            get {
                return ResourceManager.GetString("MG_DATAEX_WARN", resourceCulture);
            }
        }

        public static string MG_DATAEX_WARN_TS {
            get {
                return ResourceManager.GetString("MG_DATAEX_WARN_TS", resourceCulture);
            }
        }

        public static string MG_ECam_Non_Retain_Initialization_Information {
            get {
                return ResourceManager.GetString("MG_ECam_Non_Retain_Initialization_Information", resourceCulture);
            }
        }

        public static string MG_Header {
            get {
                return ResourceManager.GetString("MG_Header", resourceCulture);
            }
        }

        public static string MG_INCONSISTENT {
            get {
                return ResourceManager.GetString("MG_INCONSISTENT", resourceCulture);
            }
        }

        public static string MG_NO_EDS {
            get {
                return ResourceManager.GetString("MG_NO_EDS", resourceCulture);
            }
        }

        public static string MG_NO_HWC {
            get {
                return ResourceManager.GetString("MG_NO_HWC", resourceCulture);
            }
        }

        public static string MG_NOT_SUPPORT_FC {
            get {
                return ResourceManager.GetString("MG_NOT_SUPPORT_FC", resourceCulture);
            }
        }

        public static string MG_NOTALLOW_MODULETODEVICE {
            get {
                return ResourceManager.GetString("MG_NOTALLOW_MODULETODEVICE", resourceCulture);
            }
        }

        public static string MG_NOTALLOW_RTUMODULE {
            get {
                return ResourceManager.GetString("MG_NOTALLOW_RTUMODULE", resourceCulture);
            }
        }

        public static string MG_NOTSUPPORT {
            get {
                return ResourceManager.GetString("MG_NOTSUPPORT", resourceCulture);
            }
        }

        public static string MG_NOTSUPPORT_SERIES {
            get {
                return ResourceManager.GetString("MG_NOTSUPPORT_SERIES", resourceCulture);
            }
        }

        public static string MG_OVER_MAXRTU {
            get {
                return ResourceManager.GetString("MG_OVER_MAXRTU", resourceCulture);
            }
        }

        public static string MG_RemoveDefaultDataEx {
            get {
                return ResourceManager.GetString("MG_RemoveDefaultDataEx", resourceCulture);
            }
        }

        public static string MG_REOPEN_HWC {
            get {
                return ResourceManager.GetString("MG_REOPEN_HWC", resourceCulture);
            }
        }

        public static string MG_SCM_DATAEX_WARN {
            get {
                return ResourceManager.GetString("MG_SCM_DATAEX_WARN", resourceCulture);
            }
        }

        public static string MG_USE_GENERAL {
            get {
                return ResourceManager.GetString("MG_USE_GENERAL", resourceCulture);
            }
        }

        public static string MOT_AddAxis {
            get {
                return ResourceManager.GetString("MOT_AddAxis", resourceCulture);
            }
        }

        public static string MOT_ASDASoft_NOT_INSTALL {
            get {
                return ResourceManager.GetString("MOT_ASDASoft_NOT_INSTALL", resourceCulture);
            }
        }

        public static string MOT_ASDASoft_STARTUP_FAILED {
            get {
                return ResourceManager.GetString("MOT_ASDASoft_STARTUP_FAILED", resourceCulture);
            }
        }

        public static string MOT_ASDASoft_STARTUP_PARA_WRONG {
            get {
                return ResourceManager.GetString("MOT_ASDASoft_STARTUP_PARA_WRONG", resourceCulture);
            }
        }

        public static string MOT_ASSIGN {
            get {
                return ResourceManager.GetString("MOT_ASSIGN", resourceCulture);
            }
        }

        public static string MOT_Axes {
            get {
                return ResourceManager.GetString("MOT_Axes", resourceCulture);
            }
        }

        public static string MOT_AxesGroup {
            get {
                return ResourceManager.GetString("MOT_AxesGroup", resourceCulture);
            }
        }

        public static string MOT_Axis_Downloading_Confirm {
            get {
                return ResourceManager.GetString("MOT_Axis_Downloading_Confirm", resourceCulture);
            }
        }

        public static string MOT_AXIS_ERROR {
            get {
                return ResourceManager.GetString("MOT_AXIS_ERROR", resourceCulture);
            }
        }

        public static string MOT_Axis_FunctionView {
            get {
                return ResourceManager.GetString("MOT_Axis_FunctionView", resourceCulture);
            }
        }

        public static string MOT_Axis_Group_Setting {
            get {
                return ResourceManager.GetString("MOT_Axis_Group_Setting", resourceCulture);
            }
        }

        public static string MOT_Axis_Group_Test {
            get {
                return ResourceManager.GetString("MOT_Axis_Group_Test", resourceCulture);
            }
        }

        public static string MOT_AXIS_OUT_OF_MAX {
            get {
                return ResourceManager.GetString("MOT_AXIS_OUT_OF_MAX", resourceCulture);
            }
        }

        public static string MOT_AXIS_Out_OF_SERVO_AXIS_NUM {
            get {
                return ResourceManager.GetString("MOT_AXIS_Out_OF_SERVO_AXIS_NUM", resourceCulture);
            }
        }

        public static string MOT_Axis_ParameterView {
            get {
                return ResourceManager.GetString("MOT_Axis_ParameterView", resourceCulture);
            }
        }

        public static string MOT_Axis_Setting {
            get {
                return ResourceManager.GetString("MOT_Axis_Setting", resourceCulture);
            }
        }

        public static string MOT_Axis_Test {
            get {
                return ResourceManager.GetString("MOT_Axis_Test", resourceCulture);
            }
        }

        public static string MOT_Axis_Unit_Conversion {
            get {
                return ResourceManager.GetString("MOT_Axis_Unit_Conversion", resourceCulture);
            }
        }

        public static string MOT_AxisBindingSetting {
            get {
                return ResourceManager.GetString("MOT_AxisBindingSetting", resourceCulture);
            }
        }

        public static string MOT_AxisCommissioning {
            get {
                return ResourceManager.GetString("MOT_AxisCommissioning", resourceCulture);
            }
        }

        public static string MOT_AxisGeneralOperationSetting {
            get {
                return ResourceManager.GetString("MOT_AxisGeneralOperationSetting", resourceCulture);
            }
        }

        public static string MOT_AxisHomingSetting {
            get {
                return ResourceManager.GetString("MOT_AxisHomingSetting", resourceCulture);
            }
        }

        public static string MOT_AxisMonitorSetting {
            get {
                return ResourceManager.GetString("MOT_AxisMonitorSetting", resourceCulture);
            }
        }

        public static string MOT_AxisNodeID {
            get {
                return ResourceManager.GetString("MOT_AxisNodeID", resourceCulture);
            }
        }

        public static string MOT_AxisOtherEmergencyStop {
            get {
                return ResourceManager.GetString("MOT_AxisOtherEmergencyStop", resourceCulture);
            }
        }

        public static string MOT_AxisPositionCounterSetting {
            get {
                return ResourceManager.GetString("MOT_AxisPositionCounterSetting", resourceCulture);
            }
        }

        public static string MOT_AxisPositionLimitsSetting {
            get {
                return ResourceManager.GetString("MOT_AxisPositionLimitsSetting", resourceCulture);
            }
        }

        public static string MOT_AxisServoDriveSetting {
            get {
                return ResourceManager.GetString("MOT_AxisServoDriveSetting", resourceCulture);
            }
        }

        public static string MOT_AxisType {
            get {
                return ResourceManager.GetString("MOT_AxisType", resourceCulture);
            }
        }

        public static string MOT_AxisUserID {
            get {
                return ResourceManager.GetString("MOT_AxisUserID", resourceCulture);
            }
        }

        public static string MOT_AxisUsingState {
            get {
                return ResourceManager.GetString("MOT_AxisUsingState", resourceCulture);
            }
        }

        public static string MOT_AxisVariableName {
            get {
                return ResourceManager.GetString("MOT_AxisVariableName", resourceCulture);
            }
        }

        public static string MOT_AxisWarningSetting {
            get {
                return ResourceManager.GetString("MOT_AxisWarningSetting", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_FAV_AXES_GROUP_PARA {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_FAV_AXES_GROUP_PARA", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_FAV_AXES_PARA {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_FAV_AXES_PARA", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_FAV_COORDINATE_CALIBRATION {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_FAV_COORDINATE_CALIBRATION", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_FAV_E_CAM {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_FAV_E_CAM", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_FAV_G_CODE {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_FAV_G_CODE", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_FAV_HIGH_SPEED_GRAB_POS {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_FAV_HIGH_SPEED_GRAB_POS", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_FAV_JOINT_POSITION {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_FAV_JOINT_POSITION", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_FAV_MECHANICAL_SETTINGS {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_FAV_MECHANICAL_SETTINGS", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_FAV_MOTION_PARA_SETTINGS {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_FAV_MOTION_PARA_SETTINGS", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_FAV_MOTION_PLANNING {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_FAV_MOTION_PLANNING", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_FAV_NC_PARA {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_FAV_NC_PARA", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_FAV_OPERATION_MODE {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_FAV_OPERATION_MODE", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_FAV_OTHER_AXIS {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_FAV_OTHER_AXIS", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_FAV_POS_PLANNING {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_FAV_POS_PLANNING", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_FAV_ROBOT_ARM_ENDPOINT {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_FAV_ROBOT_ARM_ENDPOINT", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_ADD_AXIS {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_ADD_AXIS", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_ADD_AXIS_GROUP {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_ADD_AXIS_GROUP", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_ADD_E_CAM {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_ADD_E_CAM", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_ADD_G_CODE {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_ADD_G_CODE", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_ADD_POS_PLAN_TABLE {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_ADD_POS_PLAN_TABLE", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_ALL_AXIS_LIST {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_ALL_AXIS_LIST", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_ALL_GROUP_LIST {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_ALL_GROUP_LIST", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_AXIS_GROUP_ID {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_AXIS_GROUP_ID", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_AXIS_GROUP_NAME {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_AXIS_GROUP_NAME", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_AXIS_ID {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_AXIS_ID", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_AXIS_LIST {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_AXIS_LIST", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_AXIS_NAME {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_AXIS_NAME", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_AXIS_TYPE {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_AXIS_TYPE", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_E_CAM_ID {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_E_CAM_ID", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_E_CAM_NAME {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_E_CAM_NAME", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_G_CODE_ID {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_G_CODE_ID", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_G_CODE_NAME {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_G_CODE_NAME", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_POS_PLAN_TABLE {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_POS_PLAN_TABLE", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_POS_PLAN_TABLE_ID {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_POS_PLAN_TABLE_ID", resourceCulture);
            }
        }

        public static string MOT_BASICDESIGNER_MOTION_POS_PLAN_TABLE_NAME {
            get {
                return ResourceManager.GetString("MOT_BASICDESIGNER_MOTION_POS_PLAN_TABLE_NAME", resourceCulture);
            }
        }
    }
}

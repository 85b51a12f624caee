namespace PelreLin.DranoVel.Localization.Resources
{
    public partial class Language
    {
        public static string CMS_MonitorTable_InputRegisterInvalid
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_InputRegisterInvalid", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_InputRegisterOverRange
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_InputRegisterOverRange", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_InsertMode
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_InsertMode", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_MoveDown
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_MoveDown", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_MoveUp
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_MoveUp", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_Name
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_Name", resourceCulture);
            }
        }
        public static string CMS_MONITORTABLE_NEED_TO_IN_ONLINE_MODE
        {
            get
            {
                return ResourceManager.GetString("CMS_MONITORTABLE_NEED_TO_IN_ONLINE_MODE", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_OK
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_OK", resourceCulture);
            }
        }
        public static string CMS_MONITORTABLE_OUT_OF_RANGE
        {
            get
            {
                return ResourceManager.GetString("CMS_MONITORTABLE_OUT_OF_RANGE", resourceCulture);
            }
        }
        public static string CMS_MONITORTABLE_OVER
        {
            get
            {
                return ResourceManager.GetString("CMS_MONITORTABLE_OVER", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_Paste
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_Paste", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_Programs
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_Programs", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_Register
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_Register", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_RegisterCount
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_RegisterCount", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_RegisterName
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_RegisterName", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_Release
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_Release", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_ReleaseAll
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_ReleaseAll", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_RevertSelect
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_RevertSelect", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_SelectAll
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_SelectAll", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_SetFields
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_SetFields", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_SetValue
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_SetValue", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_Source
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_Source", resourceCulture);
            }
        }
        public static string CMS_MONITORTABLE_SOURCE_SELECTION
        {
            get
            {
                return ResourceManager.GetString("CMS_MONITORTABLE_SOURCE_SELECTION", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_Synchronization
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_Synchronization", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_TargetSelection
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_TargetSelection", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_Vaiable
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_Vaiable", resourceCulture);
            }
        }
        public static string CMS_MonitorTable_Value
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTable_Value", resourceCulture);
            }
        }
        public static string CMS_MONITORTABLE_VARIABLE
        {
            get
            {
                return ResourceManager.GetString("CMS_MONITORTABLE_VARIABLE", resourceCulture);
            }
        }
        public static string CMS_MonitorTableInputValue_Delete
        {
            get
            {
                return ResourceManager.GetString("CMS_MonitorTableInputValue_Delete", resourceCulture);
            }
        }
        public static string CMS_MotorSetup
        {
            get
            {
                return ResourceManager.GetString("CMS_MotorSetup", resourceCulture);
            }
        }
        public static string CMS_MSG_COMMUNICATION_POOR_QUALITY
        {
            get
            {
                return ResourceManager.GetString("CMS_MSG_COMMUNICATION_POOR_QUALITY", resourceCulture);
            }
        }
        public static string CMS_MSG_DEVICEINFOUPDATE_SCOPECAPTURING
        {
            get
            {
                return ResourceManager.GetString("CMS_MSG_DEVICEINFOUPDATE_SCOPECAPTURING", resourceCulture);
            }
        }
        public static string CMS_MSG_FUNCTION_UNAVAILABLE
        {
            get
            {
                return ResourceManager.GetString("CMS_MSG_FUNCTION_UNAVAILABLE", resourceCulture);
            }
        }
        public static string CMS_MSG_ONLINE_SCOPECAPTURING
        {
            get
            {
                return ResourceManager.GetString("CMS_MSG_ONLINE_SCOPECAPTURING", resourceCulture);
            }
        }
        public static string CMS_MSG_PARAM_AT_LEAST_ONE_USERNAME
        {
            get
            {
                return ResourceManager.GetString("CMS_MSG_PARAM_AT_LEAST_ONE_USERNAME", resourceCulture);
            }
        }
        public static string CMS_MSG_PARAM_DUPLICATE_USERNAME
        {
            get
            {
                return ResourceManager.GetString("CMS_MSG_PARAM_DUPLICATE_USERNAME", resourceCulture);
            }
        }
        public static string CMS_MSG_PARAM_INVALID_CHARACTER
        {
            get
            {
                return ResourceManager.GetString("CMS_MSG_PARAM_INVALID_CHARACTER", resourceCulture);
            }
        }
        public static string CMS_MSG_PARAM_OPCUA_EMPTY_TRUST
        {
            get
            {
                return ResourceManager.GetString("CMS_MSG_PARAM_OPCUA_EMPTY_TRUST", resourceCulture);
            }
        }
        public static string CMS_MSG_PARAM_PORT_IN_USE
        {
            get
            {
                return ResourceManager.GetString("CMS_MSG_PARAM_PORT_IN_USE", resourceCulture);
            }
        }
        public static string CMS_MSG_PARAMETERSETTING_SCOPECAPTURING
        {
            get
            {
                return ResourceManager.GetString("CMS_MSG_PARAMETERSETTING_SCOPECAPTURING", resourceCulture);
            }
        }
        public static string CMS_MSG_SCOPE_AdapterBaudSettingWrong
        {
            get
            {
                return ResourceManager.GetString("CMS_MSG_SCOPE_AdapterBaudSettingWrong", resourceCulture);
            }
        }
        public static string CMS_MSG_SCOPE_BUILDINPLCONLINE
        {
            get
            {
                return ResourceManager.GetString("CMS_MSG_SCOPE_BUILDINPLCONLINE", resourceCulture);
            }
        }
        public static string CMS_MSG_SCOPE_DEVICEINFOUPDATING
        {
            get
            {
                return ResourceManager.GetString("CMS_MSG_SCOPE_DEVICEINFOUPDATING", resourceCulture);
            }
        }
        public static string CMS_MSG_SCOPE_DEVICEONLINE
        {
            get
            {
                return ResourceManager.GetString("CMS_MSG_SCOPE_DEVICEONLINE", resourceCulture);
            }
        }
        public static string CMS_MSG_SCOPE_NOTALLOWTOCAPTURE
        {
            get
            {
                return ResourceManager.GetString("CMS_MSG_SCOPE_NOTALLOWTOCAPTURE", resourceCulture);
            }
        }
        public static string CMS_MSG_SCOPE_PARAMETERSETTING_UPDATECONFIG
        {
            get
            {
                return ResourceManager.GetString("CMS_MSG_SCOPE_PARAMETERSETTING_UPDATECONFIG", resourceCulture);
            }
        }
        public static string CMS_MSG_SCOPE_PARAMETERSETTINGCOMMUNICATING
        {
            get
            {
                return ResourceManager.GetString("CMS_MSG_SCOPE_PARAMETERSETTINGCOMMUNICATING", resourceCulture);
            }
        }
        public static string CMS_MSG_SCOPE_PARAMETERSETTINGMONITORING
        {
            get
            {
                return ResourceManager.GetString("CMS_MSG_SCOPE_PARAMETERSETTINGMONITORING", resourceCulture);
            }
        }
        public static string CMS_NeedOff
        {
            get
            {
                return ResourceManager.GetString("CMS_NeedOff", resourceCulture);
            }
        }
        public static string CMS_NotichFilter
        {
            get
            {
                return ResourceManager.GetString("CMS_NotichFilter", resourceCulture);
            }
        }
        public static string CMS_NTC_ALL_SELECT
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_ALL_SELECT", resourceCulture);
            }
        }
        public static string CMS_NTC_ASKTO_RUNDEVICE
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_ASKTO_RUNDEVICE", resourceCulture);
            }
        }
        public static string CMS_NTC_CHART_C_TEMPERATURE
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_CHART_C_TEMPERATURE", resourceCulture);
            }
        }
        public static string CMS_NTC_CHART_F_TEMPERATURE
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_CHART_F_TEMPERATURE", resourceCulture);
            }
        }
        public static string CMS_NTC_CHART_RESISTANCE
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_CHART_RESISTANCE", resourceCulture);
            }
        }
        public static string CMS_NTC_CLEAR_ALL_TABLE
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_CLEAR_ALL_TABLE", resourceCulture);
            }
        }
        public static string CMS_NTC_CLEAR_TABLE
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_CLEAR_TABLE", resourceCulture);
            }
        }
        public static string CMS_NTC_CURVE_UNIT
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_CURVE_UNIT", resourceCulture);
            }
        }
        public static string CMS_NTC_DEVICE_COMM
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_DEVICE_COMM", resourceCulture);
            }
        }
        public static string CMS_NTC_DOWNLOAD_INTERUPT_MODULENUM
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_DOWNLOAD_INTERUPT_MODULENUM", resourceCulture);
            }
        }
        public static string CMS_NTC_DOWNLOAD_INTERUPT_TABLEINDEX
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_DOWNLOAD_INTERUPT_TABLEINDEX", resourceCulture);
            }
        }
        public static string CMS_NTC_FILE_SAVE
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_FILE_SAVE", resourceCulture);
            }
        }
        public static string CMS_NTC_IMPORT_FAIL
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_IMPORT_FAIL", resourceCulture);
            }
        }
        public static string CMS_NTC_IMPORT_FAIL_DATA_COUNT_RANGE
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_IMPORT_FAIL_DATA_COUNT_RANGE", resourceCulture);
            }
        }
        public static string CMS_NTC_IMPORT_FAIL_MONOTONIC_FUNCTION
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_IMPORT_FAIL_MONOTONIC_FUNCTION", resourceCulture);
            }
        }
        public static string CMS_NTC_IMPORT_FAIL_OUT_OF_RANGE
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_IMPORT_FAIL_OUT_OF_RANGE", resourceCulture);
            }
        }
        public static string CMS_NTC_IMPORT_FAIL_SEQUENCE_INVALID
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_IMPORT_FAIL_SEQUENCE_INVALID", resourceCulture);
            }
        }
        public static string CMS_NTC_INITIAL_TEMPERATURE
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_INITIAL_TEMPERATURE", resourceCulture);
            }
        }
        public static string CMS_NTC_IS_NOT_SUPPORT
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_IS_NOT_SUPPORT", resourceCulture);
            }
        }
        public static string CMS_NTC_LINECHART
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_LINECHART", resourceCulture);
            }
        }
        public static string CMS_NTC_LINECHART_LABEL
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_LINECHART_LABEL", resourceCulture);
            }
        }
        public static string CMS_NTC_LOAD_DEFAULT
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_LOAD_DEFAULT", resourceCulture);
            }
        }
        public static string CMS_NTC_LOAD_FILE_ERR
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_LOAD_FILE_ERR", resourceCulture);
            }
        }
        public static string CMS_NTC_MODULE_COMM
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_MODULE_COMM", resourceCulture);
            }
        }
        public static string CMS_NTC_RESISTANCE_ERR
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_RESISTANCE_ERR", resourceCulture);
            }
        }
        public static string CMS_NTC_SELECT_TABLE_UPDOWNLOAD
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_SELECT_TABLE_UPDOWNLOAD", resourceCulture);
            }
        }
        public static string CMS_NTC_SOFTWARE_TITLE
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_SOFTWARE_TITLE", resourceCulture);
            }
        }
        public static string CMS_NTC_SWITCH_MAIN
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_SWITCH_MAIN", resourceCulture);
            }
        }
        public static string CMS_NTC_SWITCH_RS485
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_SWITCH_RS485", resourceCulture);
            }
        }
        public static string CMS_NTC_TABLE_PRODUCE
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_TABLE_PRODUCE", resourceCulture);
            }
        }
        public static string CMS_NTC_TEMPERATURE_COUNT
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_TEMPERATURE_COUNT", resourceCulture);
            }
        }
        public static string CMS_NTC_TEMPERATURE_SPACE
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_TEMPERATURE_SPACE", resourceCulture);
            }
        }
        public static string CMS_NTC_TEMPERTATURE_CELSIUS
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_TEMPERTATURE_CELSIUS", resourceCulture);
            }
        }
        public static string CMS_NTC_TEMPERTATURE_FAHRENHEIT
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_TEMPERTATURE_FAHRENHEIT", resourceCulture);
            }
        }
        public static string CMS_NTC_TEMPERTATURE_TRANSFORM
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_TEMPERTATURE_TRANSFORM", resourceCulture);
            }
        }
        public static string CMS_NTC_UPLOAD_INTERUPT
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_UPLOAD_INTERUPT", resourceCulture);
            }
        }
        public static string CMS_NTC_USER_INPUT
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_USER_INPUT", resourceCulture);
            }
        }
        public static string CMS_NTC_VALID_RANGE
        {
            get
            {
                return ResourceManager.GetString("CMS_NTC_VALID_RANGE", resourceCulture);
            }
        }
        public static string CMS_ONLINESTATUS
        {
            get
            {
                return ResourceManager.GetString("CMS_ONLINESTATUS", resourceCulture);
            }
        }
        public static string CMS_ONLINEWARNING
        {
            get
            {
                return ResourceManager.GetString("CMS_ONLINEWARNING", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_ADDGROUP
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_ADDGROUP", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_ADDITEM
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_ADDITEM", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_CANCEL_ALL
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_CANCEL_ALL", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_CAPTURELENGTH
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_CAPTURELENGTH", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_CapturePoints
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_CapturePoints", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_CapturePointsDescription
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_CapturePointsDescription", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_CaptureTime
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_CaptureTime", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_CaptureTimeDescription
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_CaptureTimeDescription", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_CaptureType
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_CaptureType", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_CenterMeasureLine
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_CenterMeasureLine", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_CHECKERSETTING
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_CHECKERSETTING", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_CLEAR
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_CLEAR", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_COLOR
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_COLOR", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_COMPARECONDITION
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_COMPARECONDITION", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_CURVE_MODE
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_CURVE_MODE", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_DATA_POINT_MARKER
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_DATA_POINT_MARKER", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_DELETEGROUP
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_DELETEGROUP", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_DIGITAL_CURVE_MODE
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_DIGITAL_CURVE_MODE", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_DRIVER_INFORMATION
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_DRIVER_INFORMATION", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_DRIVER_STATUS
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_DRIVER_STATUS", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_ENABLECHANNEL
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_ENABLECHANNEL", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_ENABLECHANNEL1
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_ENABLECHANNEL1", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_ENABLECHECKER
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_ENABLECHECKER", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_FALLING_EDGE_TRIGGERED
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_FALLING_EDGE_TRIGGERED", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_FFTANALYSIS
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_FFTANALYSIS", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_FOCUS_ROW_SWITCH_Y_AXIS
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_FOCUS_ROW_SWITCH_Y_AXIS", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_FWD
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_FWD", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_GAIN
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_GAIN", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_HZUNIT
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_HZUNIT", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_INDV_COORD
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_INDV_COORD", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_ITEMCOMMENT
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_ITEMCOMMENT", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_ITEMDISPLAYDATATYPE
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_ITEMDISPLAYDATATYPE", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_ITEMLASTVALUE
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_ITEMLASTVALUE", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_ITEMREGISTER
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_ITEMREGISTER", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_ITEMSOURCE
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_ITEMSOURCE", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_ITEMSOURCETYPE
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_ITEMSOURCETYPE", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_ITEMSYMBOL
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_ITEMSYMBOL", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_JOG
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_JOG", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_KEEPRECORD
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_KEEPRECORD", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_KEYPAD_AXIS_SETTING
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_KEYPAD_AXIS_SETTING", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_KEYPAD_COMMUNICATION
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_KEYPAD_COMMUNICATION", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_KEYPAD_CONNECT
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_KEYPAD_CONNECT", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_KEYPAD_DISCONNECT
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_KEYPAD_DISCONNECT", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_LASTVALUE
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_LASTVALUE", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_LINEAR_CURVE_MODE
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_LINEAR_CURVE_MODE", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MAX
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MAX", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MEASURING_LINE_OFF
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MEASURING_LINE_OFF", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MEASURING_LINE_ON
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MEASURING_LINE_ON", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MINISECOND
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MINISECOND", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MONITORITEM
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MONITORITEM", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MONITORTYPE
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MONITORTYPE", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MSG_AdjustChannel
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_AdjustChannel", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MSG_BandwidthExceed
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_BandwidthExceed", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MSG_ChannelNotExceed10
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_ChannelNotExceed10", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MSG_ChannelNotExceed20
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_ChannelNotExceed20", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MSG_CheckNoVariable
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_CheckNoVariable", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MSG_CloseServoSetting
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_CloseServoSetting", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MSG_Confirmation
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_Confirmation", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MSG_DataCapturing
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_DataCapturing", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MSG_DeviceNotCompiled
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_DeviceNotCompiled", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MSG_FileIsInaccesibleForWriting
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_FileIsInaccesibleForWriting", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MSG_FolderOverFlow
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_FolderOverFlow", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MSG_InputIllegal
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_InputIllegal", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MSG_Items
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_Items", resourceCulture);
            }
        }
        public static string CMS_OSCILLOSCOPE_MSG_LoggerAutoModeSettingFailed
        {
            get
            {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_LoggerAutoModeSettingFailed", resourceCulture);
            }
        }
    }
}

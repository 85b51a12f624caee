namespace PelreLin.DranoVel.Localization.Resources {
    using System;
    
    
    public partial class Language {

        /// <summary>
        ///   Looks up a localized string similar to Logger auto model upload parameter setting failed.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_LoggerAutoModeUploadFailed {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_LoggerAutoModeUploadFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logger record mode parameter setting failed.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_LoggerRecordModeSettingFailed {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_LoggerRecordModeSettingFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please confirm logger status is idle before downloadingOtherwise it may cause communication loss, fieldbus error or Ethernet error.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_LoggerStateSettingFailed {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_LoggerStateSettingFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make sure there is only one device on fieldbus.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_MakeSureOnlyOneDeviceOnFieldbus {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_MakeSureOnlyOneDeviceOnFieldbus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exceed maximum channels.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_MaxChannels {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_MaxChannels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The firmware version of PLC isn&apos;t match with editor.Please click to download new firmware to ensure the operation successfully.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_MNTR_VerNotMatch {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_MNTR_VerNotMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to start monitor, please set mode to RUN first.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_MntrFailStartMonit {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_MntrFailStartMonit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to stop monitor, please set mode to RUN first.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_MntrFailStopMonit {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_MntrFailStopMonit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monitor channel incorrect！.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_MonitorChannelIncorrect {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_MonitorChannelIncorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select the monitor item.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_MonitorItemNotSelect {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_MonitorItemNotSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To be larger than.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_MoreThan {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_MoreThan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The post trigger sampling times must be larger than the pre trigger sampling times.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_MoreThanSequence {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_MoreThanSequence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The variable name is repeated, please change the name first.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_NamedDuplicate {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_NamedDuplicate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No capturing records.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_NO_CAPTURE {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_NO_CAPTURE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select the addresses to re-upload first.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_NoAddressReuploadList {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_NoAddressReuploadList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No data has been collected, cannot save.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_NoDataCollected {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_NoDataCollected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No time data saved.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_NoTimeData {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_NoTimeData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error occurs because PLC monitor only supports serial port interface.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_OnlySupportSerialPortInterface {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_OnlySupportSerialPortInterface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Out of range.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_OutOfRange {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_OutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repeated assigned variable.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_RepeatedVariable {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_RepeatedVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please download settings first.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_SamplingNoDownload {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_SamplingNoDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_Starting {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_Starting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stopped working.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_StoppedWorking {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_StoppedWorking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stopping.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_Stopping {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_Stopping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total monitor points must less than or equal to 1600.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_TotalChannelPointExceedUpper {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_TotalChannelPointExceedUpper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PLC monitor auto model upload parameter setting failed.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_TracerAutoModeSettingFailed {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_TracerAutoModeSettingFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PLC monitor auto model upload parameter setting failed.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_TracerAutoModeUploadFailed {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_TracerAutoModeUploadFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PLC monitor state parameter setting failed.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_TracerStateSettingFailed {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_TracerStateSettingFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PLC monitor trigger mode parameter setting failed.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_TracerTriggerModeSettingFailed {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_TracerTriggerModeSettingFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The trigger register is not selected.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_TriggerRegNotSelect {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_TriggerRegNotSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trigger variable unsuccessful selected,please try again.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_TriggerVarSelectFail {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_TriggerVarSelectFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Step 1: PC hasn&apos;t connected to PLC through communication.
        ///
        ///
        ///Step 2: Please switch to Test mode.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_UnconnectOrNotTestMode {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_UnconnectOrNotTestMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot start monitor with Modbus.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_UseModbusCannotStartMonitor {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_UseModbusCannotStartMonitor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This variable&apos;s address is wrong.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_VAR_ADDR_WRONG {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_VAR_ADDR_WRONG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Write to SD card successfully. You can continue recording operations or click [Stop record] button to stop recording.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_WRITE_SUCC_CONTINUE_RECORD {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_WRITE_SUCC_CONTINUE_RECORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Write to SD card failed.. Please make sure PLC has already had no error code.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_WriteSDCardFail {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_WriteSDCardFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Write to SD card successfully.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_MSG_WriteSDCardSuccess {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_MSG_WriteSDCardSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set the current waveform name.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_NAMING_WINDOW {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_NAMING_WINDOW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_OPEN {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_OPEN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operate.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_Operation {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_Operation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Oscilloscope mode.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_OSCILLOSCOPEMODE {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_OSCILLOSCOPEMODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameter Settings.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_PARAMETERSETTING {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_PARAMETERSETTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Periodic sampling.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_PERIODSAMPLING {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_PERIODSAMPLING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logger.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_PLC_DATA_LOGGER {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_PLC_DATA_LOGGER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tracer.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_PLC_DATA_TRACER {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_PLC_DATA_TRACER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Points.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_POINT {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_POINT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick Settings.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_QUICKSETTING {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_QUICKSETTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Record time.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_RECORDTIME {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_RECORDTIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Redo.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_REDO {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_REDO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove Item.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_REMOVEITEM {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_REMOVEITEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom fit to X(Time).
        /// </summary>
        public static string CMS_OSCILLOSCOPE_RESET {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_RESET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rev.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_REV {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_REV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reverse select.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_REVERSE_SELECT {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_REVERSE_SELECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rising edge triggered.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_RISING_EDGE_TRIGGERED {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_RISING_EDGE_TRIGGERED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rising/falling edge triggered.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_RISING_FALLING_EDGE_TRIGGERED {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_RISING_FALLING_EDGE_TRIGGERED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_RUN {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_RUN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sampling frequency.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_SAMPLINGFREQ {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_SAMPLINGFREQ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sampling method.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_SAMPLINGMETHOD {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_SAMPLINGMETHOD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sampling numbers.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_SAMPLINGNUMBER {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_SAMPLINGNUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sampling period.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_SAMPLINGPERIOD {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_SAMPLINGPERIOD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sampling source.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_SAMPLINGSOURCE {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_SAMPLINGSOURCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_SAVE {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_SAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save group.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_SAVEGROUP {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_SAVEGROUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Screenshot.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_SCREENSHOT {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_SCREENSHOT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Second.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_SECOND {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_SECOND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Second unit.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_SECONDUNIT {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_SECONDUNIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select variable.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_SELECT_VARIABLE {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_SELECT_VARIABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set the standard curve.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_SETCHECKER {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_SETCHECKER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start record.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_START {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_START", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_STOP {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_STOP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop record.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_STOPRECORD {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_STOPRECORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop value.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_StopValue {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_StopValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Symbol.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_SYMBOL {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_SYMBOL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System period.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_SYSTEMPERIOD {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_SYSTEMPERIOD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table No..
        /// </summary>
        public static string CMS_OSCILLOSCOPE_TABLE_NUMBER {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_TABLE_NUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_TIME {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_TIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tracking line off.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_TRACKING_LINE_OFF {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_TRACKING_LINE_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tracking line on.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_TRACKING_LINE_ON {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_TRACKING_LINE_ON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trigger address.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_TRIGGERADDRESS {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_TRIGGERADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trigger sampling.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_TRIGGERSAMPLING {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_TRIGGERSAMPLING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trigger Settings.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_TRIGGERSETTING {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_TRIGGERSETTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Undo.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_UNDO {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_UNDO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unit.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_UNIT {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_UNIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User define period.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_USERDEFINEPERIOD {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_USERDEFINEPERIOD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_VALUE {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_VALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When number is full.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_WHEN_NUMBERFULL {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_WHEN_NUMBERFULL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Write SD card.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_WRITESDCARD {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_WRITESDCARD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to X diminish.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_XDIMINISH {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_XDIMINISH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Y diminish.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_YDIMINISH {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_YDIMINISH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom fit to X(time).
        /// </summary>
        public static string CMS_OSCILLOSCOPE_ZOOMFIT {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_ZOOMFIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom fit to Y.
        /// </summary>
        public static string CMS_OSCILLOSCOPE_ZoomFitToY {
            get {
                return ResourceManager.GetString("CMS_OSCILLOSCOPE_ZoomFitToY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to wOVERRIDE SETTING.
        /// </summary>
        public static string CMS_OVER_SETTING {
            get {
                return ResourceManager.GetString("CMS_OVER_SETTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Because the PLC is ESI01110SS, this command should be prohibited when RUN_V in each companion node is OFF. 
        ///Do you want to continue to execute this command?
        /// </summary>
        public static string CMS_PAE_SERVO_ON_WARNING {
            get {
                return ResourceManager.GetString("CMS_PAE_SERVO_ON_WARNING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Because the PLC is ESI01110SS, this command should be prohibited when SVONF_V in each companion node is OFF. 
        ///Do you want to continue to execute this command?
        /// </summary>
        public static string CMS_PAE_VFD_RUN_WARNING {
            get {
                return ResourceManager.GetString("CMS_PAE_VFD_RUN_WARNING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pan.
        /// </summary>
        public static string CMS_Pan {
            get {
                return ResourceManager.GetString("CMS_Pan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actual value.
        /// </summary>
        public static string CMS_PAR_ACTUALVALUE {
            get {
                return ResourceManager.GetString("CMS_PAR_ACTUALVALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Address.
        /// </summary>
        public static string CMS_PAR_ADDRESS {
            get {
                return ResourceManager.GetString("CMS_PAR_ADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only the Motion type is supported, do you want to downland it?.
        /// </summary>
        public static string CMS_PAR_ASDDOWNLOAGWARNINGINFO {
            get {
                return ResourceManager.GetString("CMS_PAR_ASDDOWNLOAGWARNINGINFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attribute.
        /// </summary>
        public static string CMS_PAR_ATTRIBUTE {
            get {
                return ResourceManager.GetString("CMS_PAR_ATTRIBUTE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bit Authority.
        /// </summary>
        public static string CMS_PAR_AUTHORITY {
            get {
                return ResourceManager.GetString("CMS_PAR_AUTHORITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data length is incorrect.
        /// </summary>
        public static string CMS_PAR_CHECKDDF_DATA_LENGTH {
            get {
                return ResourceManager.GetString("CMS_PAR_CHECKDDF_DATA_LENGTH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The official NOTE address section that supports the edit function is empty.
        ///Please add at least one segment. 
        ///If you don&apos;t want to enable the consumer NOTE address editing feature, you can disable all Arrays or leave the official NOTE address section blank..
        /// </summary>
        public static string CMS_PAR_CHECKDDF_EMPTY_USER_RANGE {
            get {
                return ResourceManager.GetString("CMS_PAR_CHECKDDF_EMPTY_USER_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The parameter type and length are incorrect.
        /// </summary>
        public static string CMS_PAR_CHECKDDF_TYPEANDSIZE {
            get {
                return ResourceManager.GetString("CMS_PAR_CHECKDDF_TYPEANDSIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameter settings for unselected modules will be deleted, continue?.
        /// </summary>
        public static string CMS_PAR_CHOOSE_MODULE_PARMETER_SETTING {
            get {
                return ResourceManager.GetString("CMS_PAR_CHOOSE_MODULE_PARMETER_SETTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom parameter settings.
        /// </summary>
        public static string CMS_PAR_CHOOSE_MODULE_PARMETER_SETTING_TITLE {
            get {
                return ResourceManager.GetString("CMS_PAR_CHOOSE_MODULE_PARMETER_SETTING_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compare.
        /// </summary>
        public static string CMS_PAR_COMPARE {
            get {
                return ResourceManager.GetString("CMS_PAR_COMPARE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compare items.
        /// </summary>
        public static string CMS_PAR_COMPAREITEM {
            get {
                return ResourceManager.GetString("CMS_PAR_COMPAREITEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compare results.
        /// </summary>
        public static string CMS_PAR_COMPARERESAULTTITLE {
            get {
                return ResourceManager.GetString("CMS_PAR_COMPARERESAULTTITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a device comparison group. (Preset one comparison group per device model).
        /// </summary>
        public static string CMS_PAR_CREAT_COMPAREGROUP {
            get {
                return ResourceManager.GetString("CMS_PAR_CREAT_COMPAREGROUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create an equipment customer group. (Preset a recipe subset).
        /// </summary>
        public static string CMS_PAR_CREAT_CUSTOMERGROUP {
            get {
                return ResourceManager.GetString("CMS_PAR_CREAT_CUSTOMERGROUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The parameter name already exists. Please change it again.
        /// </summary>
        public static string CMS_PAR_CUSTOMIZE_NAME_REPEATED {
            get {
                return ResourceManager.GetString("CMS_PAR_CUSTOMIZE_NAME_REPEATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default value.
        /// </summary>
        public static string CMS_PAR_DEFAULTVALUE {
            get {
                return ResourceManager.GetString("CMS_PAR_DEFAULTVALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disconnect.
        /// </summary>
        public static string CMS_PAR_DISCONNECT {
            get {
                return ResourceManager.GetString("CMS_PAR_DISCONNECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download all.
        /// </summary>
        public static string CMS_PAR_DOWNLAOD {
            get {
                return ResourceManager.GetString("CMS_PAR_DOWNLAOD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to download the customer group configuration and switch to this customer group?.
        /// </summary>
        public static string CMS_PAR_DOWNLOAD_CUSTROMERGROUP {
            get {
                return ResourceManager.GetString("CMS_PAR_DOWNLOAD_CUSTROMERGROUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Synchronize the editor&apos;s device parameter settings to PLC (the current parameter number of CANnopen does not overwrite device).
        /// </summary>
        public static string CMS_PAR_DOWNLOAD_TOOLTIP {
            get {
                return ResourceManager.GetString("CMS_PAR_DOWNLOAD_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Band download.
        /// </summary>
        public static string CMS_PAR_DOWNLOADVIEW {
            get {
                return ResourceManager.GetString("CMS_PAR_DOWNLOADVIEW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value cannot be empty.
        /// </summary>
        public static string CMS_PAR_EDIT_CANNOTEMPTY {
            get {
                return ResourceManager.GetString("CMS_PAR_EDIT_CANNOTEMPTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The number of digits behind the decimal point is wrong.
        /// </summary>
        public static string CMS_PAR_EDIT_CHECKDIGITSAFTERDECIMALPOINT {
            get {
                return ResourceManager.GetString("CMS_PAR_EDIT_CHECKDIGITSAFTERDECIMALPOINT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The number of digits that comes after X is wrong.
        /// </summary>
        public static string CMS_PAR_EDIT_CHECKDIGITSAFTERXSYMBOL {
            get {
                return ResourceManager.GetString("CMS_PAR_EDIT_CHECKDIGITSAFTERXSYMBOL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only a number can be entered.
        /// </summary>
        public static string CMS_PAR_EDIT_ONLYNUMBER {
            get {
                return ResourceManager.GetString("CMS_PAR_EDIT_ONLYNUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A wrong format.
        /// </summary>
        public static string CMS_PAR_EDIT_WRONGFORMAT {
            get {
                return ResourceManager.GetString("CMS_PAR_EDIT_WRONGFORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End address overrides device storage device.
        /// </summary>
        public static string CMS_PAR_END_ADDRESS_EXCEED {
            get {
                return ResourceManager.GetString("CMS_PAR_END_ADDRESS_EXCEED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export succeeded.
        /// </summary>
        public static string CMS_PAR_EXPORT_SUCCESS {
            get {
                return ResourceManager.GetString("CMS_PAR_EXPORT_SUCCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate document.
        /// </summary>
        public static string CMS_PAR_FFTP_OPCUA_CERT_DOC {
            get {
                return ResourceManager.GetString("CMS_PAR_FFTP_OPCUA_CERT_DOC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate name.
        /// </summary>
        public static string CMS_PAR_FFTP_OPCUA_CERT_NAME {
            get {
                return ResourceManager.GetString("CMS_PAR_FFTP_OPCUA_CERT_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Units.
        /// </summary>
        public static string CMS_PAR_FFTP_OPCUA_CERT_UNIT {
            get {
                return ResourceManager.GetString("CMS_PAR_FFTP_OPCUA_CERT_UNIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear All Certificates.
        /// </summary>
        public static string CMS_PAR_FFTP_OPCUA_CLEARALL_CERT {
            get {
                return ResourceManager.GetString("CMS_PAR_FFTP_OPCUA_CLEARALL_CERT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to clear all certificates?.
        /// </summary>
        public static string CMS_PAR_FFTP_OPCUA_CLEARALL_CERT_MESSAGE {
            get {
                return ResourceManager.GetString("CMS_PAR_FFTP_OPCUA_CLEARALL_CERT_MESSAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download Certificate.
        /// </summary>
        public static string CMS_PAR_FFTP_OPCUA_DOWNLOAD_CERT {
            get {
                return ResourceManager.GetString("CMS_PAR_FFTP_OPCUA_DOWNLOAD_CERT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Option list.
        /// </summary>
        public static string CMS_PAR_FFTP_OPCUA_OPTIONAL_CERT_LIST {
            get {
                return ResourceManager.GetString("CMS_PAR_FFTP_OPCUA_OPTIONAL_CERT_LIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To be discovered.
        /// </summary>
        public static string CMS_PAR_FFTP_OPCUA_TO_OPTIONAL {
            get {
                return ResourceManager.GetString("CMS_PAR_FFTP_OPCUA_TO_OPTIONAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To trust.
        /// </summary>
        public static string CMS_PAR_FFTP_OPCUA_TO_TRUST {
            get {
                return ResourceManager.GetString("CMS_PAR_FFTP_OPCUA_TO_TRUST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trust certificate list.
        /// </summary>
        public static string CMS_PAR_FFTP_OPCUA_TRUST_CERT_LIST {
            get {
                return ResourceManager.GetString("CMS_PAR_FFTP_OPCUA_TRUST_CERT_LIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upload Certificate.
        /// </summary>
        public static string CMS_PAR_FFTP_OPCUA_UPLOAD_CERT {
            get {
                return ResourceManager.GetString("CMS_PAR_FFTP_OPCUA_UPLOAD_CERT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to From the device address.
        /// </summary>
        public static string CMS_PAR_FROM_MODBUS_ADDRESS {
            get {
                return ResourceManager.GetString("CMS_PAR_FROM_MODBUS_ADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide.
        /// </summary>
        public static string CMS_PAR_HIDDEN {
            get {
                return ResourceManager.GetString("CMS_PAR_HIDDEN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import ASDA-soft designated slave station Register NOTE.
        /// </summary>
        public static string CMS_PAR_IMPORTASDASOFTFILE {
            get {
                return ResourceManager.GetString("CMS_PAR_IMPORTASDASOFTFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import VFD-Soft designated slave station Register NOTE.
        /// </summary>
        public static string CMS_PAR_IMPORTVFDSOFTFILE {
            get {
                return ResourceManager.GetString("CMS_PAR_IMPORTVFDSOFTFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New parameter name.
        /// </summary>
        public static string CMS_PAR_INPUT_NAME {
            get {
                return ResourceManager.GetString("CMS_PAR_INPUT_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input value.
        /// </summary>
        public static string CMS_PAR_INPUTVALUE {
            get {
                return ResourceManager.GetString("CMS_PAR_INPUTVALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum value.
        /// </summary>
        public static string CMS_PAR_MAXIMUM {
            get {
                return ResourceManager.GetString("CMS_PAR_MAXIMUM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum value.
        /// </summary>
        public static string CMS_PAR_MINIMUM {
            get {
                return ResourceManager.GetString("CMS_PAR_MINIMUM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to recover the settings of module {0}, please check its version..
        /// </summary>
        public static string CMS_PAR_MODULE_RECOVER_FAILED_FROM_HW {
            get {
                return ResourceManager.GetString("CMS_PAR_MODULE_RECOVER_FAILED_FROM_HW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only the device-level parameters that do not match are shown.
        ///Please be careful not to re-download.
        ///If a parameter value that is not matched by the comparison result is re-downloaded, the parameter setting value of the corresponding station may be overwritten..
        /// </summary>
        public static string CMS_PAR_MSG_DIFF_PARAM_CONFIG_HINT {
            get {
                return ResourceManager.GetString("CMS_PAR_MSG_DIFF_PARAM_CONFIG_HINT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PLC device parameter settings do not match the device editor, please click to confirm download or upload..
        /// </summary>
        public static string CMS_PAR_MSG_DIFFERENT_PARAMETER_CONFIG {
            get {
                return ResourceManager.GetString("CMS_PAR_MSG_DIFFERENT_PARAMETER_CONFIG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PLC firmware version {0}, parameter file version {1},Press download to  continue to download the device parameters.
        /// </summary>
        public static string CMS_PAR_MSG_IMPORT_FILE_VERSION {
            get {
                return ResourceManager.GetString("CMS_PAR_MSG_IMPORT_FILE_VERSION", resourceCulture);
            }
        }
    }
}

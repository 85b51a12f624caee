using System.Windows.Controls;
using System;
using System.Windows;
using OscilloscopeBase.General;
using OscilloscopeBase.CustomizedException;
using System.Linq;
using Microsoft.Research.DynamicDataDisplay;
using OscilloscopeBase.Communication.ProtocolProcess;

namespace OscilloscopeBase.Model.DataClass.DataLogger
{
    #region
    /// <summary>
    /// DataLogger UI manager interface.
    /// </summary>
    public interface ILoggerUIHandle
    {
        /// <summary>
        /// Fit in all curves within viewport.
        /// </summary>
        bool FitToScopeView(object sender);
        /// <summary>
        /// Set the region displayed on horizontal axis.
        /// </summary>
        /// <param name="yMin">The minimum value of vertical axis.</param>
        /// <param name="yMax">The maximum value of vertical axis.</param>
        void SetViewport(double yMin, double yMax);

        void ShowMessage(string msg);

        /// <summary>
        /// Display dialog by using language.ini
        /// </summary>
        void ShowMsgUsingLangMsgKey(MessageBoxButton btn, ScopeDLoggerLangMsgKey msgKey, params string[] parameters);

        /// <summary>
        /// Passes a message from the logger to the main window, with any extra parameters it needs.
        /// </summary>
        void SendMsgToMainForm(DL_UIHandler.SendToMainFormMsgs msg, params object[] parameters);

        /// <summary>
        /// Display confirmation dialog.
        /// </summary>
        MessageBoxResult MsgDialog(string title, string msg, MessageBoxButton msgBoxBtn);
        /// <summary>
        /// Fills the sampling page from the device list and the config; the last argument defaults
        /// to leaving proportion and shift editable.
        /// </summary>
        void UpdateSampleParamPage(RegisterData[] devices, LoggerSamplingConfig config, bool disableProportionAndShift = false);
        /// <summary>
        /// Fills in the caller's array in place with the device addresses currently entered.
        /// </summary>
        void GetDeviceAddr(ref RegisterData[] data);
        LoggerSamplingConfig GetSamplingConfig();
        /// <summary>
        /// All three flags are outputs; the caller's values are overwritten with the current button
        /// states.
        /// </summary>
        void GetBtnIsPressedValues(ref bool onOffline, ref bool recordingMode, ref bool autoMode);
        void UpdateMeasurementValues();

        /// <summary>
        /// Set visibility of process status panel.
        /// </summary>
        void SetProcessStatusPanelVisibility(bool isVisible, string msg = "");

        /// <summary>
        /// Fill in the currently using Y-Axis.
        /// </summary>
        /// <remarks>
        /// The Y-Axises are not the full list in CommonValues. Call this function to fill in the available Y-Axises.
        /// </remarks>
        void UpdateCBUsingYAxis();

        /// <summary>
        /// Update device value sent by auto mode to view.
        /// </summary>
        void UpdateDeviceValueForAutoMode(RegisterValue[] realTimeValues, DateTime xValueInTime);

        /// <summary>
        /// Confirm uploading records recently recorded from PLC
        /// </summary>
        void ConfirmUploadRecords();
        /// <summary>
        /// Returns one data type for each monitored device, so that incoming values can be decoded.
        /// </summary>
        DeviceInfo.DeviceDataType[] GetTypesOfAllMonitoredDevice();
        /// <summary>
        /// Update each device value in each sample period for Recording Mode.
        /// </summary>
        void UpdDevValForRecordingMode(RegisterValue[][] allRegValues, DateTime[] timeOfRegVals);
        /// <summary>
        /// UI behavior of online/offline button.
        /// </summary>
        void OnOfflineUIBehavior();
        /// <summary>
        /// UI behavior of recording mode button.
        /// </summary>
        void RecordingModeUIBehavior();
        /// <summary>
        /// UI behavior of auto mode.
        /// </summary>
        void AutoModeUIBehavior();
    }
    #endregion
}

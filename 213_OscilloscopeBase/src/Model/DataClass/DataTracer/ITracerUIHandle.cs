using System;
using System.Windows;
using OscilloscopeBase.General;
using OscilloscopeBase.CustomizedException;
using System.Linq;
using System.Windows.Controls;
using OscilloscopeBase.Communication.ProtocolProcess;

namespace OscilloscopeBase.Model.DataClass.DataTracer
{
    #region [DataTracer Utility Functions]
    /// <summary>
    /// DataTracer UI manager interface.
    /// </summary>
    public interface ITracerUIHandle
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
        void ShowMsgUsingLangMsgKey(MessageBoxButton btn, ScopeDTracerLangMsgKey msgKey, params string[] parameters);

        void SendMsgToMainForm(DT_UIHandler.SendToMainFormMsgs msg, params object[] parameters);

        /// <summary>
        /// Display confirmation dialog.
        /// </summary>
        MessageBoxResult MsgDialog(string title, string msg, MessageBoxButton msgBoxBtn);
        void UpdateSampleParamPage(RegisterData[] devices, TracerSamplingConfig config, bool disableProportionAndShift = false);
        void GetDeviceAddr(ref RegisterData[] data);
        TracerSamplingConfig GetSamplingConfig();
        /// <summary>
        /// All four flags are outputs that receive the current button states.
        /// </summary>
        void GetBtnIsPressedValues(ref bool onOffline, ref bool autoMode, ref bool oneTrigMode, ref bool contTrigMode);
        /// <summary>
        /// Shows or hides the trigger marker line on the plot.
        /// </summary>
        void SetTriggerLine(bool isVisible);
        void UpdateMeasurementValues();

        //OnOffline, auto mode, one-shot trigg, continuous trigg when it's time to change
        void OnOfflineUIBehavior();
        void AutoModeUIBehavior();
        void OneShotTriggerUIBehavior();
        void ContTriggerUIBehavior();

        DeviceInfo.DeviceDataType[] GetTypesOfAllMonitoredDevice();
        /// <summary>
        /// Update device value sent by auto mode to view.
        /// </summary>
        void UpdateDeviceValueForAutoMode(RegisterValue[] realTimeValues, DateTime xValueInTime);
        /// <summary>
        /// Read data from PLC after it is triggered.
        /// </summary>
        void UploadTriggeredValues();
        /// <summary>
        /// Update device values sent by PLC after it's triggered.
        /// </summary>
        void UpdateTriggeredValues(DateTime trigTime, RegisterValue[][] allRegValues);
    }
    #endregion
}

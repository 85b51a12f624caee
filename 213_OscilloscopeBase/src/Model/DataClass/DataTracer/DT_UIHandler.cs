using System.Windows;
using OscilloscopeBase.CustomizedException;
using OscilloscopeBase.General;
using System;

namespace OscilloscopeBase.Model.DataClass.DataTracer {
	/// <summary>
	/// Connects the tracer logic to whichever screen implements ITracerUIHandle. Each public method
	/// forwards its call to the handler method wired up in the constructor and returns that
	/// method's result unchanged.
	/// </summary>
	public class DT_UIHandler {
		/// <summary>
		/// Especially used to add code that is only used for 7.1inch UI!
		/// </summary>
		private delegate bool FitToScopeViewHandler(object sender);

		///=========================================================================================================

		public enum SendToMainFormMsgs {
			/// <summary>
			/// No events would be sent to changing the main page/form
			/// </summary>
			None,

			/// <summary>
			/// Sample Param connected and online switch be clicked
			/// </summary>
			ShowOnline,

			/// <summary>
			/// Sample Param disconnected and offline switch be clicked
			/// </summary>
			ShowOffline,

			/// <summary>
			/// Sample Param connected and Auto switch be clicked
			/// </summary>
			ShowAutoModeOn,

			/// <summary>
			/// Sample Param disconnected or Auto-switch stop be clicked
			/// </summary>
			ShowAutoModeOff,

			/// <summary>
			/// Sample Param connected and Triggered-one switch be clicked
			/// </summary>
			ShowOneShotTriggModeOn,

			/// <summary>
			/// Sample Param connected and Triggered-Continuous switch be clicked
			/// </summary>
			ShowContTriggModeOn,

			/// <summary>
			/// Sample Param was loaded successfully from File and everything turned back to OFF (Note: this would only be used in IF)
			/// </summary>
			ShowTriggeredModeOff,

			///---------------------------------------------------------------------------
			//   Note: this item is only used for 7in
			///---------------------------------------------------------------------------
			FitToScopeView,

			AskDownloadConfigForPLCNotConfigured,
			ConfirmUploadPLCConfigForDifferentConfigs,

			/// <summary>
			/// Ask user to press "Triggered One-Shot" or "Triggered Continuously"
			/// </summary>
			AskToPressTriggeredBtn,

			/// <summary>
			/// After the error to send sample-parameters has been shown and go to offLine (UX POST page)
			/// </summary>
			AskToPressAutoModeBtn,

			DownloadSampleParamsSuccessfully,
			PLCNotConfigureSampleParams,
			UploadSampleParamsSuccessfully,
			Msg_FWVersionNotSupported,

			/// <summary>
			/// Just change the content of the BusyWin as "receiving".
			/// please find this parameters's comment in "ActionType"
			/// </summary>
			ChangeBusyContentAsReceiving
		}
		/// <summary>
		/// The params array is forwarded as a single array, so the screen receives exactly the
		/// extra arguments the caller gave for this message kind.
		/// </summary>
		private delegate void SendMsgToMainFormHandler(SendToMainFormMsgs msg, params object[] parameters);

		private delegate void ShowMessageHandler(string msg);

		private delegate void ShowMsgUsingLangMsgKeyHandler(MessageBoxButton btn,
														   ScopeDTracerLangMsgKey msgKey,
														   params string[] parameters);

		private delegate void SetTriggerLineHandler(bool isVisible);

		private delegate MessageBoxResult MsgDialogHandler(string title, string msg, MessageBoxButton msgBoxBtn);

		private delegate void UpdateSampleParamPageHandler(RegisterData[] devices,
														  TracerSamplingConfig config,
														  bool disableProportionAndShift = false);

		/// <summary>
		/// Passed by ref so the screen can replace the caller's array, not only fill in its
		/// elements.
		/// </summary>
		private delegate void GetDeviceAddrHandler(ref RegisterData[] data);
		private delegate TracerSamplingConfig GetSamplingConfigHandler();

		/// <summary>
		/// All four flags are passed by ref so one call reads the pressed state of the online,
		/// auto, one-shot and continuous buttons together.
		/// </summary>
		private delegate void GetBtnIsPressedValuesHandler(
										  ref bool onOffline,
										  ref bool autoMode,
										  ref bool oneTrigMode,
										  ref bool contTrigMode);

		private delegate void UpdateMeasurementValuesHandler();

		private delegate void OnOfflineUIBehaviorHandler();
		private delegate void AutoModeUIBehaviorHandler();
		private delegate void UpdateDeviceValueForAutoModeHandler
							(RegisterValue[] realTimeValues, DateTime xValueInTime);

		private delegate void UploadTriggeredValuesHandler();

		private delegate void UpdateTriggeredValuesHandler(DateTime trigTime, RegisterValue[][] allRegValues);

		private delegate DeviceInfo.DeviceDataType[] GetTypesOfAllMonitoredDeviceHandler();

		private delegate void OneShotTriggerUIBehaviorHandler();

		private delegate void ContTriggerUIBehaviorHandler();

		/// <summary>
		/// Each private event holds the single handler method attached in the constructor. Non-void
		/// delegates return the value of the last attached handler.
		/// </summary>
		private event FitToScopeViewHandler _FitToScopeView;		//may be null
		private event ShowMessageHandler _ShowMessage;
		private event ShowMsgUsingLangMsgKeyHandler _ShowMsgUsingLangMsgKey;
		private event SendMsgToMainFormHandler _SendMsgToMainForm;		//may be null
		private event MsgDialogHandler _MsgDialog;
		private event UpdateSampleParamPageHandler _UpdateSampleParamPage;  //maybe null
		private event GetDeviceAddrHandler _GetDeviceAddr;
		private event GetSamplingConfigHandler _GetSamplingConfig;
		private event GetBtnIsPressedValuesHandler _GetBtnIsPressedValues;
		private event SetTriggerLineHandler _SetTriggerLine;
		private event UpdateMeasurementValuesHandler _UpdateMeasurementValues;
		private event OnOfflineUIBehaviorHandler _OnOfflineUIBehavior;
		private event AutoModeUIBehaviorHandler _AutoModeUIBehavior;
		private event UpdateDeviceValueForAutoModeHandler _UpdateDeviceValueForAutoMode; //may be null
		private event UploadTriggeredValuesHandler _UploadTriggeredValues;
		private event UpdateTriggeredValuesHandler _UpdateTriggeredValues;
		private event GetTypesOfAllMonitoredDeviceHandler _GetTypesOfAllMonitoredDevice;//may be null
		private event OneShotTriggerUIBehaviorHandler _OneShotTriggerUIBehavior;
		private event ContTriggerUIBehaviorHandler _ContTriggerUIBehavior;

		///=========================================================================================================

		public DT_UIHandler(ITracerUIHandle uiHandler) {
			// With a null handler nothing is attached. Every forwarding method below invokes its
			// event without a null check, so calling any of them then throws
			// NullReferenceException. Pass a non-null handler if any method will be used.
			if (uiHandler == null) {
				return;
			}

			// Attaching happens only here, once per instance. Creating several DT_UIHandler
			// objects over the same screen gives each its own independent set of events.
			_FitToScopeView += uiHandler.FitToScopeView;
			_ShowMessage += uiHandler.ShowMessage;
			_ShowMsgUsingLangMsgKey += uiHandler.ShowMsgUsingLangMsgKey;
			_SendMsgToMainForm += uiHandler.SendMsgToMainForm;
			_MsgDialog += uiHandler.MsgDialog;
			_UpdateSampleParamPage += uiHandler.UpdateSampleParamPage;
			_GetDeviceAddr += uiHandler.GetDeviceAddr;
			_GetSamplingConfig += uiHandler.GetSamplingConfig;
			_GetBtnIsPressedValues += uiHandler.GetBtnIsPressedValues;
			_SetTriggerLine += uiHandler.SetTriggerLine;
			_UpdateMeasurementValues += uiHandler.UpdateMeasurementValues;
			_OnOfflineUIBehavior += uiHandler.OnOfflineUIBehavior;
			_AutoModeUIBehavior += uiHandler.AutoModeUIBehavior;
			_UpdateDeviceValueForAutoMode += uiHandler.UpdateDeviceValueForAutoMode;
			_UploadTriggeredValues += uiHandler.UploadTriggeredValues;
			_UpdateTriggeredValues += uiHandler.UpdateTriggeredValues;
			_GetTypesOfAllMonitoredDevice += uiHandler.GetTypesOfAllMonitoredDevice;
			_OneShotTriggerUIBehavior += uiHandler.OneShotTriggerUIBehavior;
			_ContTriggerUIBehavior += uiHandler.ContTriggerUIBehavior;
		}

		public void SendMsgToMainForm(SendToMainFormMsgs msg, params object[] parameters) {
			// Messages are handled synchronously on the caller's thread. Any thread switching is
			// left to the screen's implementation.
			_SendMsgToMainForm(msg, parameters);
		}

		public void ShowMessage(string msg) {
			_ShowMessage(msg);
		}

		public void GetDeviceAddr(ref RegisterData[] data) {
			_GetDeviceAddr(ref data);
		}

		public TracerSamplingConfig GetSamplingConfig() { return _GetSamplingConfig(); }

		public void GetBtnIsPressedValues(ref bool onOffline, ref bool autoMode, ref bool oneTrigMode, ref bool contTrigMode) {
			_GetBtnIsPressedValues(ref onOffline, ref autoMode, ref oneTrigMode, ref contTrigMode);
		}

		public void SetTriggerLine(bool isVisible) { _SetTriggerLine(isVisible); }

		/// <summary>
		/// Particularly used to add code that is only suitable to 7.1inch UI's action
		/// </summary>
		/// <param name="sender"> </param>
		public bool FitToScopeView(object sender) { return _FitToScopeView(sender); }

		public void UpdateSampleParamPage(
						   RegisterData[] devices,
						   TracerSamplingConfig config,
						   bool disableProportionAndShift = false) {
			_UpdateSampleParamPage(devices, config, disableProportionAndShift);
		}


		/// <param name="msgBoxBtn">
		/// Usually use MessageBoxButton.OKCancel / YesNo / OKCancel
		///										   YesNoCancel / OK </param>
		public MessageBoxResult MsgDialog(string title, string msg, MessageBoxButton msgBoxBtn) {
			// The user's choice is returned straight from the screen's dialog, so the caller
			// blocks until the dialog closes.
			return _MsgDialog(title, msg, msgBoxBtn);
		}

		public void UpdateDeviceValueForAutoMode(RegisterValue[] realTimeValues, DateTime xValueInTime) {
			// Called for every live sample in auto mode. The time passed in becomes the X value of
			// that sample on the chart.
			_UpdateDeviceValueForAutoMode(realTimeValues, xValueInTime);
		}

		public void UploadTriggeredValues() {
			_UploadTriggeredValues();
		}

		/// <summary>
		/// The outer array index follows the order of the monitored devices. Each inner array holds
		/// that device's triggered samples.
		/// </summary>
		public void UpdateTriggeredValues(DateTime trigTime, RegisterValue[][] allRegValues) {
			_UpdateTriggeredValues(trigTime, allRegValues);
		}

		public DeviceInfo.DeviceDataType[] GetTypesOfAllMonitoredDevice() {
			return _GetTypesOfAllMonitoredDevice();
		}
	}
}

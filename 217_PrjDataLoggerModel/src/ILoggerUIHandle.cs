/*
 * Defines the contract the logger model uses to drive its view. It reads user settings and device
 * addresses back from the UI and pushes scope scaling, messages, measurements and mode-specific
 * behaviour to it.
 */
using OscilloscopeBase.Model;
using OscilloscopeBase.Model.DataClass.DataLogger;

namespace Prj_DataLogger.Model
{
	public interface ILoggerUIHandle
	{
		bool FitToScopeView(object sender);
		void SetViewport(double yMin, double yMax);
		void ShowMessage(string msg);

		void UpdateSampleParamPage(RegisterData[] devices, LoggerSamplingConfig config, bool disableProportionAndShift = false);
		
		void GetDeviceAddr(ref RegisterData[] data);

		LoggerSamplingConfig GetSamplingConfig();

		/// <summary>
		/// Reports three toggle states through ref parameters, so callers must pass variables that
		/// are already assigned.
		/// </summary>
		void GetBtnIsPressedValues(ref bool onOffline, ref bool recordingMode, ref bool autoMode);

		void UpdateMeasurementValues();
		void SetProcessStatusPanelVisibility(bool isVisible, string msg = "");
		void UpdateCBUsingYAxis();

		void OnOfflineUIBehavior();
		void RecordingModeUIBehavior();
		void AutoModeUIBehavior();

	}
}

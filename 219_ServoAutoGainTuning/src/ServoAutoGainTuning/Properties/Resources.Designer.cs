using System.Globalization;
using System.Resources;

namespace ServoAutoGainTuning.Properties
{
    /// <summary>
    /// The program's texts (Resources.resx) in Culture, the language the start sets.
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("ServoAutoGainTuning.Properties.Resources", typeof(Resources).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static string Wait => resourceManager.GetString("Wait", Culture);

        internal static string Loading => resourceManager.GetString("Loading", Culture);

        internal static string CommunicationIsNotConnected => resourceManager.GetString("CommunicationIsNotConnected", Culture);

        internal static string NotSupportSimulatorMode => resourceManager.GetString("NotSupportSimulatorMode", Culture);

        internal static string DoesNotSupportFunction => resourceManager.GetString("DoesNotSupportFunction", Culture);

        internal static string TheMachineTypeDoesNotSupportThisFunctionAndPleaseUpdateToVVV => resourceManager.GetString("TheMachineTypeDoesNotSupportThisFunctionAndPleaseUpdateToVVV", Culture);

        internal static string ConnectedServoDriveIsNotCorrect => resourceManager.GetString("ConnectedServoDriveIsNotCorrect", Culture);

        internal static string ConfigIsNotMatch => resourceManager.GetString("ConfigIsNotMatch", Culture);

        internal static string AutoGainTuning => resourceManager.GetString("AutoGainTuning", Culture);

        internal static string AxisID => resourceManager.GetString("AxisID", Culture);

        internal static string Warning => resourceManager.GetString("Warning", Culture);

        internal static string ReceiveDataFailed => resourceManager.GetString("ReceiveDataFailed", Culture);

        internal static string ExceptionCodeError => resourceManager.GetString("ExceptionCodeError", Culture);

        internal static string ProtocolResponseError => resourceManager.GetString("ProtocolResponseError", Culture);

        internal static string SDOReadTimeout => resourceManager.GetString("SDOReadTimeout", Culture);

        internal static string SDOBadMessage => resourceManager.GetString("SDOBadMessage", Culture);

        internal static string SDOReadError => resourceManager.GetString("SDOReadError", Culture);

        internal static string SDOWriteTimeOut => resourceManager.GetString("SDOWriteTimeOut", Culture);

        internal static string SDOWriteError => resourceManager.GetString("SDOWriteError", Culture);

        internal static string UsingFullClosedLoop => resourceManager.GetString("UsingFullClosedLoop", Culture);

        internal static string CanNotPerformInRunMode => resourceManager.GetString("CanNotPerformInRunMode", Culture);

        internal static string BackupFailRestartDeviceCanRestoreParameters => resourceManager.GetString("BackupFailRestartDeviceCanRestoreParameters", Culture);

        internal static string ReadParameters => resourceManager.GetString("ReadParameters", Culture);

        internal static string OpenGainTuning => resourceManager.GetString("OpenGainTuning", Culture);

        internal static string CloseGainTuning => resourceManager.GetString("CloseGainTuning", Culture);

        internal static string Parameter => resourceManager.GetString("Parameter", Culture);

        internal static string Value => resourceManager.GetString("Value", Culture);

        internal static string BandWidth => resourceManager.GetString("BandWidth", Culture);

        internal static string ServoOn => resourceManager.GetString("ServoOn", Culture);

        internal static string ServoOff => resourceManager.GetString("ServoOff", Culture);

        internal static string AlarmReset => resourceManager.GetString("AlarmReset", Culture);

        internal static string JogBackward => resourceManager.GetString("JogBackward", Culture);

        internal static string JogStop => resourceManager.GetString("JogStop", Culture);

        internal static string JogForward => resourceManager.GetString("JogForward", Culture);

        internal static string DownloadParameters => resourceManager.GetString("DownloadParameters", Culture);

        internal static string SettingValue => resourceManager.GetString("SettingValue", Culture);

        internal static string AccTo3000Time => resourceManager.GetString("AccTo3000Time", Culture);

        internal static string DecTo0Time => resourceManager.GetString("DecTo0Time", Culture);

        internal static string SCurve => resourceManager.GetString("SCurve", Culture);

        internal static string JogSpeed => resourceManager.GetString("JogSpeed", Culture);

        internal static string DownloadAccDecJogSpeed => resourceManager.GetString("DownloadAccDecJogSpeed", Culture);

        internal static string Position1 => resourceManager.GetString("Position1", Culture);

        internal static string Position2 => resourceManager.GetString("Position2", Culture);

        internal static string IntervalTime => resourceManager.GetString("IntervalTime", Culture);

        internal static string StartPRRun => resourceManager.GetString("StartPRRun", Culture);

        internal static string StopPRRun => resourceManager.GetString("StopPRRun", Culture);
    }
}

/*
 * Lets model and business-logic code reach the user interface without depending on a concrete UI
 * class. The constructor takes an ILoggerUIHandle object and subscribes each of its methods to a
 * private event whose delegate type has the same signature. After that, each public method here
 * raises its event, which calls straight into the UI object and hands back its return value or the
 * values it wrote to ref arguments. Each event gets exactly one subscriber, so a returned value
 * always comes from that one UI method. The object must be built with a non-null handler before
 * any forwarding method is called.
 */
using System;
using System.Windows;

using OscilloscopeBase.CustomizedException;

namespace OscilloscopeBase.Model.DataClass.DataLogger
{
    /// <summary>
    /// 接口的 Model or Business Logic 类可呼叫的 event handler 接口类
    /// 使用者介面类实作 ILoggerUIHandle 接口, 然后以其实例化 DL_UIHandler 类
    /// 使用
    /// </summary>
    public class DL_UIHandler
    {
        /// <summary>
        /// The UI receives only one of these values plus an optional parameters array. The trailing
        /// comments give each member's implicit numeric value, so inserting a member shifts the
        /// value of every member after it.
        /// </summary>
        public enum SendToMainFormMsgs{
                None,                                   // 0
                ShowOnline,                             // 1
                ShowOffline,                            // 2
                ShowAutoModeOn,                         // 3
                ShowAutoModeOff,                        // 4
                ShowRecordingModeOn,                    // 5
                ShowRecordingModeOff,                   // 6
                FitToScopeView,                         // 7
                AskDownloadConfigForPLCNotConfigured,   // 8
                ConfirmUploadPLCConfigForDifferentConfigs,      // 9
                AskToPressRecordingBtn,                 // 10
                AskToPressAutoModeBtn,                 // 11
                DownloadSampleParamsSuccessfully,      // 12
                PLCNotConfigureSampleParams,           // 13
                UploadSampleParamsSuccessfully,        // 14
                Msg_FWVersionNotSupported,             // 15
        };

        // 自动模式的动作 ( 不处理记录资料, 只是更新数值并更新图表 )
        private delegate void AutoModeUIBehaviorHandler();

        // 询问是否接收 PLC 上传的记录资料
        private delegate void ConfirmUploadRecordsHandler();

        // 调整示波器显示画面范围, 让所有通道的资料可以显示出来
        private delegate bool FitToScopeViewHandler(object sender);

        // 直接以回传值的方式回传按钮状态
        private delegate void GetBtnIsPressedValuesHandler(ref bool onOffline, ref bool recordingMode, ref bool autoMode);

        // 取得量测模式或输出讯号中现在正被监视的装置地址和通道号码
        private delegate void GetDeviceAddrHandler(ref RegisterData[] data);

        // 直接以回传值的方式来回传 LoggerSamplingConfig
        private delegate LoggerSamplingConfig GetSamplingConfigHandler();

        // 直接以回传值的方式来回传监视的装置通道之类型
        private delegate General.DeviceInfo.DeviceDataType[] GetTypesOfAllMonitoredDeviceHandler();

        // 显示有按钮的讯息框并回传按哪个按钮
        private delegate MessageBoxResult MsgDialogHandler(string title, string msg, MessageBoxButton msgBoxBtn);

        // 将接口转成离线画面的动作
        private delegate void OnOfflineUIBehaviorHandler();

        // 录制模式的动作
        private delegate void RecordingModeUIBehaviorHandler();
        
        /// <summary>
        /// Because the parameter is declared params, callers can add any number of extra values,
        /// and they reach the UI as one object array.
        /// </summary>
        private delegate void SendMsgToMainFormHandler( SendToMainFormMsgs msg, params object[] parameters);
        
        // 显示/隐藏进度讯息视窗
        private delegate void SetProcessStatusPanelVisibilityHandler(bool isVisible, string msg = "");
        
        // 显示示波器通讯处理讯息视窗
        private delegate void ShowMessageHandler(string msg);
        
        // 以多国语言讯息键显示讯息框
        private delegate void ShowMsgUsingLangMsgKeyHandler(MessageBoxButton btn, ScopeDLoggerLangMsgKey msgKey, params string[] parameters);

        // 更新走势图变数
        private delegate void UpdDevValForRecordingModeHandler(RegisterValue[][] allRegValues, DateTime[] timeOfRegVals);

        // 更新 量测值 Page 上的 Y 轴通道
        private delegate void UpdateCBUsingYAxisHandler();
         
        // 更新自动模式的通道数值
        private delegate void UpdateDeviceValueForAutoModeHandler(RegisterValue[] realTimeValues, DateTime xValueInTime);
        
        // 更新量测值
        private delegate void UpdateMeasurementValuesHandler();

        // 更新示波器设定页变数值 
        private delegate void UpdateSampleParamPageHandler(RegisterData[] devices, LoggerSamplingConfig config, bool disableProportionAndShift = false);

        // * * * * * * * * * * * * * * * * * * * * * * * *
        // 不是让类别呼叫的派发 method
        // * * * * * * * * * * * * * * * * * * * * * * * *

        // 发出事件的领域变数
        // 让接收使用者介面更新变数值
        // 派送设定值
        private event UpdateSampleParamPageHandler _UpdateSampleParamPage;

        // 取得在 "设定示波器页面" 中被设定的装置和通道
        private event GetDeviceAddrHandler _GetDeviceAddr;

        // 取得目前设定的采样参数
        private event GetSamplingConfigHandler _GetSamplingConfig;

        // 取得按钮状态
        private event GetBtnIsPressedValuesHandler _GetBtnIsPressedValues;

        // 量测值更新
        private event UpdateMeasurementValuesHandler _UpdateMeasurementValues;

        // 显示/隐藏进度讯息视窗
        private event SetProcessStatusPanelVisibilityHandler _SetProcessStatusPanelVisibility;

        // 更新可选择的 Y 轴
        private event UpdateCBUsingYAxisHandler _UpdateCBUsingYAxis;

        /// <summary>
        /// These three events carry the UI switch to the offline, recording-mode and auto-mode
        /// screens; each is subscribed in the constructor.
        /// </summary>
        private event OnOfflineUIBehaviorHandler _OnOfflineUIBehavior;
        private event RecordingModeUIBehaviorHandler _RecordingModeUIBehavior;
        private event AutoModeUIBehaviorHandler _AutoModeUIBehavior;

        /// <summary>
        /// Takes one snapshot: an array of current register values and the single time stamp they
        /// belong to.
        /// </summary>
        private event UpdateDeviceValueForAutoModeHandler _UpdateDeviceValueForAutoMode;

        /// <summary>
        /// Returns nothing, so whatever follows from the user's answer must happen inside the UI
        /// handler.
        /// </summary>
        private event ConfirmUploadRecordsHandler _ConfirmUploadRecords;

        // 调整图表的范围到完全显示 scope view 的范围
        private event FitToScopeViewHandler _FitToScopeView;
        
        // 显示 MessageBox
        private event ShowMessageHandler _ShowMessage;

        // 以多国语言讯息键显示讯息
        private event ShowMsgUsingLangMsgKeyHandler _ShowMsgUsingLangMsgKey;

        // 传送讯息到 main form 中显示 ( main form 须要知道物件是谁传送的, 因此这是 dirty way )
        private event SendMsgToMainFormHandler _SendMsgToMainForm;

        // 显示 dialog
        private event MsgDialogHandler _MsgDialog;

        /// <summary>
        /// Returns the data types of the monitored channels as the UI reports them.
        /// </summary>
        private event GetTypesOfAllMonitoredDeviceHandler _GetTypesOfAllMonitoredDevice;
        
        // 更新使用记录模式的走势图
        private event UpdDevValForRecordingModeHandler _UpdDevValForRecordingMode;
        
        // 提供 business logic 事件的函式

        // 1. 将使用者介面的处理函式挂到事件上
        public DL_UIHandler(ILoggerUIHandle uiHandler)
        {
            // With a null handler no event gets a subscriber. The forwarding methods raise their
            // events without a null check, so a call on such an instance throws
            // NullReferenceException.
            if (uiHandler == null)
                return;

            // Each line wraps an interface method in the matching private delegate type, so the
            // interface signature must match the delegate exactly or the code will not compile.
            // Exposing a new UI call takes a delegate, an event, a line here and a forwarding
            // method.
            this._FitToScopeView              += new FitToScopeViewHandler(uiHandler.FitToScopeView);
            this._ShowMessage                 += new ShowMessageHandler(uiHandler.ShowMessage);
            this._ShowMsgUsingLangMsgKey      += new ShowMsgUsingLangMsgKeyHandler(uiHandler.ShowMsgUsingLangMsgKey);
            this._SendMsgToMainForm           += new SendMsgToMainFormHandler(uiHandler.SendMsgToMainForm);
            this._MsgDialog                   += new MsgDialogHandler(uiHandler.MsgDialog);
            this._UpdateSampleParamPage       += new UpdateSampleParamPageHandler(uiHandler.UpdateSampleParamPage);
            this._GetDeviceAddr               += new GetDeviceAddrHandler(uiHandler.GetDeviceAddr);
            this._GetSamplingConfig           += new GetSamplingConfigHandler(uiHandler.GetSamplingConfig);
            this._GetBtnIsPressedValues       += new GetBtnIsPressedValuesHandler(uiHandler.GetBtnIsPressedValues);
            this._UpdateMeasurementValues     += new UpdateMeasurementValuesHandler(uiHandler.UpdateMeasurementValues);
            this._SetProcessStatusPanelVisibility += new SetProcessStatusPanelVisibilityHandler(uiHandler.SetProcessStatusPanelVisibility);
            this._UpdateCBUsingYAxis          += new UpdateCBUsingYAxisHandler(uiHandler.UpdateCBUsingYAxis);
            this._UpdateDeviceValueForAutoMode += new UpdateDeviceValueForAutoModeHandler(uiHandler.UpdateDeviceValueForAutoMode);
            this._ConfirmUploadRecords        += new ConfirmUploadRecordsHandler(uiHandler.ConfirmUploadRecords);

            this._OnOfflineUIBehavior +=         new OnOfflineUIBehaviorHandler(uiHandler.OnOfflineUIBehavior);
            this._RecordingModeUIBehavior +=     new RecordingModeUIBehaviorHandler(uiHandler.RecordingModeUIBehavior);
            this._AutoModeUIBehavior +=          new AutoModeUIBehaviorHandler(uiHandler.AutoModeUIBehavior);
            this._GetTypesOfAllMonitoredDevice += new GetTypesOfAllMonitoredDeviceHandler(uiHandler.GetTypesOfAllMonitoredDevice);
            this._UpdDevValForRecordingMode +=   new UpdDevValForRecordingModeHandler(uiHandler.UpdDevValForRecordingMode);
        }
        // 2. 传送讯息给 main form, 请 main form 显示 ( 只传送枚举值过去 )
        public void SendMsgToMainForm(SendToMainFormMsgs msg, params object[] parameters)
        {
            // The parameters array is passed on as it is; a call with no extra values sends a
            // zero-length array, not null.
            _SendMsgToMainForm(msg, parameters);
        }

        // 3. 显示 MessageBox 用
        public void ShowMessage(string msg)
        {
            _ShowMessage(msg);
        }

        // 4. 取得装置地址
        public void GetDeviceAddr(ref RegisterData[] data)
        {
            // The array goes by ref, so if the UI assigns a new array, the caller's variable ends
            // up holding it.
            _GetDeviceAddr(ref data);
        }

        // 5. 取得采样设定
        public LoggerSamplingConfig GetSamplingConfig()
        {
            // Returns whatever configuration object the UI builds from its current settings.
            return _GetSamplingConfig();
        }

        // 6. 取得目前按下的按钮状态
        public void GetBtnIsPressedValues(ref bool onOffline, ref bool recordingMode, ref bool autoMode)
        {
            // The three flags go by ref; the UI writes the button states into them. A flag the UI
            // does not assign keeps the value the caller put there.
            _GetBtnIsPressedValues(ref onOffline, ref recordingMode, ref autoMode);
        }

        // 7. 调整图表显示范围
        public bool FitToScopeView(object sender)
        {
            // Passes on the UI's bool result unchanged.
            return _FitToScopeView(sender);
            
        }

        // 8. 更新参数设定
        public void UpdateSampleParamPage(RegisterData[] devices, LoggerSamplingConfig config, bool disableProportionAndShift = false)
        {
            // The flag is always passed explicitly here, so when the caller leaves it out, this
            // method's own default of false is the value used.
            _UpdateSampleParamPage(devices, config, disableProportionAndShift);
        }

        // 9. 对话窗
        public MessageBoxResult MsgDialog(string title, string msg, MessageBoxButton msgBoxBtn)
        {
            // Returns the button the user pressed, so the calling logic can act on the choice.
            return _MsgDialog(title, msg, msgBoxBtn);
        }

        // 10. 一般模式: 更新装置数值
        public void UpdateDeviceValueForAutoMode(RegisterValue[] realTimeValues, DateTime xValueInTime)
        {
            // Called once for each real-time sample: the value array and its time stamp go to the
            // UI together.
            _UpdateDeviceValueForAutoMode(realTimeValues, xValueInTime);
        }

        // 11. 使用对话窗让使用者确认是否要更新记录资料
        public void ConfirmUploadRecords()
        {
            // Leaves the confirm dialog to the UI and returns as soon as the handler does.
            _ConfirmUploadRecords();
        }

        // 12. 取得所有监视中装置的资料类型
        public General.DeviceInfo.DeviceDataType[] GetTypesOfAllMonitoredDevice()
        {
            // Returns the UI's array as it is.
            return _GetTypesOfAllMonitoredDevice();
        }

        // 13. 更新资料 ( 只有在 recording mode with online 中才会被用到 )
        public void UpdDevValForRecordingMode(RegisterValue[][] allRegValues, DateTime[] timeOfRegVals)
        {
            // Forwards a jagged array of register values and an array of time stamps unchanged.
            _UpdDevValForRecordingMode(allRegValues, timeOfRegVals);
        }
    }
}

using OscilloscopeBase.Model;


namespace Prj_DataTracer.Model
{
    /// <summary>
    /// Lets the models use the view without a direct reference to it.
    /// </summary>
    public interface ITracerUIHandle
    {
        bool FitToScopeView(object sender);
        //Scaling
        void SetViewport(double yMin, double yMax);
        //提示信息显示
        void ShowMessage(string msg);


        //发送数据相关
        // 设备地址 (Ok)
        void UpdateSampleParamPage(RegisterData[] devices, TracerSamplingConfig config, bool disableProportionAndShift = false);
        /// <summary>
        /// Passed by ref so the view can supply a new array.
        /// </summary>
        void GetDeviceAddr(ref RegisterData[] data);

        // 取样设置
        TracerSamplingConfig GetSamplingConfig();

        //安全模式

        //取得按钮，复选框的当前状态       
        void GetBtnIsPressedValues(ref bool onOffline, ref bool autoMode, ref bool oneTrigMode, ref bool contTrigMode);

        //波形采集页 -- 触发器Line 可见性设置
        void SetTriggerLine(bool isVisible);

        //更新测量参数列表
        void UpdateMeasurementValues();

        /*
         * 当设备连接，信号采集未处于单次模式或连续模式的情况下
         * 2，当处于离线模式时，按钮“自动模式”、“单次模式”、“连续模式”禁止使用
         * 3，单次模式时候锁定窗口
         * 4，连续模式锁定窗口
         * */
        //连续模式         ON    ON   OFF  OFF
        //单次模式         OFF   OFF  ON   OFF
        //自动模式         OFF   ON   OFF  OFF
        //离线模式         OFF   -    -    一律没有

        // 离线操作
        void OnOfflineUIBehavior();

        //自动模式
        void AutoModeUIBehavior();

        //单次模式
        void OneShotTriggerUIBehavior();

        //连续模式
        void ContTriggerUIBehavior();
    }
}

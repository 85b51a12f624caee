using System;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter
{
    /// <summary>
    /// SMT資源
    /// </summary>
    public interface IQuamevikServoModuleParameterSettingResource : IQuamevikParameterSettingResource, IQuamevikDeviceInfo
    {
        /// <summary>
        /// get Device is stop.
        /// </summary>
        event EventHandler ServoStoped;

        /// <summary>
        /// 偵測是否Servo ON
        /// </summary>
        /// <returns></returns>
        bool IsServoOn(out bool isCommunicationFail);

        /// <summary>
        /// 偵測是否有異常
        /// </summary>
        /// <returns></returns>
        bool IsAlarm(out bool isCommunicationFail);
    }
}

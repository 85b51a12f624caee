/*
 * Extends AxisSetting with a bound servo device identified by GuidCode, a refresh callback for the
 * bound view model, and a lookup for that device. The lookup asks the application for its current
 * servo devices through AxisAppImpFuncObject's servo helper.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using PelreLin.Component.Motion.Axis.Model.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.Component.Motion.Axis.Model
{
    /// <summary>
    /// 轴用於直接連線設備URL參數的物件集合，因為PLC綱、VFD纲一些實作上是一樣的，但不想去修改模板，所以預留一個物件延展機能給PLC纲和VFD纲個別實作。
    /// 通常是資料類型的物件。
    /// </summary>
    public abstract class AxisSettingExtension : AxisSetting, IAxisSettingBindingDeviceGuid
    {
        public string GuidCode { get; set; } = string.Empty;

        private Action _RefreshBindingVModel;

        public event Action RefreshBindingViewModelEventHandler
        {
            add { this._RefreshBindingVModel += value; }
            remove { this._RefreshBindingVModel -= value; }
        }

        public Action RefreshDirectLinkControl
        {
            // Returns the combined delegate so callers invoke it directly; it is null while
            // nothing is subscribed.
            get { return this._RefreshBindingVModel; }
        }

        public AxisSettingExtension(AxisPoolManager manager) : base(manager)
        {

        }

        public IServoDevice GetBindingServoDeviceByServoGuid(string guidCode)
        {
            var application = this.SuperManager.AppImpFuncObj as AxisAppImpFuncObject;
            if (application != null)
            {
                IEnumerable<IServoDevice> servoDeviceList = application.ServoDeviceInfoHelper.GetServoeDeviceIoMapping();

                if(servoDeviceList != null)
                {
                    // Matches the device GuidCode's ToString text with case-sensitive ordinal
                    // equality; null is returned when the application object is another type, the
                    // list is null, or no device matches.
                    return servoDeviceList.FirstOrDefault(x => x.GuidCode.ToString().Equals(guidCode));
                }
            }
            return null;
        }
    }
}

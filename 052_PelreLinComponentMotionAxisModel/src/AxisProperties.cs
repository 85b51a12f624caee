using PelreLin.Component.Common.Utils;
using System;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.Axis.Model
{
    /// <summary>
    /// 定義Axis產品特性的抽象類別。
    /// </summary>
    public abstract class AxisProperties : IAxisProperties
    {
        /// <summary>
        /// Kept in a field so the manager can rename the device through the internal setter.
        /// </summary>
        private string _deviceName;

        /// <summary>
        /// 是否新增Axis的功能限制
        /// </summary>
        public bool IsSupportAddAxis{ get; protected set; }= true;

        /// <summary>
        /// 新增Axis時，是否需要限制為SupportAxisGroupNumber屬性數量方法。
        /// </summary>
        public bool IsCheckMaxSupportAxisNumberWhenAdding{ get; set; }= true;

        /// <summary>
        /// 建構元
        /// </summary>
        /// <param name="deviceName"></param>
        public AxisProperties(string deviceName)
        {
            // The device name comes from the model name passed to the pool manager.
            this._deviceName = deviceName;
        }

        /// <summary>
        /// 此台機器裝置名稱。
        /// </summary>
        public string DeviceName
        {
            get { return _deviceName; }
            internal set { _deviceName = value; }
        }

        /// <summary>
        /// 最大Axis支援數量設定屬性。
        /// </summary>
        public int SupportMaxGroupNumber{ get; set; }

        /// <summary>
        /// 最大裝置支援數量設定屬性。
        /// </summary>
        public int SupportMaxServoNumber{ get; set; }

        /// <summary>
        /// 讀取AxisType列表
        /// Item1:Type數字,Item2:Type字串
        /// </summary>
        public abstract IEnumerable<Tuple<int,string>> GetAxisTypes();

    }
}

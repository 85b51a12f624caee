using System.Collections.Generic;

namespace PelreLin.Component.Motion.Axis.Model
{
    /// <summary>
    /// 暫存Axis群組中的裝置物件屬性。
    /// </summary>
    public class DeviceObject
    {
        /// <summary>
        /// 裝置名稱。
        /// </summary>
        public string Name{ get; internal set; }

        /// <summary>
        /// EDS檔案名稱。
        /// </summary>
        public string EdsFileName{ get; internal set; }

        /// <summary>
        /// 最大解析度。
        /// </summary>
        public string MaxResolution{ get; internal set; }

        /// <summary>
        /// 廠牌代碼。
        /// </summary>
        public string VenderCode{ get; internal set; }

        /// <summary>
        /// 裝置類型。
        /// </summary>
        public string DeviceType{ get; internal set; }

        /// <summary>
        /// 產品代碼。
        /// </summary>
        public string ProductCode{ get; internal set; }

        /// <summary>
        /// 產品版本。
        /// </summary>
        public string ProductVersion{ get; internal set; }

        /// <summary>
        /// 連線協定。
        /// </summary>
        public string Protocol{ get; internal set; }

        /// <summary>
        /// 回傳裝置參數範圍列表。
        /// </summary>
        /// <returns>裝置參數範圍列表。</returns>
        public IEnumerable<DeviceParamRrange> GetDeviceRangeList()
        {
            // Returns the live internal list, so callers that cast it back to a List can change
            // it.
            return DeviceRangeList;
        }

        /// <summary>
        /// 裝置參數範圍列表。
        /// </summary>
        internal List<DeviceParamRrange> DeviceRangeList { get; }= new List<DeviceParamRrange>();

        /// <summary>
        /// 定義裝置參數範圍的類別。
        /// </summary>
        public class DeviceParamRrange
        {
            /// <summary>
            /// 參數名稱。
            /// </summary>
            public string Name{ get; set; }

            /// <summary>
            /// 最大值。
            /// </summary>
            public uint Max{ get; set; }

            /// <summary>
            /// 最小值。
            /// </summary>
            public uint Min{ get; set; }
        }
    }
}

namespace PelreLin.DranoVel.Tag
{
    /// <summary>
    /// 表示 Device 的支援訊號，此項目結合 SignalId 與 BaseOnlineValue。
    /// </summary>
    public class SignalValue : ISignalValue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SignalValue"/> class
        /// 初始化 Device 的支援訊號
        /// </summary>
        public SignalValue()
        {
        }

        /// <summary>
        /// 取得 Signal Id
        /// </summary>
        public long SignalID { get; }

        /// <summary>
        /// 取得 Value
        /// </summary>
        public BaseOnlineValue Value { get; }
    }
}

using PelreLin.DranoVel.Product.Function.Oscilloscope;
using PelreLin.DranoVel.SignalIO.Process;
using System;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// 表示使用者輸入 X-Y 通道所產生的 XY 取樣誤差
    /// </summary>
    public class PlcExpressionChannel : DeviceChannelBase
    {
        /// <summary>
        /// 取樣表達式, 表述這個 XY 取樣誤差應該由哪兩個通道值經過計算後得到
        /// </summary>
        public XySequenceExpression SequenceExpression;

        private const string XML_NODE_NAME = "Device Channel";

        /// <summary>
        /// 來源通道 XY, 有且只有兩個通道提供 XY
        /// </summary>
        private DeviceChannelBase[] InputXyChannels { get; set; }

        /// <summary>
        /// Identifies this as an Expression channel, so callers can tell it apart from other
        /// DeviceChannelBase kinds.
        /// </summary>
        public override PelreLin.DranoVel.ProjectFile.Latest.DeviceChannelType DeviceChannelType => PelreLin.DranoVel.ProjectFile.Latest.DeviceChannelType.Expression;

        /// <summary>
        /// Only the name is passed on. SequenceExpression stays null until it is assigned.
        /// </summary>
        public PlcExpressionChannel(String name)
            : base(name)
        {

        }
    }
}

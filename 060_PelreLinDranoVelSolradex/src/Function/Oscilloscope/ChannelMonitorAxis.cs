using PelreLin.DranoVel.Solradex.Product;
using PelreLin.DranoVel.Product.Function.Oscilloscope;

namespace PelreLin.DranoVel.Solradex.Function.Oscilloscope
{
    /// <summary>
    /// Axis a scope channel watches. Values 0 to 2 are the axis index itself.
    /// </summary>
    public enum ChannelMonitorAxis
    {
        /// <summary>
        /// 0軸
        /// </summary>
        Axis0 = 0,

        /// <summary>
        /// 1軸
        /// </summary>
        Axis1 = 1,

        /// <summary>
        /// 2軸
        /// </summary>
        Axis2 = 2
    }
}

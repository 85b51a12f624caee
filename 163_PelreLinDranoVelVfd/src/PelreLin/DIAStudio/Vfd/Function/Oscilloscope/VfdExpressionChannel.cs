/*
 * Defines a device channel that always reports itself as an Expression channel and carries an XY
 * sequence expression.
 */
using PelreLin.DranoVel.Product.Function.Oscilloscope;
using PelreLin.DranoVel.SignalIO.Process;
using DeviceChannelType = PelreLin.DranoVel.ProjectFile.Latest.DeviceChannelType;

namespace PelreLin.DIAStudio.Vfd.Function.Oscilloscope
{
    /// <summary>
    /// Expression type channel.
    /// </summary>
    public class VfdExpressionChannel : DeviceChannelBase
    {
        private const string XML_NODE_NAME = "Device Channel";

        public XySequenceExpression SequenceExpression;
        private DeviceChannelBase[] InputXyChannels { get; set; }

        public override DeviceChannelType DeviceChannelType
        {
            // The value is fixed for the class, so the name and field values never change the
            // reported type.
            get { return DeviceChannelType.Expression; }
        }

        /// <summary>
        /// Only the name goes to the base constructor, and the expression and input channels are
        /// not set here.
        /// </summary>
        public VfdExpressionChannel(string name)
            : base(name)
        {

        }
    }
}

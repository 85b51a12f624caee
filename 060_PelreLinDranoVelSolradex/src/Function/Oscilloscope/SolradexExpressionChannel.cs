using DeviceChannelType = PelreLin.DranoVel.ProjectFile.Latest.DeviceChannelType;
#region Using Directive(s)

using PelreLin.DranoVel.Product.Function.Oscilloscope;
using PelreLin.DranoVel.SignalIO.Process;

#endregion // Using Directive(s)

namespace PelreLin.DranoVel.Solradex.Function.Oscilloscope
{
    #region Classes

    #region SolradexExpressionChannel

    /// <summary>
    /// Represents an oscilloscope channel whose data is described by an x-y sequence expression.
    /// </summary>
    public class SolradexExpressionChannel : DeviceChannelBase
    {
        #region Constants

        // These constants are used for XML serialization.

        private const string XML_NODE_NAME = "Device Channel";

        #endregion // Constants

        #region Properties

        /// <summary>
        /// Reference to the series of interest.
        /// </summary>
        public XySequenceExpression SequenceExpression;

        /// <summary>
        /// Gets or sets the array of the input x-y channels.
        /// </summary>
        /// <value>
        /// The array of the input x-y channels.
        /// </value>
        private DeviceChannelBase[] InputXyChannels { get; set; }

        /// <summary>
        /// Always reports Undefined, so this channel is not tied to any physical drive signal; its
        /// data comes only from SequenceExpression. Code that picks or filters channels by
        /// DeviceChannelType will treat it as having no device source.
        /// </summary>
        public override DeviceChannelType DeviceChannelType
        {
            get
            {
                // Fixed value that ignores the name and the expression. Changing it would make
                // this channel look like a hardware channel of that type.
                return DeviceChannelType.Undefined;
            }
        }

        #endregion // Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SolradexExpressionChannel"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public SolradexExpressionChannel(string name)
            : base(name)
        {
        }
        #endregion // Constructors
    }

    #endregion // SolradexExpressionChannel

    #endregion // Classes
}

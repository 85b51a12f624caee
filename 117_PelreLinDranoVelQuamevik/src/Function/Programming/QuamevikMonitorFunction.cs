using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Quamevik.Function.Programming
{
    /// <summary>
    /// QUAMEVIK Monitor Function
    /// </summary>
    /// <seealso cref="PelreLin.DranoVel.Quamevik.Function.Programming.QuamevikNodeBase" />
    public class QuamevikMonitorFunction : QuamevikNodeBase
    {

        #region Fields

        /// <summary>
        /// NODE NAME
        /// </summary>
        public const string NODE_NAME = "QuamevikMonitorTable";

        private bool _isDisposed;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="QuamevikMonitorFunction"/> class.
        /// </summary>
        /// <param name="deviceInformation">The device information.</param>
        public QuamevikMonitorFunction(IQuamevikDeviceInfo deviceInformation)
            : base(deviceInformation)
        {
            // The node name is the full type name, not NODE_NAME.
            Name = GetType().ToString();
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the monitor function.
        /// </summary>
        /// <value>
        /// The monitor function.
        /// </value>
        public PelreLin.DranoVel.Programming.Monitor.MonitorFunction MonitorFunction { get; set; }

        #endregion


        #region New defined functions

        /// <summary>
        /// Appends the tree node.
        /// </summary>
        /// <param name="sourceNode">The source node.</param>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            // A null item is ignored rather than passed to the monitor tree.
            if (sourceNode == null)
            {
                return;
            }

            // MonitorFunction must be assigned before nodes are appended, and must not have been
            // cleared by Dispose.
            MonitorFunction.MonitorTreeNodeManager.AppendMonitorMotherNode(sourceNode);
        }

        /// <summary>Releases unmanaged and - optionally - managed resources.</summary>
        /// <param name="disposing">
        /// <see langword="true" /> to release both managed and unmanaged resources;
        /// <see langword="false" /> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Guards repeated Dispose calls so the monitor and the base node are released only
            // once; the flag is set only after base.Dispose returns.
            if (_isDisposed)
            {
                return;
            }

            // Managed objects are touched only when disposing is true; a finalizer path skips the
            // monitor and goes straight to the base.
            if (disposing && MonitorFunction != null)
            {
                MonitorFunction.Dispose();
                // Clearing the reference keeps a later AppendTreeNode or Dispose from reaching the
                // released monitor.
                MonitorFunction = null;
            }

            base.Dispose(disposing);
            _isDisposed = true;
        }

        #endregion

    }
}

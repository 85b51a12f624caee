namespace Obledex.Diagram.EIP.NetworkView
{
    public sealed partial class UserControl_EIP_NetworkView
    {
        /// <summary>The popup-menu buttons of a node, kept in BarButtonCollection.</summary>
        private enum BarItemAction
        {
            HardwareConfiguration,
            RtuConfiguration,
            ParameterBackup,
        }
    }
}

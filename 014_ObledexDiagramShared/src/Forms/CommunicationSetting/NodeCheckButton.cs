using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Obledex.Diagram.Shared.Forms.CommunicationSetting
{
    /// <summary>
    /// Makes the node buttons of the communication setting's node list: check buttons docked one
    /// above the other, as wide as the list.
    /// </summary>
    internal static class NodeCheckButton
    {
        public static CheckButton GetButton()
        {
            return new CheckButton
            {
                Dock = DockStyle.Top,
                Height = 32,
            };
        }
    }
}

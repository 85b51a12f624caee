using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace SolsaVel.Common.CustomUI
{
    /// <summary>The check button a node (station) is listed with in the side bar of a tool window.</summary>
    public static class NodeCheckButton
    {
        public static CheckButton GetButton()
        {
            return new CheckButton { Dock = DockStyle.Top, Height = 40 };
        }
    }
}

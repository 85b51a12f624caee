/*
 * Tab control that sets the ContainerControl style so Windows Forms treats it as a container.
 */
using System.Windows.Forms;

namespace PelreLin.Component.Common.UI.ControlsEx
{
    public class DXtraTabControl : DevExpress.XtraTab.XtraTabControl
    {
        public DXtraTabControl():base()
        {
            SetStyle(ControlStyles.ContainerControl, true);
        }
    }
}

using DevExpress.XtraEditors;
using Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.OnlineMode;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using System.Windows.Forms;

namespace Obledex.Diagram.Base.DeviceView
{
    /// <summary>
    /// The online module-status window of the device views (005, 006): the diagnosis page of the
    /// focused module.
    /// </summary>
    public class Form_ModuleStatus : XtraForm
    {
        private UserControl_Diagnosis _diagnosis;

        public Form_ModuleStatus()
        {
            Text = "Module Status";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(640, 480);
        }

        public void UpdateFocus(NodeInfoShell nodeInfoShell, BuildingBlock focus)
        {
            if (_diagnosis == null)
            {
                _diagnosis = new UserControl_Diagnosis(nodeInfoShell) { Dock = DockStyle.Fill };
                Controls.Add(_diagnosis);
            }
            _diagnosis.UpdateFocus(focus, nodeInfoShell);
        }
    }
}
